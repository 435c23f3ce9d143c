/*
 * Holds one licensing record for a client or server install and converts it to and from a sealed
 * text form. ToString writes tag:value; pairs, skips empty values, reverses the text and seals it
 * with SalamiWhs. The string constructor undoes this: it unseals, reverses back and parses the
 * same tags, then calls IsExpired so that the remaining days and the bogus flag follow the loaded
 * install date and license type. Extract parses the nested validation ID into a second Customer
 * and marks this one bogus when the fingerprint or GUID differs. The query methods only read
 * fields that parsing or callers have set.
 */
using System;
using System.Management;
using System.Windows.Forms;

namespace PritaVan.Common
{
	public class Customer
	{
		/// <summary>
		/// Written as VER by ToString and cast back from its integer on parsing.
		/// </summary>
		private Ver ver = Ver.V1;
		public AddResult addResult;
		public Handle.SWFam swfam;
		public string stSQL = "";
		public string stEX1 = "";
		public string stFingerprint = "";
		public string stInstallationID = "";
		public string stValidationID = "";
		public string stLicenseCode = "";
		public string stIP = "127.0.0.100";
		public DateTime dtTimeStamp = DateTime.Now;
		public Handle.SWType swtype = Handle.SWType.Client;
		public Handle.HSType hstype = Handle.HSType.HEY;
		public bool fInvalidCode = false;
		public string stEmail = "support@vendor.example";
		public string stGuid = "";
		public LicType lictype;
		public LicStat licstat;
		/// <summary>
		/// IsExpired overwrites this after parsing, so a parsed LDAYS value does not survive
		/// FromString.
		/// </summary>
		public int nNumRemainingDays = 0;
		private bool fExpired = false;
		private bool fBogusLicense = false;
		/// <summary>
		/// Stays -1 until IsExpired reaches one of its listed license types.
		/// </summary>
		private int nMaxDays = -1;
		public string stClearString = "";
		/// <summary>
		/// Replaced by the INST tag or by Dokie(DateTime), and exposed as ticks by GetInstTicks.
		/// </summary>
		private DateTime dtInstDate = new DateTime(1961, 3, 24);

		/// <summary>
		/// Builds a record to fill in and send; the other fields keep their initial values.
		/// </summary>
		public Customer(Handle.SWFam fam, Handle.HSType hs, string fp)
		{
			swfam = fam;
			hstype = hs;
			stFingerprint = fp;
		}

		/// <summary>
		/// Parses a sealed string produced by ToString; see FromString for how input is handled.
		/// </summary>
		public Customer(string stText)
		{
			FromString(stText);
		}

		/// <summary>
		/// The child starts with fingerprint "NULL", so if the validation ID carries no FP tag the
		/// fingerprint comparison is skipped. GUIDs are compared only when both are non-empty. This
		/// method can set fBogusLicense but never clears it.
		/// </summary>
		public Customer Extract()
		{
			Customer child = new Customer(Handle.SWFam.NOOP, Handle.HSType.HI, "NULL");
			child.FromString(stValidationID);
			if (stValidationID.Length > 0 && child.stFingerprint != "NULL")
				if (this.stFingerprint != child.stFingerprint)
					fBogusLicense = true;

			if (stGuid.Length > 0 && child.stGuid.Length > 0)
				if (this.stGuid != child.stGuid)
					fBogusLicense = true;

			return child;
		}

		public bool IsLicenseReceived()
		{
			return (licstat == LicStat.RCV);
		}

		public bool IsLicenseBogus()
		{
			return fBogusLicense;
		}

		public bool IsLicenseRequested()
		{
			return (licstat == LicStat.REQ);
		}

		public bool IsLicensePending()
		{
			return (licstat == LicStat.PND);
		}

