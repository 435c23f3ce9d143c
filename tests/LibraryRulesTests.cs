/*
 * Checks the shared library's rules without the service. It covers sealing a trial Customer and
 * reading it back, trial expiry, the CRC, size units, date literals and the folder helpers. It
 * also runs the example program under mono in a fresh folder with its own registry file and checks
 * what it prints and leaves behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using PritaVan;
using PritaVan.Common;
using PritaVan.Registry;
using Xunit;

namespace PritaVan.Tests
{
    public class LibraryRulesTests
    {
        [Fact]
        public void TrialCustomerReadsBackFromItsSealedString()
        {
            Customer cust = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, "FP-1234");
            cust.lictype = Customer.LicType.TEMP_LIC_30;
            cust.stGuid = "G-42";
            // Installed three days ago on a 30-day trial, so 30 − 3 = 27 days should remain after
            // unsealing.
            cust.Dokie(DateTime.Now.AddDays(-3));

            string stSealed = cust.ToString();
            // The fingerprint must not appear in clear text in the sealed string.
            Assert.DoesNotContain("FP-1234", stSealed);

            Customer back = new Customer(stSealed);
            Assert.False(back.fInvalidCode);
            Assert.Equal("FP-1234", back.stFingerprint);
            Assert.Equal(Handle.SWFam.WHS, back.swfam);
            Assert.Equal(Customer.LicType.TEMP_LIC_30, back.lictype);
            Assert.Equal("G-42", back.stGuid);
            // The install time survives sealing and unsealing down to the tick.
            Assert.Equal(cust.GetInstTicks(), back.GetInstTicks());
            Assert.False(back.IsExpired());
            Assert.Equal(27, back.nNumRemainingDays);
        }

        [Fact]
        public void ExampleSetsUpEditionTrialDatabaseAndAutoSave()
        {
            string stDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stDir);
            // The example runs in a new temp folder, with MONO_REGISTRY_PATH pointing Mono's
            // registry emulation into that folder so its keys stay out of the test process's
            // registry.
            ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(ServiceFixture.stTop, "example/bin/Debug/net48/Example.exe"));
            psi.WorkingDirectory = stDir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(stDir, "registry");
            // ReadToEnd returns only when the program closes its output, so the assertions see the
            // whole run.
            string stOut = Process.Start(psi).StandardOutput.ReadToEnd();

            Assert.Contains("15 days left, expired False, both copies agree True", stOut);
            Assert.Contains("Categories:       16", stOut);
            Assert.Contains(@"Auto-saved:       D:\shares\Docs\Vault\AutoSave\ArcHoundStore.mdbb", stOut);
            // The retired copy's name carries a 14-digit stamp before the .mdbbr extension.
            Assert.Matches(@"Retired: +D:\\shares\\Docs\\Vault\\AutoSave\\ArcHoundStore_\d{14}\.mdbbr", stOut);
            Assert.True(File.Exists(Path.Combine(stDir, "ArcHoundStore-Template.mdb")));
            Directory.Delete(stDir, true);

            // the web service's registry key keeps the database path written to it
            WHSWebServiceRegistry webSvcReg = new WHSWebServiceRegistry();
            // This key is written by the test process itself, not inside the deleted folder.
            Assert.True(webSvcReg.WriteDatabasePath(@"E:\Data"));
            Assert.Equal(@"E:\Data", webSvcReg.GetDatabasePath());
        }

        [Fact]
        public void TrialInstalledLongAgoIsExpired()
        {
            Customer cust = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, "FP");
            cust.lictype = Customer.LicType.TEMP_LIC_30;
            // Forty-five days on a 30-day trial is past the end, and the remaining days stop at 0
            // rather than going negative.
            cust.Dokie(DateTime.Now.AddDays(-45));
            Assert.True(cust.IsExpired());
            Assert.Equal(0, cust.nNumRemainingDays);
            // A string that does not unseal sets fInvalidCode instead of throwing.
            Assert.True(new Customer("not sealed at all").fInvalidCode);
        }

        [Fact]
        public void CrcCcittOfTheCheckString()
        {
            // CRC-CCITT (0x1021, start 0xFFFF) of "123456789" is 0x29B1
            Assert.Equal((ushort)0x29B1, new CRCTool(CRCTool.CRCCode.CRC_CCITT).GetCRC("123456789"));
        }

        [Fact]
        public void SizesGetTheirUnits()
        {
            // 500 × 1024 = 512000 bytes shows as "500 KB"; each larger unit is another factor of
            // 1024.
            Assert.Equal("500 KB", CalcHelper.GetSizeWithUnits(500 * 1024));
            Assert.Equal("3 MB", CalcHelper.GetSizeWithUnits(3L * 1024 * 1024));
            Assert.Equal("5 GB", CalcHelper.GetSizeWithUnits(5L * 1024 * 1024 * 1024));
        }

        [Fact]
        public void DatesAreEncodedAsJetLiterals()
        {
            DBAutoSave autoSave = new DBAutoSave(Handle.SWFam.WHS, "", "x.mdb", 10);
            // The date is written between # signs as year-month-day with 24-hour time, the literal
            // form the archive tests insert through ExecSQL.
            Assert.Equal("#2009-04-01 13:05:09#", autoSave.EncodeDateForDB(new DateTime(2009, 4, 1, 13, 5, 9)));
        }

        [Fact]
        public void BadFolderNameIsReported()
        {
            // A name containing NUL is answered with an error string rather than an exception.
            Assert.StartsWith("XXXX: Bad Folder Name Passed", FolderHelper.GuaranteeFolder("bad\0name"));
            string stFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.Equal(stFolder, FolderHelper.GuaranteeFolder(stFolder));
            Assert.True(Directory.Exists(stFolder));
            // EliminateFolder returns an empty string when it removes the folder created above.
            Assert.Equal("", FolderHelper.EliminateFolder(stFolder));
        }
    }
}
