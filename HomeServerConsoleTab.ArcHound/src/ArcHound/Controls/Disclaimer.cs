/*
 * Presents the advanced-tools terms as a modal dialog; the caller reads the outcome from
 * UserAgreement after ShowDialog returns. Signed and UserAgreement are plain flags. OnLoad reads
 * Signed once to choose between two layouts: the accept and decline pair, or the accepted label
 * with a close button. The two click handlers write UserAgreement before the buttons' DialogResult
 * closes the form.
 */
namespace ArcHound.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// The terms for the advanced tools of the settings tab, which read and change the web
    /// server's settings. Accepting sets UserAgreement true, declining sets it false. With Signed
    /// set the terms show as already accepted, with only a close button.
    /// </summary>
    public class Disclaimer : System.Windows.Forms.Form
    {
        public Disclaimer()
        {
            InitializeComponent();
        }

        public bool UserAgreement
        {
            get
            {
                return fUserAgreement;
            }
            set
            {
                fUserAgreement = value;
            }
        }

        public bool Signed
        {
            get
            {
                return fSigned;
            }
            set
            {
                fSigned = value;
            }
        }

        /// <summary>
        /// Signed must be set before the form is shown, because the buttons' visibility is chosen
        /// only here.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            lblAccepted.Visible = fSigned;
            btnClose.Visible = fSigned;
            btnAccept.Visible = !fSigned;
            btnDecline.Visible = !fSigned;
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            fUserAgreement = true;
        }

        /// <summary>
        /// Closing through the title bar or through btnClose runs neither handler, so UserAgreement
        /// keeps whatever value the caller preset.
        /// </summary>
        private void btnDecline_Click(object sender, EventArgs e)
        {
            fUserAgreement = false;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Disclaimer));
            this.lblTitle = new System.Windows.Forms.Label();
            this.tbxTerms = new System.Windows.Forms.TextBox();
            this.lblAccepted = new System.Windows.Forms.Label();
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnDecline = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.lblTitle.Name = "lblTitle";
            // 
            // tbxTerms
            // 
            resources.ApplyResources(this.tbxTerms, "tbxTerms");
            this.tbxTerms.Multiline = true;
            this.tbxTerms.Name = "tbxTerms";
            this.tbxTerms.ReadOnly = true;
            this.tbxTerms.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // lblAccepted
            // 
            resources.ApplyResources(this.lblAccepted, "lblAccepted");
            this.lblAccepted.Name = "lblAccepted";
            // 
            // btnAccept
            // 
            this.btnAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnAccept, "btnAccept");
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.UseVisualStyleBackColor = true;
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // btnDecline
            // 
            this.btnDecline.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnDecline, "btnDecline");
            this.btnDecline.Name = "btnDecline";
            this.btnDecline.UseVisualStyleBackColor = true;
            this.btnDecline.Click += new System.EventHandler(this.btnDecline_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // Disclaimer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDecline);
            this.Controls.Add(this.btnAccept);
            this.Controls.Add(this.lblAccepted);
            this.Controls.Add(this.tbxTerms);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Disclaimer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblTitle;
        private TextBox tbxTerms;
        private Label lblAccepted;
        private Button btnAccept;
        private Button btnDecline;
        private Button btnClose;

        protected bool fUserAgreement;
        protected bool fSigned;
    }
}
