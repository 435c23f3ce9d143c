/*
 * Runs the client installer through InstallerHost, with false to install and true to uninstall,
 * and checks the install path it records and which client folders an uninstall leaves behind.
 */
using System;
using System.IO;
using PritaVan.Registry;
using Stubs;
using Xunit;

namespace PritaVan.Tests
{
    public class ClientInstallerTests
    {
        string stAssembly = typeof(InstallerClass).Assembly.Location;

        [Fact]
        public void InstallKeepsTheFolderTheAssemblyWasInstalledTo()
        {
            // Cleared first so the assertion below can only pass if Run itself set the static
            // path.
            InstallerClass.stInstallPath = "";
            Assert.Equal(0, InstallerHost.Run(stAssembly, false));
            Assert.Equal(Path.GetDirectoryName(stAssembly), InstallerClass.stInstallPath);
        }

        [Fact]
        public void UninstallKeepsTheClientFolderOnlyWhileCacheHoldsAFile()
        {
            string stRun = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string stFolder = Path.Combine(stRun, @"C:\DA Client");
            new WHSClientRegistry(true).WriteFoldersToRegistry(stFolder);
            // Builds the client folder with all five subfolders that uninstall is expected to deal
            // with.
            foreach (string stSub in new string[] { "", @"\backup", @"\Binder", @"\Cache", @"\Scan", @"\temp" })
                Directory.CreateDirectory(stFolder + stSub);
            // One file in Cache is what makes the first uninstall keep Cache and the client folder
            // itself.
            File.WriteAllText(Path.Combine(stFolder + @"\Cache", "letter.pdf"), "x");

            // Cache and its file stay, while the other subfolders, such as backup and Scan, are
            // gone.
            Assert.Equal(0, InstallerHost.Run(stAssembly, true));
            Assert.True(Directory.Exists(stFolder));
            Assert.True(File.Exists(Path.Combine(stFolder + @"\Cache", "letter.pdf")));
            Assert.False(Directory.Exists(stFolder + @"\backup"));
            Assert.False(Directory.Exists(stFolder + @"\Scan"));

            // With Cache empty, a second uninstall removes Cache and then the client folder.
            File.Delete(Path.Combine(stFolder + @"\Cache", "letter.pdf"));
            Assert.Equal(0, InstallerHost.Run(stAssembly, true));
            Assert.False(Directory.Exists(stFolder + @"\Cache"));
            Assert.False(Directory.Exists(stFolder));
            Directory.Delete(stRun, true);
        }
    }
}