		/// <summary>
		/// ts.Days counts whole days since install, and each LicType value doubles as its day
		/// limit. For example, TEMP_LIC_30 installed 10 days ago gives not expired, 20 remaining
		/// and a maximum of 30. At 31 days it is expired, and the remaining count of -1 trips the
		/// range check below.
		/// </summary>
		public bool IsExpired()
		{
			bool fReturn = false;
			DateTime dtNow = DateTime.Now;
			TimeSpan ts = dtNow - dtInstDate;

			switch (lictype)
			{
				// NOOP counts as expired at once, with zero days.
				case LicType.NOOP:
					fReturn = true;
					nNumRemainingDays = 0;
					nMaxDays = 0;
					break;
				case LicType.TEMP_LIC_15:
					fReturn = ts.Days > (int)LicType.TEMP_LIC_15;
					nNumRemainingDays = ((int)LicType.TEMP_LIC_15) - ts.Days;
					nMaxDays = (int)LicType.TEMP_LIC_15;
					break;
				case LicType.TEMP_LIC_30:
					fReturn = ts.Days > (int)LicType.TEMP_LIC_30;
					nNumRemainingDays = ((int)LicType.TEMP_LIC_30) - ts.Days;
					nMaxDays = (int)LicType.TEMP_LIC_30;
					break;
				case LicType.TEMP_LIC_120:
					fReturn = ts.Days > (int)LicType.TEMP_LIC_120;
					nNumRemainingDays = ((int)LicType.TEMP_LIC_120) - ts.Days;
					nMaxDays = (int)LicType.TEMP_LIC_120;
					break;
				case LicType.LIC_OK_SUBS_12MOS:
					fReturn = ts.Days > (int)LicType.LIC_OK_SUBS_12MOS;
					nNumRemainingDays = ((int)LicType.LIC_OK_SUBS_12MOS - ts.Days);
					nMaxDays = (int)LicType.LIC_OK_SUBS_12MOS;
					break;
			}

			// sanity check on date calculation
			// if we are off, its not a legit evalutation date

			if (nNumRemainingDays < 0 || nNumRemainingDays > nMaxDays)
			{
				// An install date in the future also lands here: with ts.Days = -5 under
				// TEMP_LIC_30 the remaining count is 35, which exceeds 30.
				nNumRemainingDays = 0;
				fBogusLicense = true;
			}
			fExpired = fReturn;
			return fExpired;
		}

		/// <summary>
		/// True for NOOP and the three TEMP types; every other license type returns false.
		/// </summary>
		public bool IsEval()
		{
			bool fReturn = false;

			switch (lictype)
			{
				case LicType.NOOP:
					fReturn = true;
					break;
				case LicType.TEMP_LIC_15:
					fReturn = true;
					break;
				case LicType.TEMP_LIC_30:
					fReturn = true;
					break;
				case LicType.TEMP_LIC_120:
					fReturn = true;
					break;
			}

			return fReturn;
		}

		public long GetInstTicks()
		{
			return dtInstDate.Ticks;
		}

		public bool IsServer()
		{
			return (swtype == Handle.SWType.Server);
		}

		/// <summary>
		/// True whenever a fingerprint string is present.
		/// </summary>
		public bool Dokie()
		{
			return stFingerprint.Length > 0;
		}

		/// <summary>
		/// Always returns true. The results come through the ref arguments: whether a fingerprint
		/// is present, the whole days since install, and whether the add result was OK or
		/// TOO_MANY_CUSTOMERS.
		/// </summary>
		public bool Dokie(ref bool fDokie, ref int nDays, ref bool fMatch)
		{
			bool fReturn = true;
			fDokie = stFingerprint.Length > 0;
			fMatch = ((addResult == AddResult.OK) || (addResult == AddResult.TOO_MANY_CUSTOMERS));

			DateTime dtNow = DateTime.Now;
			TimeSpan ts = dtNow - dtInstDate;
			nDays = ts.Days;

			return fReturn;
		}

		/// <summary>
		/// Only stores the date; call IsExpired afterwards to recompute the remaining days against
		/// it.
		/// </summary>
		public void Dokie(DateTime dt)
		{
			dtInstDate = dt;
		}

		public bool Hi()
		{
			return hstype == Handle.HSType.HI;
		}

		public bool Hey()
		{
			return hstype == Handle.HSType.HEY;
		}

		public bool Bye()
		{
			return hstype == Handle.HSType.BYE;
		}

		public void ClearResult()
		{
			addResult = AddResult.NOT_SET;
		}

		public bool TooManyCustomers()
		{
			return (addResult == AddResult.TOO_MANY_CUSTOMERS);
		}

		/// <summary>
		/// An empty unseal result flags an invalid code. The text is split on ';', so the trailing
		/// separator gives an empty part that matches no tag, and unknown tags are ignored.
		/// int.Parse and long.Parse throw on non-numeric values. Only IIP passes the whole
		/// colon-split array on, so any other value containing ':' keeps just its first piece.
		/// </summary>
		private void FromString(string stText)
		{
			SalamiWhs whs = new SalamiWhs();
			stText = whs.Unseal(stText);
			fInvalidCode = stText.Length == 0;

			// Undoes the reversal that ToString applies before sealing.
			stText = Reverse(stText);
			string[] parts, kvp;
			parts = stText.Split(';');

			foreach (string part in parts)
			{
				kvp = part.Split(':');
				switch (kvp[0])
				{
					case "VER":
						ver = (Ver)(int.Parse(kvp[1]));
						break;
					case "RSLT":
						addResult = (AddResult)(int.Parse(kvp[1]));
						break;
					case "SWTYPE":
						swtype = (Handle.SWType)(int.Parse(kvp[1]));
						break;
					case "HSTYPE":
						hstype = (Handle.HSType)(int.Parse(kvp[1]));
						break;
					case "SWFAM":
						swfam = (Handle.SWFam)(int.Parse(kvp[1]));
						break;
					case "FP":
						stFingerprint = kvp[1];
						break;
					case "INSTID":
						// Upper-cased here and in ToString, so a round trip gives the same text.
						stInstallationID = kvp[1].ToUpper();
						break;
					case "VID":
						stValidationID = kvp[1];
						break;
					case "LCD":
						stLicenseCode = kvp[1];
						break;
					case "IIP":
						stIP = Client.ReconstituteIP(kvp);
						break;
					case "DATE":
						// Stored as DateTime ticks, matching ToString.
						dtTimeStamp = new DateTime(long.Parse(kvp[1]));
						break;
					case "INST":
						dtInstDate = new DateTime(long.Parse(kvp[1]));
						break;
					case "EM":
						stEmail = kvp[1].ToLower();
						break;
					case "SQL":
						stSQL = kvp[1];
						break;
					case "EX1":
						stEX1 = kvp[1];
						break;
					case "GUID":
						stGuid = kvp[1];
						break;
					case "LTYPE":
						lictype = (LicType)(int.Parse(kvp[1]));
						break;
					case "LSTAT":
						licstat = (LicStat)(int.Parse(kvp[1]));
						break;
					case "LDAYS":
						nNumRemainingDays = int.Parse(kvp[1]);
						break;
				} // switch
			} // foreach
			// Runs last so that expiry, remaining days and the bogus flag reflect the fields just
			// parsed.
			IsExpired();
		}

