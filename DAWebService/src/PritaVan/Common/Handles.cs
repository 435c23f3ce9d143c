/*
 * Handle holds the fields of a handshake message: message type, software type and family, IP, IDs
 * and install data. It serializes them as reversed "TAG:value;" text, without the sealing that
 * Client uses. HandshakeRequest builds a WSREQ handle whose ToString text HandshakeRequestReceipt
 * parses and then Validates against an IP and family. HandshakeReturn builds a WSRSP handle and
 * sets MSGID by comparing its family with the earlier handle's, and HandshakeReturnReceipt parses
 * that reply.
 */
using System;
using System.Management;
using System.Security;
using System.Security.Cryptography;
using PritaVan.Common;
using PritaVan.Common.PritaVanData;
using System.Web;
using System.Xml.Serialization;


namespace PritaVan.Common
{
	public class Handle
	{
		private bool fValidated = false;
		protected MSType MSTYP = MSType.NOOP;
		protected SWType SWTYP = SWType.NOOP;
		protected SWFam SWFAM = SWFam.NOOP;
		protected string MSG = "";
		/// <summary>
		/// Defaults to INCONSISTENT_SWFAM, and only HandshakeReturn changes it; ToStringV1 never
		/// writes it out.
		/// </summary>
		protected MsgID MSGID = MsgID.INCONSISTENT_SWFAM;
		protected string IIP = "";
		protected string SWID = "";
		protected string SWVER = "";
		protected string CID = "";
		protected string CEM = "";
		protected string LID = "";
		protected string INSD = "";
		protected string EXPD = "";
		string Key1 = @"SOFTWARE\Example Vendor\Digital PritaVan\";
		string Key2 = @"SOFTWARE\Classes\Software\Microsoft\";
		string Key3 = @"SOFTWARE\Classes\.arfx";

		string stProductKey = "";
		int nDays = 1;
		private DateTime dtStamp = DateTime.Now;

		enum HandleVersion
		{
			V1 = 1,
			V2 = 2
		};

		/// <summary>
		/// nVersionDefault chooses the format in FromString and ToString, while nVersionNegotiated
		/// only records the HVER tag and is written back under HVER.
		/// </summary>
		HandleVersion nVersionDefault = HandleVersion.V1;
		HandleVersion nVersionNegotiated = HandleVersion.V1;

		public enum MSType
		{
			NOOP = 1,
			WSREQ = 8088,
			WSRSP = 8089,
			WSNAK = 8090,
			LCREQ = 3388,
			LCRSP = 3389,
			LCNAK = 3390
		}

		public enum SWType
		{
			NOOP = 1,
			Client = 1001,
			Server = 1002,
			Service = 1003,
			WebService = 1004
		}

		public enum SWFam
		{
			NOOP = 1,
			SBS = 100,
			WHS = 200,
			DSK = 300
		}

		public SWFam Family
		{
			get { return SWFAM; }
		}

		public SWType SoftwareType
		{
			get { return SWTYP; }
		}

		public enum MsgID
		{
			OK = 0,
			INCONSISTENT_SWFAM = 10
		}

		public enum HSType
		{
			HI = 0,
			HEY = 1,
			BYE = 2
		}

		/// <summary>
		/// Other string fields stay empty, so ToStringV1 omits them.
		/// </summary>
		public Handle(MSType mt, SWFam sf, SWType st, string IP, bool fOK)
		{
			MSTYP = mt;
			SWFAM = sf;
			SWTYP = st;
			IIP = IP;
			if (fOK)
			{
			}
		}

		public Handle(string stText)
		{
			FromString(stText);
		}

		public Handle(Client client)
		{
		}

		public bool IsValidHandle(Handle handle)
		{
			bool rv = false;
			return rv;
		}

		/// <summary>
		/// Handles agree when their SWFam values are equal; type and IP are not compared.
		/// </summary>
		public bool DoHandlesAgree(Handle handle)
		{
			bool bResult = false;
			if (handle.Family == Family)
			{
				bResult = true;
			}
			return bResult;
		}

		private string Reverse(string strValue)
		{
			char[] charArray = strValue.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}

		private string Checksum(string stText)
		{
			CRCTool crcTool = new CRCTool(CRCTool.CRCCode.CRC_CCITT);
			return crcTool.GetCRC(stText).ToString();
		}

		private void FromString(string stText)
		{
			HandleVersion nVersion = nVersionDefault;
			switch (nVersion)
			{
				case HandleVersion.V1:
					FromStringV1( stText );
					break;
				case HandleVersion.V2:
					FromStringV1( stText );
					break;
				default:
					FromStringV1( stText );
					break;
			}
		}

