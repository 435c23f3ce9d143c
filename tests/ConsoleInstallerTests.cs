extern alias ConsoleAddIn;

using System;
using System.IO;
using Microsoft.Win32;
using PritaVan.Common;
using PritaVan.Registry;
using Stubs;
using Xunit;
using ConsoleInstaller = ConsoleAddIn::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.InstallerClass;
using ConsoleRegistry = ConsoleAddIn::PritaVan.Registry.CommonServerRegistry;

namespace PritaVan.Tests
{
    /// <summary>
    /// The console add-in's installer as the installer host runs it, on a fresh Home Server in a run
    /// folder of its own: one shared folder, the IIS metabase, and the files the add-in's package lays
    /// under Program Files (empty under Mono): the web service's database template and the connector
    /// software. Run alone, as it works in the shared registry and the process's working folder.
    /// </summary>
    [Collection("Installer")]
    public class ConsoleInstallerTests : IDisposable
    {
        string stAssembly = typeof(ConsoleInstaller).Assembly.Location;
        string stStartDir = Directory.GetCurrentDirectory();
        string stRun = Path.Combine(Path.GetTempPath(), "da-install-" + Guid.NewGuid().ToString("N"));
        // the add-in package's folder under Program Files, empty under Mono
        static string stPackage = @"\Windows Home Server\";
        string stTemplate = stPackage + @"Digital ArcHound\WebService\ArcHoundStore-Template.mdb";
        string stShared = Path.Combine("shares", @"Docs\Digital ArcHound");
        WHSRegistry registry = new WHSRegistry(true);
        RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;

        public ConsoleInstallerTests()
        {
            // the Home Server's keys, the product's keys and the licence's second copy
            foreach (string stKey in new string[] { @"SOFTWARE\Microsoft\Windows Home Server", @"SOFTWARE\DorvoVik", CommonServerRegistry.stAHRegKeyCrypt + registry.stAHRegKeyTemp1 })
                hklm.DeleteSubKeyTree(stKey, false);
            Directory.CreateDirectory(Path.Combine(stRun, "shares", "Docs"));
            Directory.SetCurrentDirectory(stRun);

            // IIS, and the web service's database template (made as the library example makes it)
            File.WriteAllText("IISMetabase.xml", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "metabase.xml")).Replace("@PORT@", "80"));
            Directory.CreateDirectory(WHSWebServiceRegistry.stDatabaseFolder);
            Directory.CreateDirectory(stPackage + @"Digital ArcHound\WebService");
            Directory.CreateDirectory(stPackage + @"Digital ArcHound\Connector Software");
            File.Create(WHSWebServiceRegistry.stOleDbDatabasePathAndFile).Close();
            new OleDbManagement().AddAllTables();
            File.Move(WHSWebServiceRegistry.stOleDbDatabasePathAndFile, stTemplate);
            // the package's folder, recorded by Windows Installer, and the connector software in it
            hklm.CreateSubKey(registry.stKeyRoot).SetValue(registry.stRegKeyInstallFolderPathName, stPackage);
            File.WriteAllText(stPackage + @"Digital ArcHound\Connector Software\SetupClient.msi", "client package");
            File.WriteAllText(stPackage + @"Digital ArcHound\Connector Software\ReadMe.txt", "read me");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(stStartDir);
            Directory.Delete(stRun, true);
        }

        int Run(bool fUninstall, string stAnswer)
        {
            using (new DialogAnswers("Docs", stAnswer))
            {
                return InstallerHost.Run(stAssembly, fUninstall);
            }
        }

        bool IsShared(string stName)
        {
            RegistryKey key = hklm.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\LanmanServer\Shares");
            return key != null && key.GetValue(stName) != null;
        }

        [Fact]
        public void RefusesToInstallOverAPriorVersion()
        {
            hklm.CreateSubKey(@"SOFTWARE\Microsoft\Windows Home Server\RegisteredAdditions\{1}").SetValue("Title", "DA Document Manager 2009");

            Assert.Equal(1, Run(false, "OK"));
            Assert.Null(registry.GetVaultFolder());
            Assert.False(File.Exists(WHSWebServiceRegistry.stOleDbDatabasePathAndFile));
        }

        [Fact]
        public void InstallsThenUninstallsKeepingOrRemovingTheArchives()
        {
            string stDB = WHSWebServiceRegistry.stOleDbDatabasePathAndFile;
            string stVault = Path.Combine(stRun, stShared + @"\Vault");
            string stAutoSaved = stVault + @"\AutoSave\ArcHoundStore.mdbb";

            Assert.Equal(0, Run(false, "OK"));
            Assert.Equal(File.ReadAllBytes(stTemplate), File.ReadAllBytes(stDB));
            Assert.Equal(stVault, registry.GetVaultFolder());
            Assert.True(Directory.Exists(stVault));
            Assert.True(IsShared(ConsoleRegistry.stCacheSharedFolder));
            Assert.True(File.Exists(stShared + @"\SetupClient.msi"));
            Assert.True(File.Exists(stShared + @"\ReadMe.txt"));
            Customer trial = new Customer(registry.GetLicense());
            Assert.Equal(Customer.LicType.TEMP_LIC_15, trial.lictype);
            Assert.False(trial.IsExpired());
            Assert.True(registry.IntegrityCheck());
            Assert.Contains("DAAppPool", File.ReadAllText("IISMetabase.xml"));

            // the service, started after the install, auto-saves a change when its client says BYE
            ServiceFixture.Flush(registry);
            ServiceFixture service = new ServiceFixture(stRun);
            service.Start();
            try
            {
                DAWebServiceClient ws = new DAWebServiceClient(service.stUrl);
                Client cli = new Client(ws.Hello());
                ws.RefreshPaths();
                Assert.True(ws.ExecSQL(cli.ToString(), "INSERT INTO UserAccounts (UserName) VALUES ('bye')"));
                cli.hstype = Handle.HSType.BYE;
                ws.Handshake(cli.ToString());
            }
            finally
            {
                service.Run("stop");
            }
            Assert.True(File.Exists(stAutoSaved));

            // keeping the archives: the database and vault stay, the auto-saved copy is retired
            Assert.Equal(0, Run(true, "Yes"));
            Assert.False(IsShared(ConsoleRegistry.stCacheSharedFolder));
            Assert.False(File.Exists(stShared + @"\SetupClient.msi"));
            Assert.False(File.Exists(stAutoSaved));
            Assert.Single(Directory.GetFiles(stVault + @"\AutoSave", "*.mdbbr"));
            Assert.True(File.Exists(stDB));

            // installed again over the kept archives (no folder to choose), then removed with them
            Assert.Equal(0, Run(false, "OK"));
            Assert.Equal(stVault, registry.GetVaultFolder());
            Assert.Equal(0, Run(true, "No"));
            Assert.False(Directory.Exists(stVault));
            Assert.False(File.Exists(stDB));
            Assert.Null(hklm.OpenSubKey(registry.stKeyRoot));
            Assert.Empty(Directory.GetDirectories("appfolders"));
        }
    }

    [CollectionDefinition("Installer", DisableParallelization = true)]
    public class InstallerCollection
    {
    }
}