		/// <summary>
		/// Enum and integer fields are always written because their text is never empty. For
		/// example, version 1 gives "VER:1;". stClearString keeps the readable text from before the
		/// reversal and sealing.
		/// </summary>
		public override string ToString()
		{
			string stReturn = "";
			stReturn += AddToString("VER", ((int)ver).ToString());
			stReturn += AddToString("HSTYPE", ((int)hstype).ToString());
			stReturn += AddToString("SWTYPE", ((int)swtype).ToString());
			stReturn += AddToString("SWFAM", ((int)swfam).ToString());
			stReturn += AddToString("IIP", stIP);
			stReturn += AddToString("DATE", dtTimeStamp.Ticks.ToString());
			stReturn += AddToString("FP", stFingerprint);
			stReturn += AddToString("RSLT", ((int)addResult).ToString());
			stReturn += AddToString("INST", dtInstDate.Ticks.ToString());
			stReturn += AddToString("EM", stEmail.ToLower());
			stReturn += AddToString("INSTID", stInstallationID.ToUpper());
			stReturn += AddToString("VID", stValidationID);
			stReturn += AddToString("LCD", stLicenseCode);
			stReturn += AddToString("SQL", stSQL);
			stReturn += AddToString("EX1", stEX1);
			stReturn += AddToString("GUID", stGuid);
			stReturn += AddToString("LTYPE", ((int)lictype).ToString());
			stReturn += AddToString("LSTAT", ((int)licstat).ToString());
			stReturn += AddToString("LDAYS", nNumRemainingDays.ToString());

			stClearString = stReturn;
			stReturn = Reverse(stReturn);
			SalamiWhs whs = new SalamiWhs();
			stReturn = whs.Seal(stReturn);

			return stReturn;
		}

		/// <summary>
		/// A null or empty value yields nothing, so the tag is left out and the parser keeps that
		/// field's default.
		/// </summary>
		private string AddToString(string stTag, string stValue)
		{
			string stReturn = "";

			if (stValue != null && stValue.Length > 0)
				stReturn = string.Format("{0}:{1};", stTag, stValue);

			return stReturn;
		}

		private string Reverse(string stValue)
		{
			char[] charArray = stValue.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}

		private string Checksum(string stText)
		{
			CRCTool crcTool = new CRCTool(CRCTool.CRCCode.CRC_CCITT);
			ulong nCRC = crcTool.GetCRC(stText);
			return nCRC.ToString();
		}

		/// <summary>
		/// Sent as an integer under RSLT; Dokie and TooManyCustomers test these values.
		/// </summary>
		public enum AddResult
		{
			OK = 1,
			NOT_SET = 0,
			TOO_MANY_CUSTOMERS = -1,
			BOGHUS_CUSTOMER = -2,
			WRONG_PRODUCT_FAMILY = -3
		}

		public enum LicStat
		{
			NOOP = 0,
			REQ = 1,
			PND = 2,
			RCV = 3,
			RJCT = 4
		}

		/// <summary>
		/// The TEMP and 12-month values are also the day limits that IsExpired uses.
		/// </summary>
		public enum LicType
		{
			NOOP = 0,
			TEMP_LIC_15 = 15,
			TEMP_LIC_30 = 30,
			TEMP_LIC_120 = 120,
			LIC_OK_DEMO = 1000,
			LIC_OK_PROMO = 2000,
			LIC_OK_PURCH = 3000,
			LIC_OK_SUBS_12MOS = 365
		}

		public enum ProdType
		{
			NOOP = 0,
			DA_WHS = 1,
			DA_SBS = 2,
			DA_DSK = 3
		}

		private enum Ver
		{
			V1 = 1
		}
	}
}
