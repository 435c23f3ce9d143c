/*
 * Holds one client's licensing and heartbeat record and turns it into a sealed text string and
 * back. ToString writes each non-empty field as a TAG:value; item, reverses the text and seals it
 * with SalamiWhs. The string constructor runs FromString, which undoes those steps, assigns every
 * known tag and then calls IsExpired, so the day counts and the bogus flag follow the decoded
 * license type and install date. Extract decodes the validation ID as a second Customer and flags
 * this one as bogus when its fingerprint or GUID disagrees. The Dokie overloads report or set
 * details measured from the install date.
 */
using System;
using System.Data.SqlClient;

namespace PritaVan.Common
{
    /// <summary>
    /// A class to store customer info.  Used by this site and the desktop app.
    /// Designed for easy, short, strings.
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// Stored as its integer under the RSLT tag and cast back on decode. The negative members
        /// are failure outcomes. Dokie's match flag is true only for OK and TOO_MANY_CUSTOMERS.
        /// </summary>
        public enum AddResult
        {
            NOT_SET = 0,
            OK = 1,
            TOO_MANY_CUSTOMERS = -1,
            BOGHUS_CUSTOMER = -2,
            WRONG_PRODUCT_FAMILY = -3
        }
        /// <summary>
        /// Written as an integer under LSTAT. The IsLicense checks each compare licstat against one
        /// member.
        /// </summary>
        public enum LicStat // license status
        {
            NOOP = 0,
            REQ  = 1, //Requested
            PND  = 2, //Pending
            RCV  = 3, //Received
            RJCT = 4  //License server rejected claim
        }
        /// <summary>
        /// For the temporary and subscription members the number is also the day limit IsExpired
        /// uses, so TEMP_LIC_30 allows 30 days. LIC_OK_DEMO, LIC_OK_PROMO and LIC_OK_PURCH have no
        /// case in IsExpired, which then returns false.
        /// </summary>
        public enum LicType
        {
            NOOP          = 0,
            TEMP_LIC_15   = 15,
            TEMP_LIC_30   = 30,
            TEMP_LIC_120  = 120,
            LIC_OK_DEMO   = 1000,
            LIC_OK_PROMO  = 2000,
            LIC_OK_PURCH  = 3000,
            LIC_OK_SUBS_12MOS  = 365,
        }
        public enum ProdType
        {
            NOOP = 0,
            DA_WHS = 1,
            DA_SBS = 2,
            DA_DSK = 3
        }
        /// <summary>
        /// Only V1 exists. It is written under VER, and any decoded integer is cast to it
        /// unchecked.
        /// </summary>
        private enum Ver
        {
            V1 = 1
        }
        
        private Ver ver = Ver.V1;
        public AddResult addResult;
        public Common.Handle.SWFam swfam;
        public bool fInvalidCode;
        /// <summary>
        /// Set only by IsExpired, which copies its same-named local variable into it at the end.
        /// </summary>
        bool fExpired;
        //
        public LicType lictype;
        public LicStat licstat;
        /// <summary>
        /// Travels under LDAYS, but IsExpired recomputes it for the types it handles, so a decoded
        /// number survives only for the other license types.
        /// </summary>
        public int nNumRemainingDays;
        public string stSQL = "";
        public string stEX1 = "";
        public string stFingerprint = "";
        public string stInstallationID = "";
        public string stValidationID = "";
        public string stLicenseCode = "";
        /// <summary>
        /// Field defaults like this one remain whenever a decoded string lacks the matching tag.
        /// </summary>
        public string stIP = "127.0.0.100";
        public DateTime dtTimeStamp = DateTime.Now;
        public Common.Handle.SWType swtype = Common.Handle.SWType.Client;
        public Common.Handle.HSType hstype = Common.Handle.HSType.HEY;
        public string stEmail = "support@pritavan.com";//email is client name and is required.
        public string stGuid = "";

