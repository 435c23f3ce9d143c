/*
 * Shows a modal note with two folder paths read from the shared WHSSettings instance. The paths
 * are read when the form loads rather than when it is built, so they reflect the settings at the
 * moment it is shown. The OK button closes it with DialogResult.OK and is also the form's
 * Enter-key button.
 */
namespace ArcHound.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;

    /// <summary>
    /// The closing notes of the install: client computers install the connector from the shared
    /// folder, and the archives are kept in the vault folder.
    /// </summary>
    public class FinalThoughts : System.Windows.Forms.Form
    {
        public FinalThoughts()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            WHSSettings settings = WHSSettings.Instance;
            lblConnectorFolder.Text = settings.GetConnectorSoftwareWHSFolder();
            lblArchiveFolder.Text = settings.GetArchivesLocation();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinalThoughts));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblConnector = new System.Windows.Forms.Label();
            this.lblConnectorFolder = new System.Windows.Forms.Label();
            this.lblArchives = new System.Windows.Forms.Label();
            this.lblArchiveFolder = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.lblTitle.Name = "lblTitle";
            // 
            // lblConnector
            // 
            resources.ApplyResources(this.lblConnector, "lblConnector");
            this.lblConnector.Name = "lblConnector";
            // 
            // lblConnectorFolder
            // 
            this.lblConnectorFolder.AutoEllipsis = true;
            resources.ApplyResources(this.lblConnectorFolder, "lblConnectorFolder");
            this.lblConnectorFolder.ForeColor = System.Drawing.Color.Navy;
            this.lblConnectorFolder.Name = "lblConnectorFolder";
            // 
            // lblArchives
            // 
            resources.ApplyResources(this.lblArchives, "lblArchives");
            this.lblArchives.Name = "lblArchives";
            // 
            // lblArchiveFolder
            // 
            this.lblArchiveFolder.AutoEllipsis = true;
            resources.ApplyResources(this.lblArchiveFolder, "lblArchiveFolder");
            this.lblArchiveFolder.ForeColor = System.Drawing.Color.Navy;
            this.lblArchiveFolder.Name = "lblArchiveFolder";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // FinalThoughts
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblArchiveFolder);
            this.Controls.Add(this.lblArchives);
            this.Controls.Add(this.lblConnectorFolder);
            this.Controls.Add(this.lblConnector);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FinalThoughts";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion

        private Label lblTitle;
        private Label lblConnector;
        /// <summary>
        /// Long paths are cut short with an ellipsis because AutoEllipsis is set on this label and
        /// on lblArchiveFolder.
        /// </summary>
        private Label lblConnectorFolder;
        private Label lblArchives;
        private Label lblArchiveFolder;
        private Button btnOK;
    }
}
