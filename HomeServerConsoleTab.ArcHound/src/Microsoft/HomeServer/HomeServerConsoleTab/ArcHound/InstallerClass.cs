using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Management;
using System.Windows.Forms;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.View;
using PritaVan;
using ArcHound.Controls;
using PritaVan.Registry;
using PritaVan.Common;
using System.Diagnostics;
using System.Globalization;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    /// <summary>
    /// This class handles the "installation" process that should occur when the Connector is installed.
    /// This class is also called during the "uninstall" process.
    /// 
    /// When formally in a "uninstall" mode, the ArcHound web service is also uninstalled.
    /// The user is asked whether the archives should be kept. If not, the shared folder,
    /// the application folder and the database are removed; otherwise the auto saved
    /// database backup is retired.
    /// 
    /// Note that the installation is aborted with an InstallException if a prior version
    /// of the software is detected, so that the user/installer can remove it first.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class InstallerClass : Installer
    {
        /// <summary>
        /// Shared helper for registry, folders, database, tracing and dialogs; created once in the
        /// constructor and used by every installer step.
        /// </summary>
        WHSSettings settings;
        /// <summary>
        /// Never set in this class, so Rollback always takes the cleanup path.
        /// </summary>
        bool fManuallyCancelled;
        /// <summary>
        /// Set only after AddSubFolders succeeds, so Rollback removes the application folder only
        /// when this install created it.
        /// </summary>
        bool fAppFolderInstalled;

        public InstallerClass()
        {
            // settings class provides most of the heavy lifting for this class
            settings = new WHSSettings();
        }

        //-----------------------------------------------------------------
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            // The version check runs before any folder, share or database work, so an abort here
            // leaves nothing to roll back.
            if ((settings.IsPreviousVersionInstalled())) {
                // Tracing is switched on just for this message and off again before the exception
                // is thrown.
                settings.fTrace = true;
                settings.Trace("Prior version is installed...aborting install. ");
                settings.fTrace = false;
                throw new InstallException("Please uninstall the prior version before installing this version.");
            }

            // application folder contains the source for the codebase/service installer
            try
            {
                settings.AddSubFolders();
                fAppFolderInstalled = true;

                // manage the creation or acceptance of the shared folder as a new archive store
                string stSharedFolderUNC;

                settings.fTrace = false;
                settings.Trace("Checking Registry for the Shared Folder UNC");
                // An empty or missing UNC means no share was recorded earlier; a recorded share is
                // reused so that existing archives stay in place.
                stSharedFolderUNC = settings.registry.GetSharedFolderUNC();

                // if no previous share resource, create it
                if (stSharedFolderUNC == null || stSharedFolderUNC.Length == 0)
                {
                    settings.Trace("Ready to Select Shared Folder");
                    SelectSharedFolderDlg dlg = new SelectSharedFolderDlg(settings, false,"");
                    // The dialog result is not checked; SelectedShare is read whatever way the
                    // dialog was closed.
                    dlg.ShowDialog();
                    settings.Trace("Creating Shared Folder");
                   settings.CreateSubFoldersOnSharedFolder(dlg.SelectedShare.stPath, dlg.SelectedShare.stName);
                }
                else
                {
                    settings.Trace("Previously Installed Share: " + stSharedFolderUNC);
                }

                settings.Trace("Creating Temp Cache Directory Share");
                settings.CreateTempCacheDirectoryShare();
            }
            catch (Exception e)
            {
                settings.Trace("Error determining archive target location. " + e.Message);
                // Any failure in folder or share setup is rethrown as InstallException, which
                // makes the installer framework roll back the install.
                throw new InstallException("Problem detected during installation (archive target).");
            }


            //**************************************************************
            // determine if it is okay to use any existing database
            //**************************************************************
            bool fUseNewDatabase = false;
            settings.Trace("Checking for Existing Database");
            // An existing database is always kept in preference to the empty template, so
            // reinstalling keeps the archived records.
            if (settings.DoesDatabaseExist())
            {
                fUseNewDatabase = false;
            }
            else
            {
                fUseNewDatabase = true;
            }

            //**************************************************************
            // install updated database
            //**************************************************************
            if (fUseNewDatabase)
            {
                settings.Trace("Creating New Database");
                settings.InstallNewDatabaseTemplate();
            }
            else
            {
                // put the current database in the target directory
                settings.Trace("Using Existing Database");
                settings.InstallExistingDatabase();
            }

            //**************************************************************
            // place the connector software in the software directory
            //**************************************************************
            settings.Trace("Copying Connector Software");
            settings.CopyConnectorSoftwareToSoftwareFolder();
            settings.Trace("Checking the integrity of the Settings");
            try
            {
                // A failed integrity check is only traced; installation carries on.
                settings.IntegrityCheck();
            }
            catch (Exception e)
            {
                settings.Trace("Integrity Check Failed: " + e.Message);
            }

            settings.Trace("Ensuring the DAAppPool is Created");
            settings.CreateDAAppPool();

            settings.Trace("DAAppPool Created");
            string stCurrentLanguage;
            // The English name of the installed UI culture, such as "French (France)", is what
            // IntlDlg gets as its version.
            stCurrentLanguage = CultureInfo.InstalledUICulture.EnglishName;
            IntlDlg IntlDialog = new IntlDlg();
            IntlDialog.Version = stCurrentLanguage;
            bool fEnglish = IntlDialog.fEnglish;

            // Final comments to the user
            FinalThoughts ThoughtsDlg = new FinalThoughts();
            // Modal, so the web service setup below starts only after the user closes this dialog.
            ThoughtsDlg.ShowDialog();

            //*****************************************************************
            // Install the WebService
            //*****************************************************************
            string stWebSvcInstallationFile = settings.GetWebServiceInstallationPath()
                                + "\\" + settings.WebSvcReg.stInstallationFile;

            // A missing web service package is only traced, and the console install still
            // succeeds.
            if (File.Exists(stWebSvcInstallationFile))
            {
                settings.Trace("Installing WebService Installation File: " + stWebSvcInstallationFile);
                Process p = new Process();
                p.StartInfo.FileName = "msiexec";
                p.StartInfo.Arguments = "/i \"" + stWebSvcInstallationFile + "\" ";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                // msiexec is started without waiting, so Install returns while the web service
                // setup is still running and its result is never seen here.
                p.Start();
            }
            else
            {
                settings.Trace("PROBLEM: WebService Installation File NOT FOUND: " + stWebSvcInstallationFile);
            }
        }

        //-----------------------------------------------------------------
        public override void Commit(IDictionary savedState)
        {
            // Commit the installation base class functions.

            base.Commit(savedState);
        }

        //-----------------------------------------------------------------
        public override void Rollback(IDictionary savedState)
        {
            // Cleanup is skipped when the user cancelled by hand.
            if (!fManuallyCancelled)
            {
                // allow the base class to do its thing and any other processing that is needed...

                base.Rollback(savedState);

                // remove application folder stored on the server.
                if (fAppFolderInstalled)
                {
                    settings.RemoveApplicationFolder(false);
                }
            }
        }

        //-----------------------------------------------------------------------------
        public override void Uninstall(IDictionary savedState)
        {
            // The path is built before any folders are deleted, because the existence check at the
            // end of Uninstall uses it.
            string stWebSvcInstallationFile = settings.GetWebServiceInstallationPath()
                                + "\\" + settings.WebSvcReg.stInstallationFile;

            settings.DeleteConnectorSoftwareFromSoftwareFolder();
            settings.RemoveTempCacheDirectoryShare();

            // The question asks whether to keep the archives, so a "no" answer means everything
            // gets deleted.
            bool fRemoveDB = !(settings.AskQuestion(settings.TxText.KeepArchivesDuringUninstall));

            if (fRemoveDB)
            {
                //**************************************************************
                // remove the shared folder and application folder that has the webservice code
                //**************************************************************
                string stSrcFolder = "";

                // The shared folder is read from the registry before RemovePreReleaseKeys runs.
                stSrcFolder = settings.registry.GetSharedFolder();

                settings.Trace("Removing all traces from the File System and the Registry");

                settings.WebSvcReg.RemovePreReleaseKeys();
                settings.RemoveOldDirectoryShares();
                settings.RemoveSubFoldersOnSharedFolder(stSrcFolder,false);
                settings.RemoveApplicationFolder(false);
                //**************************************************************
                // remove the database
                //**************************************************************
                settings.DeleteDatabase();
            }
            else
            {
                string    stDBName;
                string    stAutoSaveFolder;
                string    stAutoSaveBackupFilename;
                string    stAutoSaveBackupFilenameRetire;

                stDBName = ArcHoundRegistry.stOleDbDatabase;

                stAutoSaveFolder = settings.registry.GetVaultFolder();
                // Backslashes are trimmed from both ends of the vault folder so that exactly one
                // separator comes before the subfolder.
                stAutoSaveFolder = stAutoSaveFolder.Trim(new char[] { '\\' }) + "\\" + CommonServerRegistry.stAutoSaveSubFolder;

                stAutoSaveBackupFilename = stAutoSaveFolder + "\\" + stDBName + "b";
                // The backup file name is the database name plus "b". Its ".mdbb" ending is
                // swapped for a timestamp; for example "Arc.mdbb" becomes
                // "Arc_20240101120000.mdbbr". If the name has no ".mdbb", ".mdbbr" is simply
                // appended.
                stAutoSaveBackupFilenameRetire = stAutoSaveBackupFilename.Replace(".mdbb", "_" + DateTime.Now.ToString("yyyyMMddHHmmss")) + ".mdbbr";
                try
                {
                    if (File.Exists(stAutoSaveBackupFilename))
                    {
                        File.Move(stAutoSaveBackupFilename, stAutoSaveBackupFilenameRetire);
                    }
                }
                catch (Exception e)
                {
                    // A failed retire is shown to the user and does not stop the uninstall.
                    settings.PopupMessage("Problem retiring the auto saved database backup.\n\n" + e.Message);
                }
            }

            // serve the base class.
            base.Uninstall(savedState);

            // Removal goes by product code, not by package path; the file check only gates whether
            // removal is tried.
            if (File.Exists(stWebSvcInstallationFile))
            {
                string stProductCodeDA2010 = settings.WebSvcReg.stProductCodeDA2010;
                Process p = new Process();
                p.StartInfo.FileName = "msiexec";
                p.StartInfo.Arguments = "/x " + stProductCodeDA2010 + " ";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                p.Start();
            }
        }

        #region Logging
        //-----------------------------------------------------------------
        // Fileds and methods related to logging
        //-----------------------------------------------------------------

        public void LogEvent(string stEvent)
        {
        }
        #endregion
    }
}
