/*
 * Shows the server's shared folders, minus those under a users folder, in a sorted list, and
 * preselects the share most likely to hold the catalog. The constructor fills the list and sets
 * currentShare from the path stored in the registry. Selecting a row later records it in
 * SelectedShare and enables OK only when the row is a different share. The caller reads
 * SelectedShare after the dialog closes, and Cancel clears it to null.
 */
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Lets the user pick the server shared folder that holds the catalog, preselecting the most
    /// likely one.
    /// </summary>
    public class SelectSharedFolderDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// An empty stCurrentFolder leaves the label as the designer set it and
        /// fCurrentFolderExists false.
        /// </summary>
        public SelectSharedFolderDlg(WHSSettings whssettings, bool fEnableCancel, string stCurrentFolder)
        {
            InitializeComponent();

            settings = whssettings;

            settings.Trace("Initializing Select Shared Folder Dialog");

            btnCancel.Enabled = fEnableCancel;

            // A null folder argument throws here; pass an empty string when there is none.
            if (stCurrentFolder.Length > 0)
            {
                lblCurrentSharedFolder.Text = settings.TxText.PreviousSharedFolder + stCurrentFolder;
                fCurrentFolderExists = true;
            }
            
            // Tab stops in dialog units let ToString text with tabs line up in columns.
            const int LB_SETTABSTOPS = 0x192;
            int[] tabstops = { 65, 240 };
            // Reading Handle creates the list box window before the message is sent. Passing the
            // first element by ref gives the message the start of the two-value array.
            SendMessage(lbxShares.Handle.ToInt32(), LB_SETTABSTOPS, tabstops.Length, ref tabstops[0]);

            // Removes the two designer sample entries before real shares are added.
            lbxShares.Items.Clear();

            settings.Trace("WHSShares: Retrieving Shared Folders");
            WHSShares sharedFolders = new WHSShares();
            WHSShare candidateFolder = null;
            // A missing registry value becomes an empty string, and then no share can be matched
            // as the one in use.
            String stExistingSharedFolderUNC = settings.registry.GetSharedFolderUNC();
            if (stExistingSharedFolderUNC == null)
                stExistingSharedFolderUNC = "";

            // The stored path may end in the catalog subfolder, and may start with the server; both
            // are removed so the share name itself is matched.
            if(stExistingSharedFolderUNC.IndexOf(@"\Digital ArcHound") > 0)
                stExistingSharedFolderUNC = stExistingSharedFolderUNC.Replace(@"\Digital ArcHound", "");
            // For example, "\\server\Software\Digital ArcHound" becomes "\\server\Software" and
            // then "Software". With no backslash, LastIndexOf returns -1, so the whole string is
            // kept.
            stExistingSharedFolderUNC = stExistingSharedFolderUNC.Substring(stExistingSharedFolderUNC.LastIndexOf('\\') + 1);

            settings.Trace("SharedFolders: \n" + sharedFolders.ToString());
            settings.Trace("ExistingSharedFolderUNC: '" + stExistingSharedFolderUNC + "'");
            bool fCheckExistingFolder = false;
            // The match is a case-insensitive "contains" test, so a stored "Music" also matches a
            // share named "MusicVideos".
            foreach (WHSShare share in sharedFolders.Shares)
            {

                // Shares under a users folder are never listed.
                if (share.stPath.ToLower().IndexOf(@"\users\") < 0)
                {

                    {

                        lbxShares.Items.Add(share);
                        
                        // An exception while matching names, such as a null stName, only skips the
                        // preselection for that share; the share stays listed.
                        try
                        {

                            // Preference order: the share already in use, then one named like
                            // "archound", then the first "software" share; a later share in use,
                            // or a later "archound" one while none is in use, replaces an earlier one.
                            if (stExistingSharedFolderUNC.Length > 0 &&
                                share.stName.ToLower().IndexOf(stExistingSharedFolderUNC.ToLower()) >= 0)
                            {
                                candidateFolder = share;
                                currentShare = share;
                                fCheckExistingFolder = true;
                            }
                            else
                            {
                                if( !fCheckExistingFolder && share.stName.ToLower().IndexOf("archound") >= 0)
                                {
                                    candidateFolder = share;
                                }
                                else
                                {
                                    // The first "software" share is kept only while nothing else
                                    // has been chosen; any later "archound" or in-use share
                                    // replaces it.
                                    if( candidateFolder == null && share.stName.ToLower().IndexOf("software") >= 0)
                                        candidateFolder = share;
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                }
            }
            settings.Trace("CurrentShare: '" + (this.currentShare == null ? "null" : this.currentShare.stName) + "'");
            /* if we have a candidate, let's set it as selected index */
            if (candidateFolder != null)
            {
                // The list is sorted, so the index is found by display text rather than by
                // insertion order.
                int nCandidateIndex = lbxShares.FindString(candidateFolder.ToString());
                // FindString picks the first item whose text starts with the candidate's text and
                // returns -1 when none does; in that case nothing is selected and SelectedShare
                // stays null.
                if (nCandidateIndex >= 0)
                {
                    // Setting the index raises SelectedIndexChanged, which fills SelectedShare and
                    // sets OK. currentShare is already assigned by this point, so preselecting the
                    // share in use leaves OK disabled.
                    lbxShares.SelectedIndex = nCandidateIndex;
                }

            }

        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSharedFolderDlg));
            this.lblSubtitle = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lbxShares = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblCurrentSharedFolder = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblSubtitle
            // 
            this.lblSubtitle.BackColor = System.Drawing.Color.Transparent;
            this.lblSubtitle.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.lblSubtitle, "lblSubtitle");
            this.lblSubtitle.Name = "lblSubtitle";
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.lblTitle.Name = "lblTitle";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lbxShares
            // 
            resources.ApplyResources(this.lbxShares, "lbxShares");
            this.lbxShares.ForeColor = System.Drawing.Color.DimGray;
            this.lbxShares.FormattingEnabled = true;
            this.lbxShares.Items.AddRange(new object[] {
            resources.GetString("lbxShares.Items"),
            resources.GetString("lbxShares.Items1")});
            this.lbxShares.Name = "lbxShares";
            this.lbxShares.Sorted = true;
            this.lbxShares.SelectedIndexChanged += new System.EventHandler(this.lbxShares_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lblCurrentSharedFolder
            // 
            this.lblCurrentSharedFolder.AutoEllipsis = true;
            resources.ApplyResources(this.lblCurrentSharedFolder, "lblCurrentSharedFolder");
            this.lblCurrentSharedFolder.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.lblCurrentSharedFolder.Name = "lblCurrentSharedFolder";
            // 
            // SelectSharedFolderDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblCurrentSharedFolder);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lbxShares);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblSubtitle);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectSharedFolderDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion

        private Label lblSubtitle;
        private Label lblTitle;

        private Button btnOK;
        private Button btnCancel;
        private ListBox lbxShares;
        private GroupBox groupBox1;
        private Label lblCurrentSharedFolder;

        protected WHSSettings settings;
        protected bool fCurrentFolderExists;
        protected WHSShare currentShare;

        protected WHSShare selectedShare;
        /// <summary>
        /// The value stays null until a row is selected or preselected, and it is null again after
        /// Cancel.
        /// </summary>
        public WHSShare SelectedShare
        {
            get
            {
                return selectedShare;
            }
            set
            {
                this.selectedShare = value;
            }
        }

        [DllImport("user32.dll")]
        private static extern int SendMessage(int hWnd, int wMsg, int wParam, ref int lParam);

        private void lbxShares_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The constructor clears the designer strings, so only WHSShare items remain and the
            // cast holds; with no selection it yields null.
            WHSShare curItem = (WHSShare) lbxShares.SelectedItem;

             // When the selection is cleared while a share is in use, curItem is null and OK is
             // disabled.
             SelectedShare = curItem;
             // OK is enabled only when the selection differs, ignoring case, from the share
             // already in use, or when there is none.
             if (this.currentShare == null || curItem!=null && curItem.stName.ToLower() != currentShare.stName.ToLower())
             {
                 btnOK.Enabled = true;
             }
             else
             {
                 btnOK.Enabled = false;
             }
        }



        private void btnCancel_Click(object sender, EventArgs e)
        {
             // A null selection tells the caller the dialog was cancelled.
             SelectedShare = null;
        }
    }
}