		/// <summary>
		/// Reverses the text and splits it like Client.FromString, but with SWTYP and MSTYP as tag
		/// names. A non-numeric value makes Convert throw, while any integer casts to the enum even
		/// if no member has that value.
		/// </summary>
		private void FromStringV1(string stText)
		{
			LK l = new LK(stText, 1);
			stText = Reverse(stText);
			string[] values = stText.Split(';');
			foreach (string attValue in values)
			{
				string[] nv = attValue.Split(':');
				switch (nv[0])
				{
					case "HVER":
						nVersionNegotiated = (HandleVersion)Convert.ToInt32(nv[1]);
						break;
					case "SWTYP":
						SWTYP = (SWType)Convert.ToInt32(nv[1]);
						break;
					case "SWFAM":
						SWFAM = (SWFam)Convert.ToInt32(nv[1]);
						break;
					case "MSTYP":
						MSTYP = (MSType)Convert.ToInt32(nv[1]);
						break;
					case "MSG":
						MSG = nv[1];
						break;
					// The IIP value may itself contain ':', so the whole split array is rejoined.
					case "IIP":
						IIP = Client.ReconstituteIP(nv);
						break;
					case "SWID":
						SWID = nv[1];
						break;
					case "SWVER":
						SWVER = nv[1];
						break;
					case "CID":
						CID = nv[1];
						break;
					case "CEM":
						CEM = nv[1];
						break;
					case "LID":
						LID = nv[1];
						break;
					case "INSD":
						INSD = nv[1];
						break;
					default:
						break;
				}
			}
		}

		public override string ToString()
		{
			string retVal = "";
			HandleVersion nVersion = nVersionDefault;
			switch (nVersion)
			{
				case HandleVersion.V1:
					retVal = ToStringV1();
					break;
				case HandleVersion.V2:
					retVal = ToStringV1();
					break;
				default:
					retVal = ToStringV1();
					break;
			}
			return retVal;
		}

		private string ToStringV1()
		{
			string retVal = "";
			retVal += AddToString("HVER", ((int)nVersionNegotiated).ToString());
			retVal += AddToString("MSTYP", ((int)MSTYP).ToString());
			retVal += AddToString("SWTYP", ((int)SWTYP).ToString());
			retVal += AddToString("SWFAM", ((int)SWFAM).ToString());
			retVal += AddToString("MSG", MSG);
			retVal += AddToString("IIP", IIP);
			retVal += AddToString("SWID", SWID);
			retVal += AddToString("SWVER", SWVER);
			retVal += AddToString("CID", CID);
			retVal += AddToString("CEM", CEM);
			retVal += AddToString("LID", LID );
			retVal += AddToString("INSD", INSD);
			retVal = Reverse(retVal);
			return retVal;
		}

		/// <summary>
		/// Returns "TAG:value;" or an empty string when the value is null or empty.
		/// </summary>
		private string AddToString(string stTag, string stValue)
		{
			string stText = "";
			if (stValue != null && stValue.Length > 0)
			{
				stText = string.Format("{0}:{1};",stTag,stValue);
			}
			return stText;
		}
	}

	public class HandshakeRequest : Handle
	{
		public HandshakeRequest(SWFam fam, SWType type, string IP)
			: base(MSType.WSREQ, fam, type, IP, true)
		{
		}

		public override string ToString()
		{
			return base.ToString();
		}

	}

	public class HandshakeRequestReceipt : Handle
	{
		public HandshakeRequestReceipt(string stText)
			: base(stText)
		{
		}

		/// <summary>
		/// Requires the parsed IIP to match IP as an exact string and the parsed family to equal
		/// fam.
		/// </summary>
		public bool Validate(string IP, SWFam fam)
		{
			return (IP == base.IIP && fam == base.SWFAM);
		}

		public override string ToString()
		{
			return base.ToString();
		}
	}

	public class HandshakeReturn : Handle
	{
		/// <summary>
		/// MSGID becomes OK when fam matches oldHandle's family and INCONSISTENT_SWFAM otherwise.
		/// </summary>
		public HandshakeReturn(SWFam fam, SWType type, string IP, Handle oldHandle)
			: base(MSType.WSRSP, fam, type, IP, true)
		{

			if (fam == oldHandle.Family)
			{
				base.MSGID = MsgID.OK;
			}
			else
			{
				base.MSGID = MsgID.INCONSISTENT_SWFAM;
			}
		}

		public override string ToString()
		{
			return base.ToString();
		}
	}

	public class HandshakeReturnReceipt : Handle
	{
		public HandshakeReturnReceipt(string stResponse)
			: base(stResponse)
		{
		}

		public override string ToString()
		{
			return base.ToString();
		}
	}
}
