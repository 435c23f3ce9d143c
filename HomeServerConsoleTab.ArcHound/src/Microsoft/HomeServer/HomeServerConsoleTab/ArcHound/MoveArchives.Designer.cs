namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    partial class MoveArchives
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoveArchives));
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label26 = new System.Windows.Forms.Label();
            this.btnMoveNow = new System.Windows.Forms.Button();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.pbarMoveStatus = new System.Windows.Forms.ProgressBar();
            this.lblMoveStatus = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnMoveDestination = new System.Windows.Forms.Button();
            this.tbxMoveDestFolder = new System.Windows.Forms.TextBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // label26
            // 
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            resources.ApplyResources(this.label26, "label26");
            this.label26.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.label26.Name = "label26";
            // 
            // btnMoveNow
            // 
            resources.ApplyResources(this.btnMoveNow, "btnMoveNow");
            this.btnMoveNow.BackColor = System.Drawing.SystemColors.Control;
            this.btnMoveNow.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnMoveNow.Name = "btnMoveNow";
            this.btnMoveNow.UseVisualStyleBackColor = false;
            this.btnMoveNow.Click += new System.EventHandler(this.btnMoveNow_Click);
            // 
            // groupBox8
            // 
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.BackColor = System.Drawing.Color.Transparent;
            this.groupBox8.Controls.Add(this.pbarMoveStatus);
            this.groupBox8.Controls.Add(this.lblMoveStatus);
            this.groupBox8.Controls.Add(this.pictureBox1);
            this.groupBox8.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            // 
            // pbarMoveStatus
            // 
            resources.ApplyResources(this.pbarMoveStatus, "pbarMoveStatus");
            this.pbarMoveStatus.ForeColor = System.Drawing.Color.Blue;
            this.pbarMoveStatus.Name = "pbarMoveStatus";
            // 
            // lblMoveStatus
            // 
            resources.ApplyResources(this.lblMoveStatus, "lblMoveStatus");
            this.lblMoveStatus.Name = "lblMoveStatus";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.Disk;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // btnMoveDestination
            // 
            resources.ApplyResources(this.btnMoveDestination, "btnMoveDestination");
            this.btnMoveDestination.Name = "btnMoveDestination";
            this.btnMoveDestination.Click += new System.EventHandler(this.btnMoveDestination_Click);
            // 
            // tbxMoveDestFolder
            // 
            resources.ApplyResources(this.tbxMoveDestFolder, "tbxMoveDestFolder");
            this.tbxMoveDestFolder.BackColor = System.Drawing.SystemColors.Info;
            this.tbxMoveDestFolder.Name = "tbxMoveDestFolder";
            this.tbxMoveDestFolder.ReadOnly = true;
            // 
            // MoveArchives
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.btnMoveNow);
            this.Controls.Add(this.groupBox8);
            this.Controls.Add(this.btnMoveDestination);
            this.Controls.Add(this.tbxMoveDestFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MoveArchives";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Button btnMoveNow;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.ProgressBar pbarMoveStatus;
        private System.Windows.Forms.Label lblMoveStatus;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnMoveDestination;
        private System.Windows.Forms.TextBox tbxMoveDestFolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    }
}
