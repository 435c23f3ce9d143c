/*
 * Moves archives from a source folder into a destination chosen as a shared folder, either after
 * the user picks a share and confirms, or right away in silent mode. The share picker stores the
 * share's path and name in stDest and stName, and btnMoveNow_Click passes them to settings to
 * create subfolders. It then reads the real move target back from the registry vault folder. The
 * dialog's progress bar and status label report progress, and DialogResult is set to OK after each
 * move attempt.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    public partial class MoveArchives : Form
    {
        protected WHSSettings settings;
        protected string      stSrc             = "";
        protected string      stDest            = "";
        protected string      stName            = "";
        /// <summary>
        /// Only the silent constructor changes this; MoveNow gets it to decide whether originals
        /// are deleted.
        /// </summary>
        protected bool        fDeleteOriginal   = true;
        protected bool fSilentMode;
        /// <summary>
        /// Passed through unchanged to SelectSharedFolderDlg.
        /// </summary>
        protected bool fEnableCancel;

        public MoveArchives(WHSSettings mysettings, string stSource, bool fEnableCancel)
            
        {
            InitializeComponent();
            //WHS Settings and Methods
            settings = mysettings;
            stSrc = stSource; // Source folder
            this.fEnableCancel = fEnableCancel;
        }
        /// <summary>
        /// Silent constructor, which runs the whole move inside construction when fSilent is true.
        /// </summary>
        public MoveArchives(WHSSettings mysettings, string stSource, string stDestination, bool fSilent, bool fDelete)

        {
            InitializeComponent();

            //WHS Settings and Methods
            settings = mysettings;
            stSrc = stSource; // Source folder

            stDest = stDestination;
            // Must be set before btnMoveNow_Click runs below, because that method skips the
            // MoveWarning1 confirmation only when fSilentMode is true.
            fSilentMode = fSilent;
            fDeleteOriginal = fDelete;

            if (fSilent)
            {
                tbxMoveDestFolder.Text = stDest;
                btnMoveNow_Click(null,null);
                btnCancel.Enabled = false;
            }
        }


        /// <summary>
        /// In silent mode the move has already run in the constructor, so both buttons are disabled
        /// once the form appears.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (fSilentMode)
            {
                btnCancel.Enabled = false;
                btnMoveNow.Enabled = false;

            }

        }

        private void btnMoveDestination_Click(object sender, EventArgs e)
        {
            SelectSharedFolderDlg dlg = new SelectSharedFolderDlg(settings,fEnableCancel, settings.registry.GetSharedFolderUNC());

            
            if (dlg.ShowDialog() == DialogResult.OK && dlg.SelectedShare != null)
            {
                tbxMoveDestFolder.Text = dlg.SelectedShare.stDesc;
                // With an empty description, the share name is taken even if the path check below
                // fails.
                if (tbxMoveDestFolder.Text.Length == 0)
                {
                    stName = dlg.SelectedShare.stName;
                }
                // If the path does not exist, stDest keeps its earlier value and only a message is
                // shown.
                if (dlg.SelectedShare == null || !Directory.Exists(dlg.SelectedShare.stPath))
                {
                    PopupMessage(WHSSettings.Instance.TxText.MoveDestFolderDoesNotExist);
                }
                else
                {
                    stDest = dlg.SelectedShare.stPath;
                    stName = dlg.SelectedShare.stName;
                }
                // Move Now is enabled only for a share whose path exists, the one stDest now holds.
                btnMoveNow.Enabled = ( dlg.SelectedShare != null && Directory.Exists(dlg.SelectedShare.stPath) );
            }
            else
            {
                tbxMoveDestFolder.Text = "";
                stDest = "";
                stName = "";
                // After a cancel, Move Now stays enabled only if the dialog still reports a
                // selected share.
                btnMoveNow.Enabled = ( dlg.SelectedShare != null );
            }
        }

        private void btnMoveNow_Click(object sender, EventArgs e)
        {
            string stMsg = "";

            try
            {
                global::PritaVan.Common.Move move = new global::PritaVan.Common.Move();


                move.SourceDirectory = stSrc;
                // With an empty source nothing is moved; only the progress bar and label are
                // reset.
                if (move.SourceDirectory.Length != 0)
                {
                    if ((!fSilentMode) && (!AskQuestion(WHSSettings.Instance.TxText.MoveWarning1)))
                    {
                        return;
                    }
                    settings.CreateSubFoldersOnSharedFolder(stDest, stName);
                    // The move target is the registry vault folder read after the subfolders are
                    // created, not stDest itself; an empty value aborts the move.
                    move.DestinationDirectory = settings.registry.GetVaultFolder();
                    if (move.DestinationDirectory.Length == 0)
                    {
                        PopupMessage(WHSSettings.Instance.TxText.MoveFolderIncorrect);
                        return;
                    }

                    // Stops a second run while the move is in progress; this method never turns
                    // the button back on.
                    btnMoveNow.Enabled = false;
                    bool fSuccess = move.MoveNow(pbarMoveStatus, lblMoveStatus, fDeleteOriginal);
                    if (fSuccess)
                    {
                        PopupMessage(WHSSettings.Instance.TxText.MoveComplete + move.Results);
                    }
                    else
                    {
                        PopupMessage(WHSSettings.Instance.TxText.MoveFailed + move.Results);
                    }

                    // Paths are refreshed after a failed move as well as after a successful one.
                    settings.service.RefreshPaths();
                    DialogResult = DialogResult.OK;

                }

                pbarMoveStatus.Value = 0;
                lblMoveStatus.Text = "";
            }
            catch (Exception ex)
            {
                PopupMessage(stMsg + ": " + ex.Message);
            }
        }


        /// <summary>
        /// Update repaints the form before and after the modal box so it is not left half-drawn;
        /// returns true when OK is pressed.
        /// </summary>
        public bool PopupMessage(string stMessage)
        {
            this.Update();
            bool fRet = MessageBox.Show(this, stMessage, WHSSettings.stProductTitle, MessageBoxButtons.OK) == DialogResult.OK;
            this.Update();
            return fRet;
        }

        /// <summary>
        /// Returns true only when the user answers Yes.
        /// </summary>
        public bool AskQuestion(string stMessage)
        {
            this.Update();
            bool fRet = MessageBox.Show(this, stMessage, WHSSettings.stProductTitle, MessageBoxButtons.YesNo) == DialogResult.Yes;
            this.Update();
            return fRet;
        }
    }
}