        /// <summary>
        /// Raised by Extract on a fingerprint or GUID mismatch and by IsExpired on an out-of-range
        /// day count. Nothing in this class sets it back to false.
        /// </summary>
        bool fBogusLicense = false;
        /// <summary>
        /// Stays -1 until IsExpired reaches one of its cases.
        /// </summary>
        int nMaxDays = -1;
        /// <summary>
        /// ToString leaves the tagged text here before it is reversed and sealed.
        /// </summary>
        public string stClearString = "";
        /// <summary>
        /// Replaced by the INST tag when decoding or by Dokie(DateTime). Every day count is
        /// measured from this value.
        /// </summary>
        DateTime dtInstDate = new DateTime(1961, 3, 24);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fam">SW family</param>
        /// <param name="hs">SW Heartbeat type</param>
        /// <param name="fp">Fingerprint</param>
        public Customer(Common.Handle.SWFam fam, Common.Handle.HSType hs, string fp)
        {
            // Only the family, heartbeat type and fingerprint are set here. Every other field
            // keeps its default until assigned.
            swfam = fam;
            hstype = hs;
            stFingerprint = fp;
        }
        /// <summary>
        /// Constructor using encoded string
        /// </summary>
        /// <param name="stText"></param>
        public Customer(string stText)
        {
            // Any field whose tag is missing from stText keeps its default.
            FromString(stText);
        }

        /// <summary>
        /// From the validation id, create an object that represents
        /// the client part mixed into the string.
        /// </summary>
        /// <returns></returns>
        public Customer Extract()
        {
            // "NULL" marks the fingerprint as not yet filled. If the validation ID carries no FP
            // tag it stays "NULL", and the fingerprint comparison below is skipped.
            Customer cust = new Customer(Common.Handle.SWFam.NOOP, Common.Handle.HSType.HI, "NULL");
            cust.FromString(stValidationID);
            if(stValidationID.Length > 0 && cust.stFingerprint != "NULL" && stFingerprint != cust.stFingerprint)
            {
                fBogusLicense = true;
            }
            // GUIDs are compared only when both sides have one, so an empty GUID on either side
            // never marks the license bogus.
            if (stGuid.Length > 0 && cust.stGuid.Length > 0 && stGuid != cust.stGuid)
            {
                fBogusLicense = true;
            }
            // The decoded customer is returned even after a mismatch; callers read the outcome
            // through IsLicenseBogus.
            return cust;
        }
        
        /// <summary>
        /// Is the license received?
        /// </summary>
        /// <returns></returns>
        public bool IsLicenseReceived()
        {
            return this.licstat == LicStat.RCV;
        }

        /// <summary>
        /// Is license bogus (changed somehow)?
        /// </summary>
        /// <returns></returns>
        public bool IsLicenseBogus()
        {
            return this.fBogusLicense;
        }

        /// <summary>
        /// Is license requested?
        /// </summary>
        /// <returns></returns>
        public bool IsLicenseRequested()
        {
            return this.licstat == LicStat.REQ;
        }

        /// <summary>
        /// Is license pending?
        /// </summary>
        /// <returns></returns>
        public bool IsLicensePending()
        {
            return this.licstat == LicStat.PND;
        }

        /// <summary>
        /// Check to see if license has expired based
        /// on this customer's license type.
        /// </summary>
        /// <returns></returns>
        public bool IsExpired()
        {
            bool fExpired = false;
            // Days counts whole elapsed days, truncated, so 15 days and 23 hours gives 15.
            TimeSpan t = DateTime.Now - this.dtInstDate;
            switch (lictype)
            {
                case LicType.NOOP:
                    fExpired = true;
                    nNumRemainingDays = 0;
                    nMaxDays = 0;
                    break;
                // Worked case: installed 10 days ago gives 5 remaining and not expired. At 16 days
                // it is expired with -1 remaining, which the range check below turns into 0.
                case LicType.TEMP_LIC_15:
                    fExpired = t.Days > 15;
                    nNumRemainingDays = 15 - t.Days;
                    nMaxDays = 15;
                    break;
                case LicType.TEMP_LIC_30:
                    fExpired = t.Days > 30;
                    nNumRemainingDays = 30 - t.Days;
                    nMaxDays = 30;
                    break;
                case LicType.TEMP_LIC_120:
                    fExpired = t.Days > 120;
                    nNumRemainingDays = 120 - t.Days;
                    nMaxDays = 120;
                    break;
                case LicType.LIC_OK_SUBS_12MOS:
                    fExpired = t.Days > 365;
                    nNumRemainingDays = 365 - t.Days;
                    nMaxDays = 365;
                    break;
            }
            // Catches counts outside 0..nMaxDays. That is a negative count after expiry, or one
            // above the limit when the install date lies in the future (3 days ahead on a 15-day
            // license gives 18). Both are set to 0 and mark the license bogus.
            if (nNumRemainingDays < 0 || nNumRemainingDays > nMaxDays)
            {
                nNumRemainingDays = 0;
                fBogusLicense = true;
            }
            this.fExpired = fExpired;
            return this.fExpired;
        }

