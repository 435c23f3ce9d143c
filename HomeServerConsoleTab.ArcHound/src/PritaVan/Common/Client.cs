/*
 * Carries one client's identity (user, domain, machine, fingerprint, process id, IP) and its
 * license state as one sealed text, so it can travel between the two ends and be rebuilt there.
 * ToString writes each non-empty field as TAG:value;, reverses the whole text and seals it with
 * SalamiWhs. FromString, which the string constructor calls, unseals, reverses back and reads the
 * tags in any order, so both ends must run these steps in opposite order. addResult holds the RSLT
 * outcome, which TooManyClients and the longer Dokie read. Equals and GetHashCode use identity
 * fields only, so license state never affects lookups.
 */
using System;
using Microsoft.Win32;
using Microsoft.HomeServer;
using Microsoft.HomeServer.Extensibility;
using Microsoft.HomeServer.SDK;


namespace PritaVan.Common
{
    public class Client
    {
        public string stUser = "";
        public string stDomain = "";
        public string stMachine = "";
        public string stFingerprint = "";
        public string stProcessID = "";
        /// <summary>
        /// Kept when the text read has no IIP tag; an empty stIP is never written, so it also comes
        /// back as this default.
        /// </summary>
        public string stIP = "127.0.0.100";
        /// <summary>
        /// Read only from the RSLT tag or reset by ClearResult; until one of them runs it is the
        /// enum's zero value, NOT_SET.
        /// </summary>
        public AddResult addResult;
        public Handle.SWFam swfam;
        /// <summary>
        /// The initializers on swtype, hstype and dtTimeStamp also stand for a string-built Client
        /// whose text lacks those tags.
        /// </summary>
        public Handle.SWType swtype = Handle.SWType.Client;
        public Handle.HSType hstype = Handle.HSType.HEY;
        public DateTime dtTimeStamp = DateTime.Now;
        /// <summary>
        /// Fallback install date: Update writes this same value back when its ticks are out of
        /// DateTime's range.
        /// </summary>
        private DateTime dtInstDate = new DateTime(1961, 3, 24);
        private string stEmail = "support@vendor.example";
        private string stK1 = "HomeServer";
        private string stK2 = "HomeServer";
        /// <summary>
        /// These flags travel as L* tags holding 1 or 0; any non-zero number read back counts as
        /// true.
        /// </summary>
        public bool fLicRequested;
        public bool fLicPending;
        public bool fLicReceived;
        public bool fEval;
        public bool fExpired;
        private int nNumRemainingDays;

        /// <summary>
        /// Sent as its int value under RSLT; the Dokie overload that returns fMatch counts both OK
        /// and TOO_MANY_CLIENTS as a match.
        /// </summary>
        public enum AddResult : int
        {
            OK = 1,
            NOT_SET = 0,
            TOO_MANY_CLIENTS = -1,
            BOGHUS_CLIENT = -2,
            WRONG_PRODUCT_FAMILY = -3,
        }

        /// <summary>
        /// Identity comes from the running process's Environment; the fingerprint and process id
        /// come from the caller, and swtype stays Client.
        /// </summary>
        public Client(Handle.SWFam fam, Handle.HSType hs, string fp, string pid)
        {
            swfam = fam;
            hstype = hs;
            stUser     = Environment.UserName;
            stDomain   = Environment.UserDomainName;
            stMachine  = Environment.MachineName;
            stFingerprint = fp;
            stProcessID = pid;
        }

        /// <summary>
        /// Fields whose tags are absent keep their initializers; a malformed number makes the parse
        /// throw out of the constructor.
        /// </summary>
        public Client(string stText)
        {
            FromString(stText);
        }

        public bool IsServer()
        {
            return (swtype == Handle.SWType.Server);
        }

        /// <summary>
        /// True as soon as any fingerprint is set, whether from the constructor, SetCustomerInfo or
        /// an FP tag.
        /// </summary>
        public bool Dokie()
        {
            return stFingerprint.Length > 0;
        }

        /// <summary>
        /// Takes the install date from ticks, so those ticks must lie in DateTime's range or the
        /// DateTime constructor throws; the email, fingerprint, flags and remaining days are copied
        /// as they are.
        /// </summary>
        public void SetCustomerInfo(Customer cust)
        {
            dtInstDate      = new DateTime(cust.GetInstTicks());
            stEmail         = cust.stEmail;
            stFingerprint   = cust.stFingerprint;
            fLicRequested   = cust.IsLicenseRequested();
            fLicReceived    = cust.IsLicenseReceived();
            fLicPending     = cust.IsLicensePending();
            fEval           = cust.IsEval();
            fExpired        = cust.IsExpired();
            nNumRemainingDays = cust.nNumRemainingDays;
        }

