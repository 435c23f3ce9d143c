/*
 * Checks that Fingerprint's main-disk serial is built from a real mount of this machine. The
 * serial is a mount point from /proc/mounts, upper-cased, followed by that mount's file system ID
 * as stat reports it. The test rebuilds that string for every mount and passes if any one matches.
 */
using System;
using System.Diagnostics;
using System.IO;
using PritaVan.Common;
using Xunit;

namespace PritaVan.Tests
{
    public class MachineFiguresTests
    {
        [Fact]
        public void MainDiskSerialIsADriveOfThisMachineWithItsFileSystemId()
        {
            string stSerial = new Fingerprint().GetMainDiskSerialNumber();
            // The serial must not be this fixed string.
            Assert.NotEqual("CD0A09081", stSerial);

            // A mount point (upper case) followed by the ID that "stat -f" reads for it
            bool fFound = false;
            foreach (string stLine in File.ReadAllLines("/proc/mounts"))
            {
                // Each /proc/mounts line is space-separated, and its second field is the mount
                // point.
                string stMount = stLine.Split(' ')[1];
                if (stSerial == stMount.ToUpper() + StatFileSystemId(stMount))
                {
                    fFound = true;
                }
            }
            Assert.True(fFound, stSerial);
        }

        private static string StatFileSystemId(string stPath)
        {
            ProcessStartInfo psi = new ProcessStartInfo("stat", "-f -c %i \"" + stPath + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                string stOut = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // stat -f with %i prints the file system ID in hex. The ID is upper-cased and
                // zero-padded to 16 characters, so "abc" becomes "0000000000000ABC".
                return stOut.Trim().ToUpper().PadLeft(16, '0');
            }
        }
    }
}