        /// <summary>
        /// Is this client and eval?
        /// </summary>
        /// <returns></returns>
        public bool IsEval()
        {
            // True for NOOP and the three temporary types. Demo, promo, purchase and subscription
            // types all return false.
            bool fEval = false;
            switch (lictype)
            {
                case LicType.NOOP:
                    fEval = true;
                    break;
                case LicType.TEMP_LIC_15:
                    fEval = true;
                    break;
                case LicType.TEMP_LIC_30:
                    fEval = true;
                    break;
                case LicType.TEMP_LIC_120:
                    fEval = true;
                    break;
            }
            return fEval;
        }
        public long GetInstTicks()
        {
            // Same tick form the INST tag stores, so new DateTime(ticks) rebuilds the install
            // date.
            return this.dtInstDate.Ticks;
        }
        /// <summary>
        /// Is this install of the wizard server product?
        /// </summary>
        /// <returns></returns>
        public bool IsServer()
        {
            return this.swtype == Common.Handle.SWType.Server;

        }
        /// <summary>
        /// Returns TRUE if client provided an installation ID
        /// </summary>
        /// <returns></returns>
        public bool Dokie()
        {
            // The result depends only on the fingerprint being non-empty; stInstallationID is not
            // consulted.
            return stFingerprint.Length > 0;
        }
        /// <summary>
        /// Validation info.
        /// </summary>
        /// <param name="fDokie">Client supplied installationID?</param>
        /// <param name="nDays">Number of days since install</param>
        /// <param name="fMatch">existing customer/sys fingerprint match canidate?</param>
        /// <returns>Always true.</returns>
        public bool Dokie(ref bool fDokie, ref int nDays, ref bool fMatch)
        {
            bool retVal = true;
            fDokie = stFingerprint.Length > 0;
            // A match candidate is an add result of OK or TOO_MANY_CUSTOMERS; NOT_SET and the
            // other failures give false.
            fMatch = this.addResult == AddResult.OK || this.addResult == AddResult.TOO_MANY_CUSTOMERS;
            TimeSpan t = DateTime.Now - this.dtInstDate;
            // The same truncated whole-day count that IsExpired uses.
            nDays = t.Days;
            return retVal;
        }
        public void Dokie(DateTime dt)
        {
            // Does not rerun IsExpired, so nNumRemainingDays reflects the new date only after the
            // next IsExpired call.
            this.dtInstDate = dt;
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
            this.addResult = AddResult.NOT_SET;
        }
        public bool TooManyCustomers()
        {
            return this.addResult == AddResult.TOO_MANY_CUSTOMERS;
        }
        /// <summary>
        /// Data extraction from string
        /// </summary>
        /// <param name="stText"></param>
        void FromString(string stText)
        {
            // An empty unsealed result sets fInvalidCode. Parsing still runs on it, finds no tags
            // and leaves the fields unchanged, and IsExpired still recomputes the day counts.
            Salami s = new SalamiWhs();
            stText = s.Unseal(stText);
            this.fInvalidCode = stText.Length == 0;
            // Undoes the character reversal that ToString applies before sealing.
            stText = Reverse(stText);


            string[] items1, items2;
            items1 = stText.Split(';');
            foreach (string str in items1)
            {
                // Each item is TAG:value. A value containing ':' keeps only the part before the
                // first colon, except under IIP, where all parts go to Client.ReconstituteIP. The
                // empty item after the final ';' matches no case. A known tag with no value, or a
                // non-numeric value for a numeric tag, throws.
                items2 = str.Split(':');
                switch (items2[0])
                {
                    case "VER":
                        this.ver = (Ver)int.Parse(items2[1]);
                        break;
                    case "RSLT":
                        this.addResult = (AddResult)int.Parse(items2[1]);
                        break;
                    case "SWTYPE":
                        this.swtype = (Common.Handle.SWType)int.Parse(items2[1]);
                        break;
                    case "HSTYPE":
                        this.hstype = (Common.Handle.HSType)int.Parse(items2[1]);
                        break;
                    case "SWFAM":
                        this.swfam = (Common.Handle.SWFam)int.Parse(items2[1]);
                        break;
                    case "FP":
                        this.stFingerprint = items2[1];
                        break;
                    case "INSTID":
                        // Case is normalized the same way ToString writes it: installation ID
                        // upper case, email lower case.
                        this.stInstallationID = items2[1].ToUpper();
                        break;
                    case "VID":
                        this.stValidationID = items2[1];
                        break;
                    case "LCD":
                        this.stLicenseCode = items2[1];
                        break;
                    case "IIP":
                        this.stIP = Client.ReconstituteIP(items2);
                        break;
                    case "DATE":
                        // DATE and INST carry DateTime.Ticks as written by ToString.
                        this.dtTimeStamp = new DateTime(long.Parse(items2[1]));
                        break;
                    case "INST":
                        this.dtInstDate = new DateTime(long.Parse(items2[1]));
                        break;
                    case "EM":
                        this.stEmail = items2[1].ToLower();
                        break;
                    case "SQL":
                        this.stSQL = items2[1];
                        break;
                    case "EX1":
                        this.stEX1 = items2[1];
                        break;
                    case "GUID":
                        this.stGuid = items2[1];
                        break;
                    case "LTYPE":
                        this.lictype = (LicType)(int.Parse(items2[1]));
                        break;
                    case "LSTAT":
                        this.licstat = (LicStat)(int.Parse(items2[1]));
                        break;
                    case "LDAYS":
                        this.nNumRemainingDays = int.Parse(items2[1]);
                        break;
                }
            }
            // Runs last so the remaining days and the bogus flag follow the decoded license type
            // and install date, overriding LDAYS for the types IsExpired handles.
            IsExpired();
        }
        /// <summary>
        /// data encoding into string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Tag order here is free because FromString matches by tag. Values must not contain
            // ';', nor ':' outside IIP, or decoding will split them.
            string stText = "";
            stText += AddToString("VER",    ((int)this.ver).ToString());
            stText += AddToString("HSTYPE", ((int)this.hstype).ToString());
            stText += AddToString("SWTYPE", ((int)this.swtype).ToString());
            stText += AddToString("SWFAM",  ((int)this.swfam).ToString());
            stText += AddToString("IIP",    this.stIP);
            stText += AddToString("DATE",   this.dtTimeStamp.Ticks.ToString());
            stText += AddToString("FP",     this.stFingerprint);
            stText += AddToString("RSLT",   ((int)this.addResult).ToString());
            stText += AddToString("INST",   this.dtInstDate.Ticks.ToString());
            stText += AddToString("EM",     this.stEmail.ToLower());
            stText += AddToString("INSTID", this.stInstallationID.ToUpper());
            stText += AddToString("VID",    this.stValidationID);
            stText += AddToString("LCD",    this.stLicenseCode);
            stText += AddToString("SQL",    this.stSQL);
            stText += AddToString("EX1",    this.stEX1);
            stText += AddToString("GUID",   this.stGuid);
            stText += AddToString("LTYPE",  ((int)this.lictype).ToString());
            stText += AddToString("LSTAT", ((int)this.licstat).ToString());
            stText += AddToString("LDAYS", this.nNumRemainingDays.ToString());
            this.stClearString = stText;
            stText = Reverse(stText);  //prevents electronic snooping
            Salami s = new SalamiWhs(); //protects from accidental string updates
            stText = s.Seal(stText);
            return stText;
        }
        private string AddToString(string stTag, string stValue)
        {
            string stText = "";
            // A null or empty value produces no item at all, so on decode that field keeps its
            // default; an empty stEmail comes back as the default address. ("FP", "AB12") gives
            // "FP:AB12;".
            if (stValue != null && stValue.Length > 0)
            {
                stText = string.Format("{0}:{1};", stTag, stValue);
            }
            return stText;
        }

        private string Reverse(string stValue)
        {
            // Reversing twice restores the text, which is how ToString and FromString pair up.
            char[] chars = stValue.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
        /// <summary>
        /// A different idea where CRC is used to form
        /// a checksum but this code isnt used yet.
        /// </summary>
        private string Checksum(string stText)
        {
            CRCTool crc = new CRCTool(CRCTool.CRCCode.CRC_CCITT);
            var u = crc.GetCRC(stText);
            return u.ToString();
        }

    }
}
