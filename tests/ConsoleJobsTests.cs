/*
 * Drives the console add-in against the web service ServiceFixture hosts: the main tab's status
 * and category rows, Backup, Restore, Move, backup names and category counts. Every test in the
 * Service collection shares that service with its database and vault, so tests add documents under
 * new names and Move ends by pointing the registry back at the Docs share. Each step that opens a
 * dialog is wrapped in a DialogAnswers holding the choice and button it should get, and private
 * dialog members are reached by reflection.
 */
extern alias ConsoleAddIn;

using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ConsoleAddIn::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
using ConsoleAddIn::PritaVan;
using ConsoleAddIn::PritaVan.Common;
using ConsoleAddIn::PritaVan.Registry;
using Xunit;

namespace PritaVan.Tests
{
    /// <summary>
    /// The console add-in's main tab and its Backup, Restore and Move, against the service ServiceFixture hosts.
    /// </summary>
    [Collection("Service")]
    public class ConsoleJobsTests
    {
        ServiceFixture service;
        DAWebServiceClient ws;
        WHSSettings settings;
        /// <summary>
        /// Handed to every Backup, Restore and Move call for progress and status; they are never
        /// shown.
        /// </summary>
        ProgressBar pbar = new ProgressBar();
        Label lblStatus = new Label();

        /// <summary>
        /// xUnit builds a new instance for each test, so ws and settings are fresh each time while
        /// the fixture's service and data stay.
        /// </summary>
        public ConsoleJobsTests(ServiceFixture fixture)
        {
            service = fixture;
            ws = new DAWebServiceClient(fixture.stUrl);
            settings = ConsoleServiceTests.Connect(fixture);
            new Panel().Controls.Add(pbar);
        }

        [Fact]
        public void MainTabShowsOfflineThenTheServiceFiguresAfterRefresh()
        {
            string stHandle = ws.Hello();
            // AddCategory's reply holds "id:Warranties;", and the regex takes the id; for a reply
            // of "7:Warranties;" nID is 7.
            int nID = int.Parse(Regex.Match(ws.AddCategory(stHandle, "Warranties"), @"(\d+):Warranties;").Groups[1].Value);
            // The # delimiters are Access SQL date literals, which the store's .mdb database
            // takes.
            Assert.True(ws.ExecSQL(stHandle, "INSERT INTO Archives (DocumentTitle, DateArchived, CategoryID) VALUES ('Fridge', #2009-06-01 10:00:00#, " + nID + ")"));
            Assert.True(ws.ExecSQL(stHandle, "INSERT INTO Archives (DocumentTitle, DateArchived, CategoryID) VALUES ('Oven', #2009-06-02 10:00:00#, " + nID + ")"));
            // a document the service stores counts among the archives
            Assert.True(ws.PutF(stHandle, 100, "fridge.pdf", Encoding.UTF8.GetBytes("%PDF-1.4 fridge")));
            Assert.True(ws.MoveTempFileToVault(stHandle, "fridge.pdf"));

            // the console started while nothing answers at the add-in's address: the tab loads Offline, and Refresh keeps it so
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            WHSRegistry registry = new WHSRegistry(true);
            registry.WebServiceNameAndPort = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            HomeServerTabExtender extender = new HomeServerTabExtender(760, 540, null);
            using (Form form = new Form())
            using (new DialogAnswers(null, "OK"))
            {
                ArcHoundTab tab = (ArcHoundTab)extender.TabControl;
                form.Controls.Add(tab);
                form.Show();
                // Before any successful connection the tab shows Offline, and the version and
                // database status read Unknown.
                Assert.Equal("Offline", tab.Controls["lblServerStatus"].Text);
                Assert.Equal("Unknown", tab.Controls["lblServerVersion"].Text);
                Assert.Equal("Unknown", tab.Controls["lblDBStatus"].Text);
                tab.RefreshStats();
                Assert.Equal("Offline", tab.Controls["lblServerStatus"].Text);

                // then pointed at the service, as the settings tab's "use host:port" does
                registry.WebServiceNameAndPort = new Uri(service.stUrl).Authority;
                // The settings instance gets the new host:port as well as the registry, so the
                // RefreshStats below talks to the running service.
                WHSSettings.GetInstance("causecrash").SetServerNameAndPort(registry.WebServiceNameAndPort);
                tab.RefreshStats();
                Assert.Equal("Connected", tab.Controls["lblServerStatus"].Text);
                Assert.Equal(ws.ServiceVersion(), tab.Controls["lblServerVersion"].Text);
                Assert.NotEqual("0", tab.Controls["lblArchives"].Text);
                Assert.NotEqual("0 KB", tab.Controls["lblDBSize"].Text);

                Control.ControlCollection rows = tab.Controls["categoryStatsPanel1"].Controls;
                // The Unassigned row is always first, ahead of the real categories.
                Assert.Equal(WHSSettings.stUnassigned, rows[0].Controls["lblStat1"].Text);
                // The Warranties row is found by its label text across all rows; its 2 counts the
                // Fridge and Oven inserts above.
                Control warranties = Array.Find(rows.Find("lblStat1", true), label => label.Text == "Warranties").Parent;
                Assert.Equal("2", warranties.Controls["lblStatNum1"].Text);

                // a second Refresh disposes every row of the first
                Control[] rgOldRows = new Control[rows.Count];
                // The old rows are copied out first, because RefreshStats replaces the panel's
                // controls and they could not be reached afterwards.
                rows.CopyTo(rgOldRows, 0);
                tab.RefreshStats();
                Assert.All(rgOldRows, row => Assert.True(row.IsDisposed));
            }
        }

