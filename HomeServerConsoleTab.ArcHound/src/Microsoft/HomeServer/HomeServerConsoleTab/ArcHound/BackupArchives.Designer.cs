using System.Windows.Forms;
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    partial class BackupArchives
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupArchives));
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.pbarBackupStatus = new System.Windows.Forms.ProgressBar();
            this.lblBackupStatus = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnBackupNow = new System.Windows.Forms.Button();
            this.btnBackupDestination = new System.Windows.Forms.Button();
            this.tbxBackupDestFolder = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxBackupDesc = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbxSubFolder = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbxShowNetworkPlaces = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox8
            // 
            this.groupBox8.AccessibleDescription = null;
            this.groupBox8.AccessibleName = null;
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.BackColor = System.Drawing.Color.Transparent;
            this.groupBox8.BackgroundImage = null;
            this.groupBox8.Controls.Add(this.pbarBackupStatus);
            this.groupBox8.Controls.Add(this.lblBackupStatus);
            this.groupBox8.Controls.Add(this.pictureBox1);
            this.groupBox8.Font = null;
            this.groupBox8.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            // 
            // pbarBackupStatus
            // 
            this.pbarBackupStatus.AccessibleDescription = null;
            this.pbarBackupStatus.AccessibleName = null;
            resources.ApplyResources(this.pbarBackupStatus, "pbarBackupStatus");
            this.pbarBackupStatus.BackgroundImage = null;
            this.pbarBackupStatus.Font = null;
            this.pbarBackupStatus.ForeColor = System.Drawing.Color.Blue;
            this.pbarBackupStatus.Name = "pbarBackupStatus";
            // 
            // lblBackupStatus
            // 
            this.lblBackupStatus.AccessibleDescription = null;
            this.lblBackupStatus.AccessibleName = null;
            resources.ApplyResources(this.lblBackupStatus, "lblBackupStatus");
            this.lblBackupStatus.Name = "lblBackupStatus";
            // 
            // pictureBox1
            // 
            this.pictureBox1.AccessibleDescription = null;
            this.pictureBox1.AccessibleName = null;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = null;
            this.pictureBox1.Font = null;
            this.pictureBox1.Image = global::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.Disk;
            this.pictureBox1.ImageLocation = null;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // btnBackupNow
            // 
            this.btnBackupNow.AccessibleDescription = null;
            this.btnBackupNow.AccessibleName = null;
            resources.ApplyResources(this.btnBackupNow, "btnBackupNow");
            this.btnBackupNow.BackColor = System.Drawing.SystemColors.Control;
            this.btnBackupNow.BackgroundImage = null;
            this.btnBackupNow.Font = null;
            this.btnBackupNow.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnBackupNow.Name = "btnBackupNow";
            this.btnBackupNow.UseVisualStyleBackColor = false;
            this.btnBackupNow.Click += new System.EventHandler(this.btnBackupNow_Click);
            // 
            // btnBackupDestination
            // 
            this.btnBackupDestination.AccessibleDescription = null;
            this.btnBackupDestination.AccessibleName = null;
            resources.ApplyResources(this.btnBackupDestination, "btnBackupDestination");
            this.btnBackupDestination.BackgroundImage = null;
            this.btnBackupDestination.Font = null;
            this.btnBackupDestination.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnBackupDestination.Name = "btnBackupDestination";
            this.btnBackupDestination.Click += new System.EventHandler(this.btnBackupDestination_Click);
            // 
            // tbxBackupDestFolder
            // 
            this.tbxBackupDestFolder.AccessibleDescription = null;
            this.tbxBackupDestFolder.AccessibleName = null;
            resources.ApplyResources(this.tbxBackupDestFolder, "tbxBackupDestFolder");
            this.tbxBackupDestFolder.BackColor = System.Drawing.SystemColors.Window;
            this.tbxBackupDestFolder.BackgroundImage = null;
            this.tbxBackupDestFolder.Font = null;
            this.tbxBackupDestFolder.Name = "tbxBackupDestFolder";
            this.tbxBackupDestFolder.Leave += new System.EventHandler(this.tbxBackupDestFolder_Leave);
            // 
            // label26
            // 
            this.label26.AccessibleDescription = null;
            this.label26.AccessibleName = null;
            resources.ApplyResources(this.label26, "label26");
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.label26.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.label26.Name = "label26";
            // 
            // folderBrowserDialog1
            // 
            resources.ApplyResources(this.folderBrowserDialog1, "folderBrowserDialog1");
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = null;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // tbxBackupDesc
            // 
            this.tbxBackupDesc.AccessibleDescription = null;
            this.tbxBackupDesc.AccessibleName = null;
            resources.ApplyResources(this.tbxBackupDesc, "tbxBackupDesc");
            this.tbxBackupDesc.BackgroundImage = null;
            this.tbxBackupDesc.Font = null;
            this.tbxBackupDesc.Name = "tbxBackupDesc";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = null;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // tbxSubFolder
            // 
            this.tbxSubFolder.AccessibleDescription = null;
            this.tbxSubFolder.AccessibleName = null;
            resources.ApplyResources(this.tbxSubFolder, "tbxSubFolder");
            this.tbxSubFolder.BackColor = System.Drawing.SystemColors.Info;
            this.tbxSubFolder.BackgroundImage = null;
            this.tbxSubFolder.Font = null;
            this.tbxSubFolder.ForeColor = System.Drawing.Color.DimGray;
            this.tbxSubFolder.Name = "tbxSubFolder";
            this.tbxSubFolder.ReadOnly = true;
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = null;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Name = "label3";
            // 
            // cbxShowNetworkPlaces
            // 
            this.cbxShowNetworkPlaces.AccessibleDescription = null;
            this.cbxShowNetworkPlaces.AccessibleName = null;
            resources.ApplyResources(this.cbxShowNetworkPlaces, "cbxShowNetworkPlaces");
            this.cbxShowNetworkPlaces.BackgroundImage = null;
            this.cbxShowNetworkPlaces.Font = null;
            this.cbxShowNetworkPlaces.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbxShowNetworkPlaces.Name = "cbxShowNetworkPlaces";
            this.cbxShowNetworkPlaces.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.cbxShowNetworkPlaces);
            this.groupBox1.Controls.Add(this.tbxBackupDestFolder);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.btnBackupDestination);
            this.groupBox1.Controls.Add(this.tbxSubFolder);
            this.groupBox1.Font = null;
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // BackupArchives
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.btnBackupNow);
            this.Controls.Add(this.groupBox8);
            this.Controls.Add(this.tbxBackupDesc);
            this.DoubleBuffered = true;
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupArchives";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.ProgressBar pbarBackupStatus;
        private System.Windows.Forms.Button btnBackupNow;
        private System.Windows.Forms.Button btnBackupDestination;
        private System.Windows.Forms.TextBox tbxBackupDestFolder;
        private System.Windows.Forms.Label lblBackupStatus;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbxBackupDesc;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbxSubFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cbxShowNetworkPlaces;
        private System.Windows.Forms.GroupBox groupBox1;



    }
}
