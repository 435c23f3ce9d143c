/*
 * Collects the Home Server's shared folders. The constructor asks WHSInfoClass once and copies
 * each share's name, path and description into a WHSShare, and ToString joins the shares one per
 * line.
 */
using System.Collections.Generic;
using Microsoft.HomeServer.SDK.Interop.v1;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    /// <summary>
    /// The Home Server's shared folders, read when constructed.
    /// </summary>
    public class WHSShares
    {
        public List<WHSShare> Shares = new List<WHSShare>();

        public WHSShares()
        {
            WHSInfoClass info = new WHSInfoClass();
            foreach (IShareInfo entry in info.GetShareInfo())
            {
                Shares.Add(new WHSShare(entry.Name, entry.Path, entry.Description));
            }
        }

        public override string ToString()
        {
            // Each share is followed by a newline, so an empty list gives an empty string.
            string stList = "";
            foreach (WHSShare share in Shares)
            {
                stList += share.ToString() + "\n";
            }
            return stList;
        }
    }
}
