/*
 * Runs the live service end to end through DAWebServiceClient. Each test greets it with Hello or
 * Handshake, passes the returned handle to the calls under test, and checks the answers, the files
 * the service writes and the last error. All tests in the "Service" collection share one
 * ServiceFixture and therefore one database, so rows, categories and users persist across tests.
 * For that reason, assertions compare against counts read before a change or look for specific
 * names. Several tests set the immutable attribute with chattr to force a write failure, and they
 * always clear it in a finally block.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PritaVan.Common;
using PritaVan.Registry;
using Xunit;

namespace PritaVan.Tests
{
    /// <summary>
    /// xUnit never runs tests of the same collection in parallel, which keeps these tests and
    /// SettingsTabTests from interleaving calls on the shared service.
    /// </summary>
    [Collection("Service")]
    public class DAWebServiceTests
    {
        ServiceFixture service;
        DAWebServiceClient ws;
        // the vault as the service names it (from the registry keys ServiceFixture.Install writes)
        string stVault = @"\\" + Environment.MachineName + @"\Docs\Vault";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh client while the
        /// fixture, and the service behind it, stay shared.
        /// </summary>
        public DAWebServiceTests(ServiceFixture fixture)
        {
            service = fixture;
            ws = new DAWebServiceClient(fixture.stUrl);
        }

        // a file the service wrote under a Windows name: a file of that name in the run folder
        string InRunDir(string stName)
        {
            // On Linux a backslash is an ordinary character, so a whole Windows path becomes one
            // file name under the run folder. For example, \\HOST\Docs\Vault\da-cli.dax maps to
            // <run folder>/\\HOST\Docs\Vault\da-cli.dax.
            return Path.Combine(service.stRunDir, stName);
        }

        [Fact]
        public void ServiceVersionIsTheApiVersion()
        {
            Assert.Equal("v3.1.105", ws.ServiceVersion());
        }

        [Fact]
        public void HandshakeHiHeyBye()
        {
            // The handle is the service's answer to HI; parsing it back as a Client and calling
            // Hey confirms that it is a HEY reply.
            string stHandle = ws.Hello();
            Client cli = new Client(stHandle);
            Assert.True(cli.Hey());
            Assert.Equal(Client.AddResult.OK, cli.addResult);
            // The service records the address the call came from, which is loopback because the
            // test and the service share the machine.
            Assert.Equal("127.0.0.1", cli.stIP);
            Assert.True(cli.fEval);
            Assert.False(cli.fExpired);
            // Handshaking with the handle itself is accepted and again answered with HEY.
            Assert.True(new Client(ws.Handshake(stHandle)).Hey());

            // BYE forces the auto-save of a pending change (unless that change already completed a count)
            ws.RefreshPaths();
            // RefreshPaths runs first so that the vault path the service saves into comes from the
            // registry keys the fixture wrote.
            string stSaved = InRunDir(stVault + @"\AutoSave\ArcHoundStore.mdbb");
            File.Delete(stSaved);
            Assert.True(ws.ExecSQL(stHandle, "INSERT INTO UserAccounts (UserName) VALUES ('bye')"));
            // If this first insert already triggered a save, the file is deleted and a second
            // insert leaves a change pending. That way the file can only reappear through the BYE
            // below.
            if (File.Exists(stSaved))
            {
                File.Delete(stSaved);
                Assert.True(ws.ExecSQL(stHandle, "INSERT INTO UserAccounts (UserName) VALUES ('bye again')"));
            }
            // The same Client object is resent with only its handshake type switched to BYE.
            cli.hstype = Handle.HSType.BYE;
            Assert.True(new Client(ws.Handshake(cli.ToString())).Bye());
            Assert.True(File.Exists(stSaved));
            Assert.True(File.Exists(InRunDir(stVault + @"\da-cli.dax")));

            // a copy that fails (the saved file immutable) saves nothing, so the next BYE saves the change
            Process.Start("chattr", "+i \"" + stSaved + "\"").WaitForExit();
            try
            {
                Assert.True(ws.ExecSQL(stHandle, "INSERT INTO UserAccounts (UserName) VALUES ('bye locked')"));
                // This BYE's save cannot write the file, so the insert above stays pending.
                ws.Handshake(cli.ToString());
            }
            finally
            {
                // The attribute is cleared in finally because File.Delete below, and every later
                // save to this path, would fail while it is set.
                Process.Start("chattr", "-i \"" + stSaved + "\"").WaitForExit();
            }
            File.Delete(stSaved);
            // The second BYE finds the change still pending and writes the file, which proves the
            // failed copy saved nothing.
            ws.Handshake(cli.ToString());
            Assert.True(File.Exists(stSaved));
        }

        [Fact]
        public void ClientsOfAnotherFamilyOrBeyondTheLimitAreNotAdded()
        {
            // A greeting from the SBS family is answered but not added, and the reason comes back
            // in addResult.
            Client sbs = new Client(Handle.SWFam.SBS, Handle.HSType.HI, new Fingerprint().ToString(), "sbs");
            Assert.Equal(Client.AddResult.WRONG_PRODUCT_FAMILY, new Client(ws.Handshake(sbs.ToString())).addResult);

            // the trial's limit (NUMLIC) is three client computers
            Client[] clients = new Client[4];
            for (int i = 0; i < clients.Length; i++)
            {
                // Each greeting ends in a distinct "limit-" value so the service counts four
                // different clients. clients[3], the fourth, is the one checked against the limit.
                clients[i] = new Client(ws.Handshake(new Client(Handle.SWFam.WHS, Handle.HSType.HI, new Fingerprint().ToString(), "limit-" + i).ToString()));
            }
            Assert.Equal(Client.AddResult.TOO_MANY_CLIENTS, clients[3].addResult);
            // Every greeting, including the refused one, is sent back as BYE, so these clients are
            // signed off before other tests handshake with the shared service.
            foreach (Client cli in clients)
            {
                cli.hstype = Handle.HSType.BYE;
                ws.Handshake(cli.ToString());
            }
        }

        [Fact]
        public void EchoSqlCommandsAndLicenceCodes()
        {
            ws.Hello();
            // Text that is not a command comes back quoted with a leading space, while commands
            // such as CD and NUMLIC return a value instead.
            Assert.Equal(" 'HELO'", ws.EchoSQL("HELO"));
            Assert.Equal(service.stRunDir, ws.EchoSQL("CD"));
            Assert.Equal("III", ws.EchoSQL("NUMLIC"));
            Assert.Equal(" 'NOAUTOSAVE'", ws.EchoSQL("NOAUTOSAVE"));
            Assert.Equal(" 'AUTOSAVE'", ws.EchoSQL("AUTOSAVE"));

            // a code that does not unseal is only echoed; one for another computer is refused
            Assert.Equal(" 'no licence'", ws.EchoSQL("no licence"));
            // The code is sealed for the fingerprint OTHER-PC with a fifteen-day trial installed
            // now. Because it unseals but names another computer, the reply starts with the
            // mismatch marker.
            Customer other = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, "OTHER-PC");
            other.lictype = Customer.LicType.TEMP_LIC_15;
            other.Dokie(DateTime.Now);
            Assert.StartsWith(" AL-FPxSF-MISMATCH '", ws.EchoSQL(other.ToString()));
        }

        [Fact]
        public void CallsWithoutAHandleFromTheServiceAreRefused()
        {
            // the greeting (HI) itself is no handle: only the service's answer is
            string stGreeting = new Client(Handle.SWFam.WHS, Handle.HSType.HI, new Fingerprint().ToString(), "1").ToString();
            // Passing the greeting where a handle belongs gets an empty answer, and the refusal is
            // kept as the last error.
            Assert.Equal("", ws.GetArchiveVaultDirectory(stGreeting));
            Assert.StartsWith("Software is not authorized.", ws.GetLastError());
            ws.ClearLastError();
            // After ClearLastError the error text still starts with this prefix, so the test
            // checks the start rather than equality.
            Assert.StartsWith(" \nDBMError: ", ws.GetLastError());
            // GetLastModTime is one of the calls that need no handle.
            Assert.NotEqual("", ws.GetLastModTime());
        }

        [Fact]
        public void ArchiveFoldersFromTheEditionsRegistryKeys()
        {
            string stHandle = ws.Hello();
            // RefreshPaths reloads the folders before they are read, so the answers reflect the
            // registry keys and not earlier state.
            ws.RefreshPaths();
            Assert.Equal(stVault, ws.GetArchiveVaultDirectory(stHandle));
            Assert.Equal(stVault + @"\History", ws.GetArchiveVaultHistoryDirectory(stHandle));
            Assert.Equal(@"\\" + Environment.MachineName + @"\ArcHound Temp", ws.GetArchiveCacheDirectory(stHandle));
            Assert.Equal(WHSWebServiceRegistry.stOleDbDatabasePathAndFile, ws.GetArchiveDatabaseDirectory(stHandle));
        }

        [Fact]
        public void DocumentGoesThroughTheCacheIntoTheVaultAndBack()
        {
            string stHandle = ws.Hello();
            byte[] doc = Encoding.UTF8.GetBytes("%PDF-1.4 water bill");
            // The ref values start at zero and are overwritten by the service; only the before and
            // after difference is compared.
            long nArchives = 0, nAverage = 0, nUsed = 0, nDBSize = 0;
            Assert.True(ws.GetDiskUsageStats(stHandle, ref nArchives, ref nAverage, ref nUsed, ref nDBSize));
            long nArchivesBefore = nArchives, nUsedBefore = nUsed;
            // PutF with type 100 puts the bytes in the cache, so the archive does not exist until
            // the move below.
            Assert.True(ws.PutF(stHandle, 100, "bill-1.pdf", doc));
            Assert.False(ws.DoesArchiveExist(stHandle, "bill-1.pdf"));
            // The move takes the client's full path and uses only its file name:
            // C:\Scans\bill-1.pdf becomes bill-1.pdf in the vault.
            Assert.True(ws.MoveTempFileToVault(stHandle, @"C:\Scans\bill-1.pdf"));
            Assert.True(ws.ConfirmFileIsInVault(stHandle, "bill-1.pdf"));
            Assert.True(ws.DoesArchiveExist(stHandle, "bill-1.pdf"));
            Assert.Equal(doc, ws.GetF(stHandle, 100, "bill-1.pdf"));
            Assert.True(File.Exists(InRunDir(stVault + @"\da-fila.dax")));

            // the stored document counts in the disk figures, beside the database's size
            Assert.True(ws.GetDiskUsageStats(stHandle, ref nArchives, ref nAverage, ref nUsed, ref nDBSize));
            Assert.Equal(nArchivesBefore + 1, nArchives);
            // The document is the 19 UTF-8 bytes of "%PDF-1.4 water bill", so the space used grows
            // by exactly 19.
            Assert.Equal(nUsedBefore + doc.Length, nUsed);
            Assert.True(nDBSize > 0);

            // names stay inside the cache and the vault: a client's path with / gives its file name, a ..\ name is refused
            Assert.True(ws.PutF(stHandle, 100, "bill-2.pdf", doc));
            // A forward-slash path gives its file name too: C:/Scans/bill-2.pdf becomes
            // bill-2.pdf, which RemoveArchive then finds with item ID 0.
            Assert.True(ws.MoveTempFileToVault(stHandle, "C:/Scans/bill-2.pdf"));
            Assert.True(ws.RemoveArchive(stHandle, 0, "bill-2.pdf"));
            Assert.False(ws.PutF(stHandle, 100, @"..\bill-3.pdf", doc));
            // The file sits beside the vault, one folder up, where a "..\" name from inside the
            // vault would point.
            string stBeside = InRunDir(@"\\" + Environment.MachineName + @"\Docs\beside.pdf");
            File.WriteAllBytes(stBeside, doc);
            // GetF with "..\" must not return the bytes of the file beside the vault.
            Assert.NotEqual(doc, ws.GetF(stHandle, 100, @"..\beside.pdf"));
            Assert.False(ws.RemoveArchive(stHandle, 0, @"..\beside.pdf"));
            Assert.True(File.Exists(stBeside));
        }

        [Fact]
        public void ArchiveRecordsAreCountedInAllAndByCategory()
        {
            string stHandle = ws.Hello();
            // The count is read first because earlier tests may already have added archive rows to
            // the shared database.
            int nBefore = ws.GetNumArchives(stHandle);
            Assert.True(ws.ExecSQL(stHandle, "INSERT INTO Archives (DocumentTitle, DateArchived, CategoryID, FileName) VALUES ('Tax 2008', #2009-04-01 13:05:09#, 4, 'tax-2008.pdf')"));
            Assert.Equal(nBefore + 1, ws.GetNumArchives(stHandle));
            // GetNumArchivesByCategory answers "name:count;" pairs, and category 4 is expected to
            // appear as Tax Records.
            Assert.Contains("Tax Records:1;", ws.GetNumArchivesByCategory(stHandle));

            DataSet archives = ws.GetArchiveList(stHandle);
            // HasChanges being false shows the rows came back as unmodified rows, not as pending
            // inserts.
            Assert.False(archives.HasChanges());
            DataRow row = archives.Tables[0].Select("FileName = 'tax-2008.pdf'")[0];
            // The #...# Jet literal inserted above reads back as the same DateTime, down to the
            // second.
            Assert.Equal(new DateTime(2009, 4, 1, 13, 5, 9), (DateTime)row["DateArchived"]);
            // Dropping the primary key is refused, and ExecSQL reports that as false rather than
            // throwing.
            Assert.False(ws.ExecSQL(stHandle, "ALTER TABLE Archives DROP CONSTRAINT ArchiveID_pk"));
        }

        [Fact]
        public void CategoryInUseIsNotRemoved()
        {
            string stHandle = ws.Hello();
            // AddCategory answers with "id:name;" pairs; the regex picks out the new category's
            // numeric ID.
            Match match = Regex.Match(ws.AddCategory(stHandle, "Recipes"), @"(\d+):Recipes;");
            Assert.True(match.Success);
            int nID = int.Parse(match.Groups[1].Value);

            Assert.True(ws.ExecSQL(stHandle, "INSERT INTO Archives (DocumentTitle, DateArchived, CategoryID) VALUES ('Pancakes', #2009-05-01 08:00:00#, " + nID + ")"));
            // Removal is refused while an archive row still points at the category, and it
            // succeeds once that row is deleted.
            Assert.False(ws.RemoveCategory(stHandle, nID));
            Assert.True(ws.ExecSQL(stHandle, "DELETE FROM Archives WHERE CategoryID=" + nID));
            Assert.True(ws.RemoveCategory(stHandle, nID));
            Assert.DoesNotContain(":Recipes;", ws.GetDelimitedList(stHandle, "Categories", "CategoryName"));

            // Subcategories answer in the same "id:name;" form.
            match = Regex.Match(ws.AddSubcategory(stHandle, "Pastry"), @"(\d+):Pastry;");
            Assert.True(ws.RemoveSubcategory(stHandle, int.Parse(match.Groups[1].Value)));
        }

        [Fact]
        public void NewUserIsFoundAndNotAddedTwice()
        {
            string stHandle = ws.Hello();
            DataSet added = ws.AddNewUser(stHandle, "alice");
            // The new user's ID is read from the first row that AddNewUser returns.
            int nID = (int)added.Tables[0].Rows[0]["UserAccountID"];
            Assert.True(nID > 0);
            Assert.Equal(nID, ws.GetUserID(stHandle, "alice"));
            // Adding an existing name returns null instead of a second row.
            Assert.Null(ws.AddNewUser(stHandle, "alice"));
            // An unknown user's ID comes back as 0.
            Assert.Equal(0, ws.GetUserID(stHandle, "bob"));
        }

        [Fact]
        public void DatabaseIsWritableAndHasItsAutoSaveFolder()
        {
            string stHandle = ws.Hello();
            Assert.False(ws.IsDatabaseReadOnly(stHandle));
            Assert.True(Directory.Exists(InRunDir(stVault + @"\AutoSave")));

            // an immutable database file (read-only even for root) is reported read-only on every call
            string stDB = InRunDir(WHSWebServiceRegistry.stOleDbDatabasePathAndFile);
            Process.Start("chattr", "+i \"" + stDB + "\"").WaitForExit();
            try
            {
                Assert.True(ws.IsDatabaseReadOnly(stHandle));
                Assert.True(ws.IsDatabaseReadOnly(stHandle));
            }
            finally
            {
                Process.Start("chattr", "-i \"" + stDB + "\"").WaitForExit();
            }
        }

        [Fact]
        public void DiskAvailabilityIsThisMachinesFreeSpaceAndVolumes()
        {
            long nFree = 0;
            string stVolumes = "";
            // Hello is called inline, so its handle serves only this one call.
            Assert.True(ws.GetDiskAvailabilityStats(ws.Hello(), ref nFree, ref stVolumes));
            Assert.True(nFree > 0);
            // The volume list names the root mount as "/" followed by " (".
            Assert.Contains("/ (", stVolumes);
        }

        [Fact]
        public void ActiveComputersNameTheClient()
        {
            // Active computers are listed by machine name, and the test's own machine is the one
            // that just said Hello.
            Assert.Contains(Environment.MachineName, ws.GetActiveComputers(ws.Hello()));
        }
    }
}
