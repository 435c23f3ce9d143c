/*
 * Builds a license string from issue, install and expiry dates and a product key, and reads one
 * back. Pack writes space-separated items prefixed i:, s:, e: and p:, reverses the text and seals
 * it with a Salami variant chosen by type. Unpack picks the same variant, unseals, reverses back
 * and parses each prefixed item into its field. The two methods must use the same type and culture
 * to round-trip.
 */
using System;
using System.Security.Cryptography;
using PritaVan.Common;


namespace PritaVan
{
    public class LKL
    {
        DateTime dtInstallDate = new DateTime(2007, 12, 25);
        DateTime dtIssueDate = new DateTime(1961, 3, 24);
        DateTime dtExpDate = new DateTime(1992, 1, 08);
        string stProductKey = "";
        /// <summary>
        /// Holds -2 until Pack or Unpack assigns it.
        /// </summary>
        int nDays = -2;
        public LKL()
        {
            // Divides the span between the two date fields by 365 to get years and throws when
            // that exceeds 30.
            TimeSpan OldEval = dtExpDate - dtIssueDate;
            if (OldEval.TotalDays / 365.0 > 30)
            {
                throw new Exception("This may be an illegal copy.  For a genuine copy go to www.PritaVan.com");
            }
        }
        /// <summary>
        /// License status; always 0.
        /// </summary>
        public int OK()
        {
            return 0;
        }
        /// <summary>
        /// Packs the values to form a license string, which is encoded. 
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="dtIssueDate"></param>
        /// <param name="dtInstallDate"></param>
        /// <param name="dtExpDate"></param>
        /// <param name="stProductKey"></param>
        public void Pack(int nType, DateTime dtIssueDate, DateTime dtInstallDate, DateTime dtExpDate, string stProductKey)
        {
            // nDays becomes the whole days elapsed since a fixed reference date.
            TimeSpan SBSEval = DateTime.Now - new DateTime(2008, 3, 1);
            nDays = SBSEval.Days;
            string stLicense = "";
            // ToShortDateString follows the current culture, and Unpack parses with
            // DateTime.Parse, so both sides need the same culture. The product key must not
            // contain spaces because Unpack splits on ' '.
            stLicense += "i:" + dtIssueDate.ToShortDateString() + " ";
            stLicense += "s:" + dtInstallDate.ToShortDateString() + " ";
            stLicense += "e:" + dtExpDate.ToShortDateString() + " ";
            stLicense += "p:" + stProductKey + " ";
            stLicense = Reverse(stLicense);
            if (stLicense.Length > 0)
            {
                Salami s = null;
                // Type 1 selects SalamiWhs, 2 selects SalamiSbs, and 3 or any other value selects
                // SalamiWks; Unpack uses the same mapping.
                switch (nType)
                {
                    case 1:
                        s = new SalamiWhs();
                        break;
                    case 2:
                        s = new SalamiSbs();
                        break;
                    case 3:
                        s = new SalamiWks();
                        break;
                    default:
                        s = new SalamiWks();
                        break;
                }

                stLicense = s.Seal(stLicense);
            }
        }
        public void Unpack(string stLicense, int nType)
        {
            TimeSpan TRDESBSEval = DateTime.Now - new DateTime(2008, 3, 1);
            nDays = TRDESBSEval.Days;
            if (stLicense.Length > 0)
            {
                this.stProductKey = "";
                // Provisional value, replaced when an e: item is found.
                nDays = 1;
                Salami s = null;
                switch (nType)
                {
                    case 1:
                        s = new SalamiWhs();
                        break;
                    case 2:
                        s = new SalamiSbs();
                        break;
                    case 3:
                        s = new SalamiWks();
                        break;
                    default:
                        s = new SalamiWks();
                        break;
                }
                // Unsealing comes first, then the reversal that Pack applied is undone.
                stLicense = Reverse(s.Unseal(stLicense));

                string[] items = stLicense.Split(' ');
                foreach (string stItem in items)
                {
                    // IndexOf == 0 means the item starts with the prefix. Items that are absent
                    // leave their fields unchanged, and unparsable dates throw.
                    if (stItem.IndexOf("i:") == 0)
                    {
                        this.dtIssueDate = DateTime.Parse(stItem.Replace("i:", ""));
                    }
                    if (stItem.IndexOf("s:") == 0)
                    {
                        this.dtInstallDate = DateTime.Parse(stItem.Replace("s:", ""));
                    }
                    if (stItem.IndexOf("e:") == 0)
                    {
                        this.dtExpDate = DateTime.Parse(stItem.Replace("e:", ""));
                        TRDESBSEval = DateTime.Now - dtExpDate;
                        // Days since expiry: negative while the expiry date is still ahead,
                        // truncated toward zero, so 9.5 days ahead gives -9.
                        nDays = TRDESBSEval.Days;
                    }
                    if (stItem.IndexOf("p:") == 0)
                    {
                        this.stProductKey = stItem.Replace("p:", "");
                    }
                }
            }
        }
        /// <summary>
        /// Public static equivalent of Customer's private reversal; applying it twice restores the
        /// text.
        /// </summary>
        public static string Reverse(string strValue)
        {
            char[] charArray = strValue.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
    }
}
