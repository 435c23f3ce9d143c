/*
 * Client records one connecting program: its user, domain, machine, IP, fingerprint, process ID,
 * product family and handshake type, along with its license state. It travels as "TAG:value;" text
 * that ToString reverses and then passes through SalamiWhs.Seal, and FromString undoes those steps
 * in the opposite order. ClientMgmt keeps an in-memory list of such clients for one product
 * family. Its Add method admits clients up to a per-family cap on non-server entries, refreshes
 * the timestamps of clients already listed, and then drops entries idle for nMaxIdleMinutes or
 * more. Client.Equals decides list membership for IsInList, Remove and CullExpiredItems.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Management;
using System.Threading;
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;
using System.Data.SqlClient;

using PritaVan.Common;
using PritaVan.Common.PritaVanData;


namespace PritaVan.Common
{
	public class Client
	{
		/// <summary>
		/// Outcome of the last ClientMgmt.Add for this client; it is serialized under RSLT so the
		/// receiving side can read it back.
		/// </summary>
		public Client.AddResult addResult = AddResult.NOT_SET;
		public Handle.SWFam swfam = Handle.SWFam.NOOP;
		public string stUser = "";
		public string stDomain = "";
		public string stMachine = "";
		public string stFingerprint = "";
		public string stProcessID = "";
		/// <summary>
		/// Default IP literal; ClientMgmt.Add also accepts a client that still carries exactly this
		/// value, whatever address the caller passes.
		/// </summary>
		public string stIP = "127.0.0.100";
		/// <summary>
		/// Last-seen time; ClientMgmt sets it in Add and IsInList, and CullExpiredItems and
		/// GetClientRemainingMinutes measure idleness from it.
		/// </summary>
		public DateTime dtTimeStamp = DateTime.Now;
		public Handle.SWType swtype = Handle.SWType.Client;
		public Handle.HSType hstype = Handle.HSType.HEY;

		DateTime dtInstDate = new DateTime(1961, 3, 24);
		string stEmail = "support@vendor.example";
		/// <summary>
		/// stK1 and stK2 are read only by Dokie(ref ...) and are replaced by Update or by the K1/K2
		/// tags.
		/// </summary>
		string stK1 = "HomeServer";
		string stK2 = "HomeServer";

		public bool fLicRequested = false;
		public bool fLicPending = false;
		public bool fLicReceived = false;
		public bool fEval = false;
		public bool fExpired = false;
		/// <summary>
		/// Set only from Customer or the LDAYS tag; it is zero otherwise.
		/// </summary>
		int nNumRemainingDays;

		public enum AddResult
		{
			OK = 1,
			NOT_SET = 0,
			TOO_MANY_CLIENTS = -1,
			BOGHUS_CLIENT = -2,
			WRONG_PRODUCT_FAMILY = -3
		}

		/// <summary>
		/// User, domain and machine come from the current process environment; stIP stays at its
		/// default until ClientMgmt.Add overwrites it.
		/// </summary>
		public Client(Handle.SWFam fam, Handle.HSType hs, string fp, string pid)
		{
			swfam = fam;
			hstype = hs;
			stUser = Environment.UserName;
			stDomain = Environment.UserDomainName;
			stMachine = Environment.MachineName;
			stFingerprint = fp;
			stProcessID = pid;
		}


		/// <summary>
		/// Fields whose tags are absent from the text keep their initializer values.
		/// </summary>
		public Client(string stText)
		{
			FromString(stText);
		}

		public bool IsServer()
		{
			return swtype == Handle.SWType.Server;
		}


		/// <summary>
		/// Reads TimeSpan.Minutes, the minutes component (-59..59), not TotalMinutes: a gap of 1 h
		/// 5 min gives 5, and c being 2 min newer gives -2, which returns false.
		/// </summary>
		public bool IsActive(Client c)
		{
			return ((dtTimeStamp - c.dtTimeStamp).Minutes >= 0);
		}


		/// <summary>
		/// True once a fingerprint has been set by the constructor, SetCustomerInfo or the FP tag.
		/// </summary>
		public bool Dokie()
		{
			return (stFingerprint.Length > 0);
		}

		/// <summary>
		/// Copies the install date (built from ticks), email, fingerprint and license flags; their
		/// values depend on Customer's methods.
		/// </summary>
		public void SetCustomerInfo(Customer cust)
		{
			dtInstDate = new DateTime(cust.GetInstTicks());
			stEmail = cust.stEmail;
			stFingerprint = cust.stFingerprint;
			fLicRequested = cust.IsLicenseRequested();
			fLicReceived = cust.IsLicenseReceived();
			fLicPending = cust.IsLicensePending();
			fEval = cust.IsEval();
			fExpired = cust.IsExpired();
			nNumRemainingDays = cust.nNumRemainingDays;
		}

		/// <summary>
		/// Reports through the refs: fDokie is whether a fingerprint is present, fMatch is true for
		/// OK or TOO_MANY_CLIENTS, and nDays is whole days since the install date. Returns true
		/// when stK1 is shorter than four characters or stK2 equals "homeserver" ignoring case,
		/// which the initializer values satisfy.
		/// </summary>
		public bool Dokie(ref bool fDokie, ref int nDays, ref bool fMatch)
		{
			bool rv = true;

			fDokie = (stFingerprint.Length > 0);
			fMatch = (addResult == Client.AddResult.OK || addResult == Client.AddResult.TOO_MANY_CLIENTS);

			TimeSpan t = (DateTime.Now) - dtInstDate;
			nDays = (int)(t.Days);
			rv = (stK1.Length < 4 || stK2.ToLower() == "homeserver");

			return rv;
		}

		public int GetNumEvalDays()
		{
			return nNumRemainingDays;
		}

		public bool Hi()
		{
			return (hstype == Handle.HSType.HI);
		}

		public bool Hey()
		{
			return (hstype == Handle.HSType.HEY);
		}

		public bool Bye()
		{
			return (hstype == Handle.HSType.BYE);
		}

		public void ClearResult()
		{
			addResult = AddResult.NOT_SET;
		}

		/// <summary>
		/// A tick count outside DateTime's range makes the constructor throw, and the catch then
		/// restores the initializer's install date.
		/// </summary>
		public void Update(string em, long tk, string k1, string k2)
		{
			stEmail = em;
			stK1 = k1;
			stK2 = k2;
			try
			{
				dtInstDate = new DateTime(tk);
			}
			catch
			{
				dtInstDate = new DateTime(1961, 3, 24);
			}
		}

		public bool TooManyClients()
		{
			return addResult == AddResult.TOO_MANY_CLIENTS;
		}

		public void FromString(string stText)
		{
			SalamiWhs salami = new SalamiWhs();
			stText = salami.Unseal(stText);
			stText = Reverse(stText);

			// Unseal and then Reverse mirror ToString's Reverse-then-Seal; the text ends in ';',
			// so the last item is empty and falls to default.
			string[] values = stText.Split(';');

			foreach (string attValue in values)
			{
				string[] nv = attValue.Split(':');

				switch (nv[0])
				{
					case "RSLT":
						addResult = (AddResult)(Convert.ToInt32(nv[1]));
						break;
					case "SWTYPE":
						swtype = (Handle.SWType)(Convert.ToInt32(nv[1]));
						break;
					case "HSTYPE":
						hstype = (Handle.HSType)(Convert.ToInt32(nv[1]));
						break;
					case "SWFAM":
						swfam = (Handle.SWFam)(Convert.ToInt32(nv[1]));
						break;
					case "USER":
						stUser = nv[1];
						break;
					case "DOM":
						stDomain = nv[1];
						break;
					case "MACH":
						stMachine = nv[1];
						break;
					case "FP":
						stFingerprint = nv[1];
						break;
					case "K1":
						stK1 = nv[1];
						break;
					case "K2":
						stK2 = nv[1];
						break;
					case "PID":
						stProcessID = nv[1];
						break;
					// An IPv6 address contains ':' itself, so the whole split array is rejoined
					// instead of taking nv[1].
					case "IIP":
						stIP = ReconstituteIP( nv );
						break;
					case "DATE":
						dtTimeStamp = new DateTime(Convert.ToInt64(nv[1]));
						break;
					case "INST":
						dtInstDate = new DateTime(Convert.ToInt64(nv[1]));
						break;
					case "EM":
						// Lowercased here and in ToString, so the email round-trips in lower case.
						stEmail = nv[1].ToLower();
						break;
					case "LREQ":
						fLicRequested = (Convert.ToInt32(nv[1]) != 0);
						break;
					case "LRCV":
						fLicReceived = (Convert.ToInt32(nv[1]) != 0);
						break;
					case "LPND":
						fLicPending = (Convert.ToInt32(nv[1]) != 0);
						break;
					case "LEVAL":
						fEval = (Convert.ToInt32(nv[1]) != 0);
						break;
					case "LEXP":
						fExpired = (Convert.ToInt32(nv[1]) != 0);
						break;
					case "LDAYS":
						nNumRemainingDays = (Convert.ToInt32(nv[1]));
						break;
					default:
						break;
				}
			}
		}


		/// <summary>
		/// Empty strings are skipped by AddToString, so on reading FromString leaves those fields
		/// at their defaults.
		/// </summary>
		public override string ToString()
		{
			string retVal = "";
			retVal += AddToString("HSTYPE", ((int)hstype).ToString());
			retVal += AddToString("SWTYPE", ((int)swtype).ToString());
			retVal += AddToString("SWFAM", ((int)swfam).ToString());
			retVal += AddToString("USER", stUser);
			retVal += AddToString("DOM", stDomain);
			retVal += AddToString("MACH", stMachine);
			retVal += AddToString("IIP", stIP);
			retVal += AddToString("K1", stK1);
			retVal += AddToString("K2", stK2);
			retVal += AddToString("DATE", (dtTimeStamp.Ticks).ToString());
			retVal += AddToString("FP", stFingerprint);
			retVal += AddToString("PID", stProcessID);
			retVal += AddToString("RSLT", ((int)addResult).ToString());
			retVal += AddToString("INST", dtInstDate.Ticks.ToString());
			retVal += AddToString("EM", stEmail.ToLower());
			retVal += AddToString("LREQ", fLicRequested ? "1" : "0");
			retVal += AddToString("LPND", fLicPending ? "1" : "0");
			retVal += AddToString("LRCV", fLicReceived ? "1" : "0");
			retVal += AddToString("LEVAL", fEval ? "1" : "0");
			retVal += AddToString("LEXP", fExpired ? "1" : "0");
			retVal += AddToString("LDAYS", nNumRemainingDays.ToString());
			// Reversing must come before sealing, because FromString unseals first and reverses
			// second.
			retVal = Reverse(retVal);
			SalamiWhs salami = new SalamiWhs();
			retVal = salami.Seal(retVal);
			return retVal;
		}


		/// <summary>
		/// Returns "TAG:value;" or an empty string for a null or empty value; for example ("PID",
		/// "42") gives "PID:42;".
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


		private string Reverse(string stValue)
		{
			char[] charArray = stValue.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}


		private string Checksum(string stText)
		{
			CRCTool crcTool = new CRCTool(CRCTool.CRCCode.CRC_CCITT);
			return crcTool.GetCRC(stText).ToString();
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Compares identity fields only: names ignore case, while IP and process ID must match
		/// exactly. Timestamps, fingerprint, result and license flags are ignored. List Contains
		/// and IndexOf also use this method.
		/// </summary>
		public override bool Equals(object obj)
		{
			Client c = (Client)obj;
			bool retVal = false;
			if ( swfam == c.swfam && swtype == c.swtype && stUser.ToLower() == c.stUser.ToLower() &&
				stMachine.ToLower() == c.stMachine.ToLower() && stIP == c.stIP && stProcessID == c.stProcessID &&
				stDomain.ToLower() == c.stDomain.ToLower() )
			{
				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// Rejoins the parts after the tag name with ':'. For example ["IIP","fe80","","1"] builds
		/// "fe80::1:", and TrimEnd then gives "fe80::1". Two items give item 1, and null or a
		/// single item gives "".
		/// </summary>
		public static string ReconstituteIP(string[] partslist)
		{
			string stIPOut = "";

			if (partslist != null)
			{
				// we must have at least name + 2 parts for the IP addr
				//
				if (partslist.Length > 2)
				{
					for (int i = 1; i < partslist.Length; i++)
					{
						if (partslist[i] != null && partslist[i].Length > 0)
						{
							stIPOut += partslist[i];
						}
						stIPOut += ":";
					}

					stIPOut = stIPOut.TrimEnd( ':' );
				}
				else if (partslist.Length == 2)
				{
					stIPOut = partslist[1];
				}
			}
			return stIPOut;
		}

	}

	/// <summary>
	/// Tracks the clients of one product family and caps how many non-server clients are listed at
	/// once.
	/// </summary>
	internal class ClientMgmt
	{
		/// <summary>
		/// The numeric values are the caps themselves; Add compares the count of non-server entries
		/// against (int)nLimit.
		/// </summary>
		public enum LicNums
		{
			I = 1,
			III = 3,
			V = 5,
			X = 10,
			XV = 15,
			XX = 20
		}
		public LicNums ClientLimit
		{
			get { return nLimit; }
			set { nLimit = value; }
		}

		Handle.SWFam swfam;
		/// <summary>
		/// Entries idle for at least this many minutes are dropped by CullExpiredItems.
		/// </summary>
		int nMaxIdleMinutes = 6;
		protected List<Client> clients = new List<Client>();
		LicNums nLimit = LicNums.V;

		/// <summary>
		/// DSK allows one client and sets 30000 idle minutes; SBS and WHS allow five; any other
		/// family keeps V and 6 minutes.
		/// </summary>
		public ClientMgmt(Handle.SWFam fam)
		{
			swfam = fam;
			switch (swfam)
			{
				case Handle.SWFam.DSK:
					nLimit = LicNums.I;
					nMaxIdleMinutes = 30000;
					break;
				case Handle.SWFam.SBS:
					nLimit = LicNums.V;
					break;
				case Handle.SWFam.WHS:
					nLimit = LicNums.V;
					break;
			}
		}

		[DllImport("kernel32.dll")]

		public static extern bool Beep(
			int BeepFreq,      // sound frequency, in hertz 
			int BeepDuration   // sound duration, in milliseconds 
		);

		public int GetNumConnected()
		{
			return clients.Count;
		}

		/// <summary>
		/// Joins non-server machine names with ", ", then trims spaces and commas from the ends, so
		/// "A, B, " becomes "A, B" and an empty list gives "".
		/// </summary>
		public string GetConnectedComputers()
		{
			string cResult = "";
			foreach (Client c in clients)
			{
				if (!(c.IsServer()))
				{
					cResult += (c.stMachine + ", ");
				}
			}
			char[] charSeparators = new char[] { ',' };
			cResult = cResult.Trim().Trim( charSeparators );
			return cResult;

		}

		/// <summary>
		/// Besides testing membership, every match is set to OK, and both the match and newclient
		/// get the current time, so a repeat handshake keeps the entry alive.
		/// </summary>
		public bool IsInList(Client newclient)
		{
			bool rv = false;
			foreach (Client c in clients)
			{
				if (newclient.Equals(c))
				{
					c.addResult = Client.AddResult.OK;
					c.dtTimeStamp = newclient.dtTimeStamp = DateTime.Now;
					rv = true;
				}
			}
			return rv;
		}

		/// <summary>
		/// Checks run in order: an IP mismatch (unless the client carries the default literal)
		/// gives BOGHUS_CLIENT, a different family gives WRONG_PRODUCT_FAMILY, and only then is
		/// capacity checked. The outcome is returned and also left in newclient.addResult.
		/// </summary>
		public bool Add(Client newclient, string stIP)
		{
			bool bResult = false;
			if (newclient.stIP != stIP && newclient.stIP != "127.0.0.100")
			{
				newclient.addResult = Client.AddResult.BOGHUS_CLIENT;
			}
			else if (newclient.swfam != this.swfam)
			{
				newclient.addResult = Client.AddResult.WRONG_PRODUCT_FAMILY;
			}
			else
			{
				int nclients = 0;
				foreach (Client c in clients)
				{
					if (!(c.IsServer()))
					{
						nclients++;
					}
				}
				// Servers bypass the cap. The count includes the caller's own earlier entry, so
				// with limit V and five clients listed, even a re-registering client gets
				// TOO_MANY_CLIENTS.
				if (newclient.IsServer() || (nclients < (int)(nLimit)))
				{
					// The address passed in replaces the client's own, so the Equals calls in
					// IsInList compare against the address as seen here.
					newclient.stIP = stIP;
					newclient.dtTimeStamp = DateTime.Now;
					if (!IsInList(newclient))
					{
						clients.Add(newclient);
						newclient.addResult = Client.AddResult.OK;
						bResult = true;
					}
					else
					{
						newclient.addResult = Client.AddResult.OK;
						bResult = true;
					}
				}
				else if (nclients >= (int)(nLimit))
				{
					newclient.addResult = Client.AddResult.TOO_MANY_CLIENTS;
				}
			}
			// Culling runs after every Add whatever its outcome; idle entries leave the list only
			// when some Add happens.
			CullExpiredItems();
			return bResult;
		}

		/// <summary>
		/// Removes at most one entry, the last one in the list equal to oldclient; nothing happens
		/// if none match.
		/// </summary>
		public void Remove(Client oldclient)
		{
			Client removeClient = null;
			foreach (Client c in clients)
			{
				if (c.Equals(oldclient))
				{
					removeClient = c;
				}
			}
			if (removeClient != null)
			{
				clients.Remove(removeClient);
			}
		}

		/// <summary>
		/// Calls the Win32 Beep import and then pauses the thread for 300 ms.
		/// </summary>
		public void MyBeep(int BeepFreq, int BeepDuration)
		{
			Beep(BeepFreq, BeepDuration);
			Thread.Sleep(300);
		}

		public void CullExpiredItems()
		{
			Client c = new Client("");
			DateTime dtNow = DateTime.Now;
			TimeSpan ts;

			List<Client> CullList = new List<Client>();
			// Expired entries are collected first and removed afterwards, because removing from
			// clients inside this foreach would throw.
			foreach (Client recentc in clients)
			{
				ts = dtNow - recentc.dtTimeStamp;
				if (ts.TotalMinutes >= nMaxIdleMinutes)
				{
					CullList.Add(recentc);
				}
			}
			int nExpiredClientIndex;
			try
			{
				// remove any tardy clients
				foreach (Client oldc in CullList)
				{
					if (clients.Contains(oldc))
					{
						// IndexOf relies on Equals, so it removes the first entry equal to oldc;
						// any exception during removal is swallowed.
						nExpiredClientIndex = clients.IndexOf(oldc);
						if (nExpiredClientIndex >= 0)
						{
							clients.RemoveAt(nExpiredClientIndex);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds "machine:minutes; " for each client, where minutes is nMaxIdleMinutes minus whole
		/// minutes idle, e.g. 6 - 4 = 2. The value goes negative for entries not yet culled.
		/// </summary>
		public string GetClientRemainingMinutes()
		{
			DateTime dtNow = DateTime.Now;
			TimeSpan ts;
			string stTime = "";
			try
			{
				foreach (Client c in clients)
				{
					ts = dtNow - c.dtTimeStamp;
					stTime += String.Format("{0}:{1}; ", c.stMachine, nMaxIdleMinutes - (int)ts.TotalMinutes);
				}
			}
			catch
			{
			}
			return stTime;
		}
	}
}