        [Fact]
        public void BackupCopiesTheVaultAndDataFilesAndReportsAMissedFile()
        {
            string stHandle = ws.Hello();
            Assert.True(ws.PutF(stHandle, 100, "lease.pdf", Encoding.UTF8.GetBytes("%PDF-1.4 lease")));
            Assert.True(ws.MoveTempFileToVault(stHandle, "lease.pdf"));
            string stVault = settings.GetVaultFolder();
            string stData = settings.GetDatabaseFolder();

            Backup backup = new Backup();
            backup.SourceDirectory = stVault;
            backup.SourceDataDirectory = stData;
            // Named through CreateMangledBackupName, whose format the test near the end of this
            // class pins down.
            backup.DestinationDirectory = @"E:\Backups\DA Backups\" + settings.CreateMangledBackupName("Lease");
            Assert.True(backup.BackupNow(Backup.Type.Full, pbar, lblStatus));
            Assert.True(File.Exists(Path.Combine(backup.DestinationDirectory, "lease.pdf")));
            // The database goes into a Data subfolder of the destination, beside the vault's
            // documents.
            Assert.True(File.Exists(backup.DestinationDirectory + @"\Data\ArcHoundStore.mdb"));

            // a file in the way of the backup's data folder
            Backup blocked = new Backup();
            blocked.SourceDirectory = stVault;
            blocked.SourceDataDirectory = stData;
            blocked.DestinationDirectory = @"E:\Backups\DA Backups\Blocked";
            Directory.CreateDirectory(blocked.DestinationDirectory);
            // A plain file named Data blocks the Data folder, so only the database copy fails:
            // BackupNow returns false and FilesMissed lists the .mdb but not lease.pdf.
            File.WriteAllText(blocked.DestinationDirectory + @"\Data", "");
            Assert.False(blocked.BackupNow(Backup.Type.Full, pbar, lblStatus));
            Assert.Contains(blocked.FilesMissed, missed => missed.stSrc == Path.Combine(stData, "ArcHoundStore.mdb"));
            Assert.DoesNotContain(blocked.FilesMissed, missed => missed.stSrc == Path.Combine(stVault, "lease.pdf"));
            // the dialog's retry, once the way is clear, succeeds
            File.Delete(blocked.DestinationDirectory + @"\Data");
            // The same Backup object is run again once the file is gone, and this time it
            // succeeds.
            Assert.True(blocked.BackupNow(Backup.Type.Full, pbar, lblStatus));

            // no data folder set: the documents are still backed up
            Backup docsOnly = new Backup();
            docsOnly.SourceDirectory = stVault;
            docsOnly.DestinationDirectory = @"E:\Backups\DA Backups\DocsOnly";
            Assert.True(docsOnly.BackupNow(Backup.Type.Full, pbar, lblStatus));
            Assert.True(File.Exists(Path.Combine(docsOnly.DestinationDirectory, "lease.pdf")));
        }

