/*
 * Works on a WHSSettings object passed in by the caller. The constructor fills the read-only
 * installation ID and the status line once, from the client state of the last handshake, and does
 * not refresh them after a code is applied. Apply sends the trimmed code to the web service and
 * turns the reply into a message box. The dialog stays open so more codes can be tried, and
 * fRefreshAfterClose tells the caller after ShowDialog whether any attempt succeeded.
 */
namespace ArcHound.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
    using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls;
    using PritaVan.Common;

    /// <summary>
    /// Shows the installation ID (the fingerprint a licence code must carry) and the licence
    /// state the web service gave at the last handshake, and applies a licence code through the
    /// web service, reporting its answer.
    /// </summary>
    public class LicenseDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Once set by a successful apply it stays true, even if later attempts fail.
        /// </summary>
        public bool fRefreshAfterClose = false;

        public LicenseDlg(WHSSettings mysettings)
        {
            InitializeComponent();

            settings = mysettings;
            errorText = new LicenseDlgErrorText();

            tbxInstallationID.Text = new Fingerprint().ToString();
            // Expired wins over evaluation, so a client with both flags set is shown as expired.
            // Otherwise the eval text is a format string whose {0} receives the day count from
            // GetNumEvalDays.
            if (settings.client.fExpired)
            {
                lblStatus.Text = settings.TxText.HasExpired;
            }
            else if (settings.client.fEval)
            {
                lblStatus.Text = string.Format(settings.TxText.EvalExpiresIn, settings.client.GetNumEvalDays());
            }
            else
            {
                lblStatus.Text = errorText.SuccessfullyLicensed;
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            string stMessage;
            try
            {
                // The service answers AL-WL when it wrote the licence; a code that does not
                // unseal gets no AL- answer at all.
                string stResult = settings.service.EchoSQL(tbxLicenseCode.Text.Trim());
                // Reply codes are tested in this order as substrings, so a reply containing
                // several codes takes the first matching branch. A reply with none of them,
                // including an empty one, gets the ID error plus the further-help text.
                if (stResult.IndexOf("AL-WL") >= 0)
                {
                    fRefreshAfterClose = true;
                    stMessage = errorText.SuccessfullyLicensed;
                }
                else if (stResult.IndexOf("AL-FPxSF-MISMATCH") >= 0)
                {
                    stMessage = errorText.VerifyInstallationID;
                }
                else if (stResult.IndexOf("AL-NOREG") >= 0)
                {
                    stMessage = errorText.UnknownError;
                }
                else
                {
                    stMessage = errorText.ErrorInID + "\n\n" + errorText.StillHavingProblem;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the service call or the reply checks is reported with its
                // message in the same box, and the dialog stays open.
                stMessage = errorText.ProblemWithLicensingServer + "\n\n" + ex.Message;
            }
            MessageBox.Show(this, stMessage, errorText.GenericTitle, MessageBoxButtons.OK);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDlg));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblInstallationIDCaption = new System.Windows.Forms.Label();
            this.tbxInstallationID = new System.Windows.Forms.TextBox();
            this.lblStatusCaption = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblCodeCaption = new System.Windows.Forms.Label();
            this.tbxLicenseCode = new System.Windows.Forms.TextBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.lblTitle.Name = "lblTitle";
            // 
            // lblInstallationIDCaption
            // 
            resources.ApplyResources(this.lblInstallationIDCaption, "lblInstallationIDCaption");
            this.lblInstallationIDCaption.Name = "lblInstallationIDCaption";
            // 
            // tbxInstallationID
            // 
            resources.ApplyResources(this.tbxInstallationID, "tbxInstallationID");
            this.tbxInstallationID.Name = "tbxInstallationID";
            this.tbxInstallationID.ReadOnly = true;
            // 
            // lblStatusCaption
            // 
            resources.ApplyResources(this.lblStatusCaption, "lblStatusCaption");
            this.lblStatusCaption.Name = "lblStatusCaption";
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.ForeColor = System.Drawing.Color.Navy;
            this.lblStatus.Name = "lblStatus";
            // 
            // lblCodeCaption
            // 
            resources.ApplyResources(this.lblCodeCaption, "lblCodeCaption");
            this.lblCodeCaption.Name = "lblCodeCaption";
            // 
            // tbxLicenseCode
            // 
            resources.ApplyResources(this.tbxLicenseCode, "tbxLicenseCode");
            this.tbxLicenseCode.Multiline = true;
            this.tbxLicenseCode.Name = "tbxLicenseCode";
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // LicenseDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.tbxLicenseCode);
            this.Controls.Add(this.lblCodeCaption);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblStatusCaption);
            this.Controls.Add(this.tbxInstallationID);
            this.Controls.Add(this.lblInstallationIDCaption);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblTitle;
        private Label lblInstallationIDCaption;
        private TextBox tbxInstallationID;
        private Label lblStatusCaption;
        private Label lblStatus;
        private Label lblCodeCaption;
        private TextBox tbxLicenseCode;
        private Button btnApply;
        private Button btnClose;

        protected WHSSettings settings;
        protected LicenseDlgErrorText errorText;
    }
}
