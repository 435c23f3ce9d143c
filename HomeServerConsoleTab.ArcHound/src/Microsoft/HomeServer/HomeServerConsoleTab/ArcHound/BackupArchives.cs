using System;
using System.Security.Principal;
using System.Web;
using System.Windows.Forms;

using System.IO;

using PritaVan.Common;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    /// <summary>
    /// Backup of Open Archives
    /// </summary>
    public partial class BackupArchives : Form
    {
        #region Fields

        protected WHSSettings settings;

        #endregion Fields


        #region constructor

        public BackupArchives(WHSSettings mysettings)
        {
            InitializeComponent();

            this.settings = mysettings;
            
            // Load any registry overrides
            try
            {
                // Any failure reading the saved settings is swallowed, and the fields keep their
                // designer values.
                tbxBackupDesc.Text = settings.registry.BackupDescription;
                string stFolder = settings.registry.BackupFolder;
                if (stFolder.Length > 0)
                {
                    // A saved folder fills the text box and gates the backup button only if it
                    // still exists. Otherwise the button keeps its designer state.
                    if (Directory.Exists(stFolder))
                    {
                        tbxBackupDestFolder.Text = stFolder;
                        btnBackupNow.Enabled = CheckFolderForReadWriteAccess(tbxBackupDestFolder.Text);
                    }
                }
            }
            catch
            {
            }
        }

        #endregion constructor

        #region Methods

        /// <summary>
        /// Set the backup destination folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackupDestination_Click(object sender, EventArgs e)
        {
            // A Desktop root lets the browser reach network places. A MyComputer root limits it to
            // local drives.
            if (cbxShowNetworkPlaces.Checked)
            {
                folderBrowserDialog1.RootFolder = Environment.SpecialFolder.Desktop;
            }
            else
            {
                folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
            }
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // If the dialog is cancelled, the old text stays, but it is still revalidated
                // below.
                tbxBackupDestFolder.Text = folderBrowserDialog1.SelectedPath;
            }
            // If you previously set a path, only enable the backup button if the current path is valid
            btnBackupNow.Enabled = CheckFolderForReadWriteAccess(tbxBackupDestFolder.Text);
        }
        /// <summary>
        /// Focus left the destination folder, so revalidate it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbxBackupDestFolder_Leave(object sender, EventArgs e)
        {
            // If you previously set a path, only enable the backup button if the current path is valid
            btnBackupNow.Enabled = CheckFolderForReadWriteAccess(tbxBackupDestFolder.Text);
        }
        /// <summary>
        /// Test the folder for read and write access
        /// </summary>
        /// <param name="stFolder">Path to folder to test</param>
        /// <returns>true for passing tests.  false for failed.</returns>
        private bool CheckFolderForReadWriteAccess(string stFolder)
        {
            // An empty path returns false without a message.
            bool bRet = false;
            // Test folder validity by creating test folder
            string stTest = "DATemp-" + DateTime.Now.Ticks.ToString();
            string stRep;
            string stLocalPath;

            // Now try checking for access
            if (stFolder.Length > 0)
            {
                try
                {
                    stRep = "";
                    // Build full path and test folder name
                    stLocalPath = stFolder.TrimEnd(new char[] {'\\'}) + "\\" + stTest;

                    // See if the path works, note createdirectory should also work on UNCs
                    Directory.CreateDirectory(stLocalPath);
                    // Success is decided by the create alone, so a folder whose test subfolder
                    // cannot be removed still counts as writable.
                    bRet = true;
                    stRep = stRep + "Test Folder Created: "+ stLocalPath;
                    try
                    {
                        // This is a recursive delete. Any failure is ignored, and the uniquely
                        // named test folder is left behind.
                        Directory.Delete(stLocalPath, true); // delete folder we created
                        stRep = stRep + "\nTest Folder Deleted: " + stLocalPath;
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    // Each failed check shows a popup, so leaving the text box with a bad path
                    // shows one every time focus leaves.
                    PopupMessage(WHSSettings.Instance.TxText.BadBackupDestination + ex.Message);
                }
            }
            return bRet;
        }

        /// <summary>
        /// backup archives
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackupNow_Click(object sender, EventArgs e)
        {
            string stStep ="";
            try
            {
                Backup backup = new Backup();

                string stDest = "";
                
                // stStep only prefixes the error popup in the catch below.
                stStep = "Backup backup = new Backup (); ";

                backup.SourceDirectory = this.settings.GetVaultFolder();
                backup.SourceDataDirectory = this.settings.GetDatabaseFolder();
                // Bail out if no folder found
                if (backup.SourceDirectory.Length == 0)
                {
                    PopupMessage(WHSSettings.Instance.TxText.BackupFolderIncorrect);
                    return;
                }

                stDest = this.tbxBackupDestFolder.Text;

                // May need to create folder, so check it exists and create as needed
                backup.DestinationDirectory = FolderHelper.GuaranteeFolder(stDest);

                // If didn't copy to expected folder, then there was an issue with the path given
                if (backup.DestinationDirectory != stDest)
                {
                    // GuaranteeFolder may hand back a different path than the one typed. Any
                    // mismatch aborts before anything is copied.
                    PopupMessage(String.Format(WHSSettings.Instance.TxText.BackupProblemCreatingDestFolderFormat, backup.DestinationDirectory, stDest));
                    return;
                }

                // If no description provided, create a default
                if (this.tbxBackupDesc.Text.Length == 0)
                {
                    tbxBackupDesc.Text = "Backup Set";
                }

                // The layout is destination\DA Backups\<mangled description>. An empty description
                // becomes "Backup Set" first, so the name is never built from an empty string.
                backup.DestinationDirectory = backup.DestinationDirectory + "\\DA Backups\\" + settings.CreateMangledBackupName(this.tbxBackupDesc.Text);
                // When the built path contains "XXXX:", no copy runs and DialogResult is not set,
                // but the status reset and settings save below still happen.
                if (backup.DestinationDirectory.IndexOf("XXXX:") == -1)
                {
                    bool bWorked = false;
                    int iLoops = 0;
                    // Cancel is disabled while copying and re-enabled after the loop, so the
                    // dialog cannot be dismissed mid-run.
                    this.btnCancel.Enabled = false;

                    // There are at most three attempts. Answering No to the retry prompt sets
                    // bWorked to end the loop, so leaving the loop does not mean the backup
                    // succeeded.
                    while (!bWorked && (iLoops < 3))
                    {
                        iLoops++;

                        bWorked = backup.BackupNow(Backup.Type.Full,this.pbarBackupStatus,this.lblBackupStatus);

                        if (bWorked)
                        {
                            PopupMessage(WHSSettings.Instance.TxText.BackupComplete + backup.Results);
                        }
                        else
                        {
                            // See if want to retry
                            string stFilesMissing = "";
                            // Every missed source path goes on its own line of the retry prompt.
                            foreach (BackupFile bf in backup.FilesMissed)
                            {
                                stFilesMissing = stFilesMissing + bf.stSrc + "\n";
                            }

                            if (AskQuestion(WHSSettings.Instance.TxText.BackupFailed + backup.Results
                                + "\n\n" + WHSSettings.Instance.TxText.BackupFilesMissed + "\n" + stFilesMissing) == false)
                            {
                                bWorked = true;
                            }
                        }
                    }
                    this.btnCancel.Enabled = true;

                    // Setting DialogResult on a modal form closes it. OK is returned whether the
                    // copy succeeded, was declined or ran out of attempts.
                    this.DialogResult = DialogResult.OK;
                }
                // Get ready for another run
                this.pbarBackupStatus.Value = 0;
                this.lblBackupStatus.Text = "";

                // The description and folder are saved on every run that gets this far, including
                // the default "Backup Set" text.
                this.settings.registry.BackupDescription = tbxBackupDesc.Text;
                this.settings.registry.BackupFolder = tbxBackupDestFolder.Text;
            }
            catch (Exception ex)
            {
                PopupMessage(stStep + ": " + ex.Message);
            }
        }
        /// <summary>
        /// Popup a message box
        /// </summary>
        /// <param name="stMessage">message to display</param>
        public void PopupMessage(string stMessage)
        {
            // Show that something possibly changed
            this.Update();

            // Pop up quick message
            MessageBox.Show(this,
                            stMessage,
                            WHSSettings.stProductTitle,
                            MessageBoxButtons.OK);
            // Update screen to reflect changes
            this.Update();
        }
        /// <summary>
        /// Ask a question
        /// </summary>
        /// <param name="stMessage">message to display</param>
        /// <returns>true if answer is yes.  False if no or cancel.</returns>
        public bool AskQuestion(string stMessage)
        {
            // Show that something possibly changed
            this.Update();

            // Pop up quick message
            bool bRet = false;
            bRet = MessageBox.Show(
                            this,
                            stMessage,
                            WHSSettings.stProductTitle,
                            MessageBoxButtons.YesNo) == DialogResult.Yes;
            // Update screen to reflect changes
            this.Update();
            return bRet;
        }

        #endregion Methods

    }
}