        /// <summary>
        /// Fills three outputs: fDokie means a fingerprint is present, nDays is the whole days from
        /// dtInstDate to now, and fMatch is true for OK or TOO_MANY_CLIENTS.
        /// </summary>
        public bool Dokie(ref bool fDokie, ref int nDays, ref bool fMatch)
        {
            bool fRet = true;
            fDokie = stFingerprint.Length > 0;
            fMatch = (addResult == AddResult.OK || addResult == AddResult.TOO_MANY_CLIENTS); 
            TimeSpan tsAge = DateTime.Now - dtInstDate;
            nDays = tsAge.Days;
            // With the defaults both keys are "HomeServer", so the second test alone makes the
            // result true; a K1 shorter than 4 characters also gives true whatever K2 holds.
            fRet = (stK1.Length < 4 
                         ||
                         stK2.ToLower() == "homeserver");
            return fRet;
        }

        public int GetNumEvalDays()
        {
            return nNumRemainingDays;
        }

        /// <summary>
        /// Hi, Hey and Bye each test hstype against one HSType value; a client read without an
        /// HSTYPE tag answers true only to Hey.
        /// </summary>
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

        /// <summary>
        /// After this, TooManyClients is false and the Dokie overload reports fMatch false until a
        /// new RSLT arrives.
        /// </summary>
        public void ClearResult()
        {
            addResult = AddResult.NOT_SET;
        }

        /// <summary>
        /// The keys and email are stored as given: no lower-casing and no null check here, unlike
        /// the EM tag in FromString.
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

        /// <summary>
        /// The steps undo ToString in reverse order: unseal first, then reverse the characters,
        /// then split on ';' and ':'.
        /// </summary>
        public void FromString(string stText)
        {
            SalamiWhs sm = new SalamiWhs();
            stText = sm.Unseal(stText);
            stText = Reverse(stText);
            // The final ';' leaves an empty last part; its empty tag falls to default and is
            // skipped.
            string[] stParts = stText.Split(';');
            string[] st;
            foreach (string stPart in stParts)
            {
                st = stPart.Split(':');
                // A known tag with no ':' after it has no st[1], and indexing it throws; a tag
                // read twice keeps its last value.
                switch (st[0])
                {
                    case "RSLT": addResult = (AddResult)(int.Parse(st[1]));             continue;
                    case "SWTYPE": swtype = (Handle.SWType)(int.Parse(st[1]));          continue;
                    case "HSTYPE": hstype = (Handle.HSType)(int.Parse(st[1]));          continue;
                    case "SWFAM": swfam = (Handle.SWFam)(int.Parse(st[1]));             continue;
                    case "USER": stUser = st[1];                                        continue;
                    case "DOM": stDomain = st[1];                                       continue;
                    case "MACH": stMachine = st[1];                                     continue;
                    case "FP": stFingerprint = st[1];                                   continue;
                    case "K1": stK1 = st[1];                                            continue;
                    case "K2": stK2 = st[1];                                            continue;
                    case "PID": stProcessID = st[1];                                    continue;
                    // IIP passes the whole split array so the colons of an IPv6 address can be
                    // rejoined; every other value keeps only the text between its first and second
                    // ':'.
                    case "IIP": stIP = ReconstituteIP(st);                              continue;
                    case "DATE": dtTimeStamp = new DateTime(Int64.Parse(st[1]));        continue;
                    case "INST": dtInstDate = new DateTime(Int64.Parse(st[1]));         continue;
                    // Lower-cased here as well as in ToString, so the email compares the same on
                    // both ends.
                    case "EM": stEmail = st[1].ToLower();                               continue;
                    // Example: "LREQ:2" gives true, "LREQ:0" false, "LREQ:x" throws
                    // FormatException.
                    case "LREQ": fLicRequested = (int.Parse(st[1]) == 0) ? false : true;  continue;
                    case "LRCV": fLicReceived = (int.Parse(st[1]) == 0) ? false : true;   continue;
                    case "LPND": fLicPending = (int.Parse(st[1]) == 0) ? false : true;    continue;
                    case "LEVAL": fEval = (int.Parse(st[1]) == 0) ? false : true;         continue;
                    case "LEXP": fExpired = (int.Parse(st[1]) == 0) ? false : true;       continue;
                    case "LDAYS": nNumRemainingDays = int.Parse(st[1]);                 continue;
                    default:
                                                                                        continue;
                }
            }
        }