        [Fact]
        public void RestoreBringsABackupBack()
        {
            string stVault = settings.GetVaultFolder();
            // Written straight into the vault folder, bypassing the service, so the file exists
            // only on disk.
            File.WriteAllText(Path.Combine(stVault, "deed.pdf"), "%PDF-1.4 deed");
            Backup backup = new Backup();
            backup.SourceDirectory = stVault;
            backup.SourceDataDirectory = settings.GetDatabaseFolder();
            backup.DestinationDirectory = @"E:\Backups\DA Backups\Deed";
            Assert.True(backup.BackupNow(Backup.Type.Full, pbar, lblStatus));
            // Deleted after the backup, so the file can only come back through a restore.
            File.Delete(Path.Combine(stVault, "deed.pdf"));

            // the Restore dialog takes the backup folder chosen, with the database in its Data folder
            using (RestoreArchives dlg = new RestoreArchives(WHSSettings.stProductTitle, settings.GetVaultFolder(), settings.GetDatabaseFolder(), null))
            using (new DialogAnswers("", "Yes"))
            {
                ((TextBox)typeof(RestoreArchives).GetField("tbxRestoreSourceFolder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg)).Text = backup.DestinationDirectory;
                typeof(RestoreArchives).GetMethod("btnRestoreNow_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            Assert.Equal("%PDF-1.4 deed", File.ReadAllText(Path.Combine(stVault, "deed.pdf")));

            // a restore of the documents alone needs no data folder
            File.Delete(Path.Combine(stVault, "deed.pdf"));
            Restore docsOnly = new Restore("", false);
            docsOnly.SourceDirectory = backup.DestinationDirectory;
            docsOnly.DestinationDirectory = stVault;
            // Restore's constructor arguments here are "" and false; with them RestoreNow brings
            // back deed.pdf even though no data folder is set.
            Assert.True(docsOnly.RestoreNow(pbar, lblStatus));
            Assert.True(File.Exists(Path.Combine(stVault, "deed.pdf")));
        }

        [Fact]
        public void MoveTakesTheVaultToAnotherSharedFolder()
        {
            string stOldVault = settings.GetVaultFolder();
            File.WriteAllText(Path.Combine(stOldVault, "will.pdf"), "%PDF-1.4 will");
            // a file beside the vault, in the folder that holds it, goes along
            File.WriteAllText(Path.Combine(settings.registry.GetSharedFolder(), "ReadMe.txt"), "read me");
            // A unique name keeps this share apart from those earlier runs or tests made on the
            // shared fixture.
            string stShareName = "Family" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(service.stRunDir, "shares", stShareName));
            // The share is looked up by name after its folder is made under the fixture's shares
            // folder.
            WHSShare share = new WHSShares().Shares.Find(s => s.stName == stShareName);

            // the Move dialog's choice: OK with no share selected, then a share whose folder is gone, leave Move Now off
            string stGone = Path.Combine(service.stRunDir, "shares", "Gone" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stGone);
            MoveArchives dlgMove = new MoveArchives(settings, stOldVault, true);
            MethodInfo miPick = typeof(MoveArchives).GetMethod("btnMoveDestination_Click", BindingFlags.NonPublic | BindingFlags.Instance);
            using (new DialogAnswers("(none)", "OK"))
                miPick.Invoke(dlgMove, new object[] { null, EventArgs.Empty });
            // Move Now stays disabled after OK with "(none)" picked.
            Assert.False(dlgMove.Controls.Find("btnMoveNow", true)[0].Enabled);
            using (new DialogAnswers(Path.GetFileName(stGone), "OK"))
            using (Timer timer = new Timer())
            {
                timer.Interval = 10;
                // A WinForms Timer ticks on the UI message loop, so the folder is deleted while
                // the picker is up, after it was listed and before OK is taken.
                timer.Tick += delegate { timer.Stop(); Directory.Delete(stGone); };
                timer.Start();
                miPick.Invoke(dlgMove, new object[] { null, EventArgs.Empty });
            }
            Assert.False(dlgMove.Controls.Find("btnMoveNow", true)[0].Enabled);

            // as the Move dialog does it (Move is internal to the add-in)
            Type tMove = typeof(WHSSettings).Assembly.GetType("PritaVan.Common.Move");
            object move = Activator.CreateInstance(tMove);
            tMove.GetProperty("SourceDirectory").SetValue(move, stOldVault);
            // Run before DestinationDirectory is set, because the destination is read back from
            // the registry's vault folder for the new share.
            settings.CreateSubFoldersOnSharedFolder(share.stPath, share.stName);
            tMove.GetProperty("DestinationDirectory").SetValue(move, settings.registry.GetVaultFolder());
            // the share in use, kept as a full network path, is preselected
            Microsoft.Win32.Registry.LocalMachine.OpenSubKey(settings.registry.stKeyRoot, true).SetValue(settings.registry.stAHRegKeySharedFolderExternalUNC, @"\\" + Environment.MachineName + @"\" + stShareName + @"\Digital ArcHound");
            Assert.Equal(stShareName, new SelectSharedFolderDlg(settings, true, "").SelectedShare.stName);
            // MoveNow must return true, and the checks below expect the vault, will.pdf and
            // ReadMe.txt in the new share, with the old vault gone.
            Assert.True((bool)tMove.GetMethod("MoveNow").Invoke(move, new object[] { pbar, lblStatus, true }));

            string stNewVault = share.stPath + @"\Digital ArcHound\Vault";
            // A new WHSSettings reads the registry again, which proves Move recorded the new vault
            // there.
            Assert.Equal(stNewVault, new WHSSettings().GetVaultFolder());
            Assert.True(File.Exists(Path.Combine(stNewVault, "will.pdf")));
            Assert.True(File.Exists(Path.Combine(share.stPath + @"\Digital ArcHound", "ReadMe.txt")));
            Assert.False(Directory.Exists(stOldVault));

            // the service keeps the vault it started with (it reads the registry once): back to it, with its AutoSave folder
            settings.registry.WriteSharedFolderAndVaultFolder(@"D:\shares\Docs", "Docs");
            ws.RefreshPaths();
        }

        [Fact]
        public void BackupNameKeepsLettersAndDigitsOfTheDescriptionAndAddsTheTime()
        {
            // Worked example: the &, | , ^ and ! are dropped, the doubled space left by "&"
            // shrinks to one, the ends are trimmed, and "-" plus twelve time digits follow: "Taxes
            // bills 2009-" and 12 digits.
            Assert.Matches(@"^Taxes bills 2009-\d{12}$", settings.CreateMangledBackupName(" Taxes & bills|^2009! "));
        }

        [Fact]
        public void CategoryCountsHaveAnUnassignedRowOutsideTheCategories()
        {
            string stHandle = ws.Hello();
            // Removing earlier unassigned archives first makes the count exactly 1 however the
            // shared database was left.
            Assert.True(ws.ExecSQL(stHandle, "DELETE FROM Archives WHERE CategoryID = -1"));
            Assert.True(ws.ExecSQL(stHandle, "INSERT INTO Archives (DocumentTitle, DateArchived, CategoryID) VALUES ('Loose page', #2009-07-01 10:00:00#, -1)"));

            // The handshake must succeed before CategoryStats is built from settings.
            Assert.True(settings.HandshakeWithTheServer(null));
            CategoryStats stats = new CategoryStats(settings, true);
            DataRow unassigned = stats.GetUnassignedCategory();
            // Column 0 of the Unassigned row holds its id, and column 1 its display name.
            Assert.Equal(1, stats.GetCategoryCount((int)unassigned[0]));
            Assert.Equal(WHSSettings.stUnassigned, unassigned[1]);
            // The -1 id used for unassigned archives is kept out of GetCategories and shown only
            // through GetUnassignedCategory.
            Assert.DoesNotContain(stats.GetCategories(), row => (int)row[0] == -1);
            // An id with no category gives a count of 0 rather than an error.
            Assert.Equal(0, stats.GetCategoryCount(int.MaxValue));
        }
    }
}