        /// <summary>
        /// Tag order does not matter to FromString; empty values are left out by AddToString, and
        /// the ticks of both dates are written as decimal text.
        /// </summary>
        public override string ToString()
        {
            string stRet = "";
            stRet += AddToString("HSTYPE",   ((int)hstype).ToString());
            stRet += AddToString("SWTYPE",   ((int)swtype).ToString());
            stRet += AddToString("SWFAM",    ((int)swfam).ToString());
            stRet += AddToString("USER",     stUser);
            stRet += AddToString("DOM",      stDomain);
            stRet += AddToString("MACH",     stMachine);
            stRet += AddToString("IIP",      stIP);
            stRet += AddToString("K1",       stK1);
            stRet += AddToString("K2",       stK2);
            stRet += AddToString("DATE",     dtTimeStamp.Ticks.ToString());
            stRet += AddToString("FP",       stFingerprint);
            stRet += AddToString("PID",      stProcessID);
            stRet += AddToString("RSLT",     ((int)addResult).ToString());
            stRet += AddToString("INST",     dtInstDate.Ticks.ToString());
            stRet += AddToString("EM",       stEmail.ToLower());
            stRet += AddToString("LREQ",     fLicRequested ? "1" : "0");
            stRet += AddToString("LPND",     fLicPending ? "1" : "0");
            stRet += AddToString("LRCV",     fLicReceived ? "1" : "0");
            stRet += AddToString("LEVAL",    fEval ? "1" : "0");
            stRet += AddToString("LEXP",     fExpired ? "1" : "0");
            stRet += AddToString("LDAYS",    nNumRemainingDays.ToString());
            // Reversed before sealing, which FromString undoes after unsealing; swapping either
            // pair would garble every tag.
            stRet = Reverse(stRet);
            SalamiWhs sm = new SalamiWhs();
            stRet = sm.Seal(stRet);
            return stRet;
        }

        /// <summary>
        /// Example: ("FP", "ab") gives "FP:ab;", while ("FP", "") or a null value gives "", so the
        /// tag is absent from the text.
        /// </summary>
        private string AddToString(string stTag, string stValue)
        {
            string stRet = "";
            if (stValue != null && stValue.Length > 0)
            {
                stRet = string.Format("{0}:{1};", stTag, stValue);
            }
            return stRet;
        }

        private string Reverse(string stValue)
        {
            Char[] charArray = stValue.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        private string Checksum(string stText)
        {
            CRCTool crc = new CRCTool(CRCTool.CRCCode.CRC_CCITT);
            ushort uCRC = crc.GetCRC(stText);
            return uCRC.ToString();
        }

        public override int GetHashCode()
        {
            // From the same fields as Equals, so equal clients hash alike.
            return (swfam + ";" + swtype + ";" + stUser.ToLower() + ";" + stMachine.ToLower() + ";" + stIP + ";"
                + stProcessID + ";" + stFingerprint + ";" + stDomain.ToLower()).GetHashCode();
        }


        /// <summary>
        /// Compares identity only: user, machine and domain ignore case, while IP, process id,
        /// fingerprint, swfam and swtype must match exactly; keys, dates, flags and addResult play
        /// no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            Client c1 = (Client)obj;
            bool fRet = false;
            if
            ( 
                this.swfam == c1.swfam
                &&
                this.swtype == c1.swtype
                &&
                this.stUser.ToLower() == c1.stUser.ToLower()
                &&
                this.stMachine.ToLower() == c1.stMachine.ToLower()
                &&
                this.stIP == c1.stIP
                &&
                this.stProcessID == c1.stProcessID
                && 
                this.stFingerprint == c1.stFingerprint
                &&
                this.stDomain.ToLower() == c1.stDomain.ToLower()
            )
            {
                fRet = true;
            }
            return fRet;
        }

        /// <summary>
        /// Rebuilds an address that split on ':' broke apart; partslist[0] is the tag, and with
        /// only that element, or on null, the result is "".
        /// </summary>
        public static string ReconstituteIP(string[] partslist)
        {
            string retval = "";
            if (partslist != null)
            {
                if (partslist.Length > 2)
                {
                    // Example: {"IIP","fe80","","1"} builds "fe80:", then "fe80::", then
                    // "fe80::1:", and TrimEnd leaves "fe80::1".
                    for (int i = 1;
                         i < partslist.Length;
                         i++)
                    {
                        if (partslist[i] != null && partslist[i].Length > 0)
                        {
                            retval += partslist[i];
                        }
                        retval += ":";
                    }
                    retval = retval.TrimEnd(':');
                }
                else if(partslist.Length == 2)
                {
                    retval = partslist[1];
                }
            }
            return retval;
        }
    }
}
