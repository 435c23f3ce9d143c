using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Resources;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties;

namespace PritaVan
{
	public class RestoreArchives : System.Windows.Forms.Form
	{
		
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RestoreArchives));
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pbarRestoreStatus = new System.Windows.Forms.ProgressBar();
			this.lblBackupStatus = new System.Windows.Forms.Label();
			this.btnRestoreNow = new System.Windows.Forms.Button();
			this.btnRestoreSourceDir = new System.Windows.Forms.Button();
			this.tbxRestoreSourceFolder = new System.Windows.Forms.TextBox();
			this.label26 = new System.Windows.Forms.Label();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.cbxShowNetworkPlaces = new System.Windows.Forms.CheckBox();
			this.groupBox8.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox8
			// 
			resources.ApplyResources(this.groupBox8, "groupBox8");
			this.groupBox8.BackColor = System.Drawing.Color.Transparent;
			this.groupBox8.Controls.Add(this.pictureBox1);
			this.groupBox8.Controls.Add(this.pbarRestoreStatus);
			this.groupBox8.Controls.Add(this.lblBackupStatus);
			this.groupBox8.ForeColor = System.Drawing.Color.DimGray;
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.Disk;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// pbarRestoreStatus
			// 
			resources.ApplyResources(this.pbarRestoreStatus, "pbarRestoreStatus");
			this.pbarRestoreStatus.ForeColor = System.Drawing.Color.Blue;
			this.pbarRestoreStatus.Name = "pbarRestoreStatus";
			// 
			// lblBackupStatus
			// 
			resources.ApplyResources(this.lblBackupStatus, "lblBackupStatus");
			this.lblBackupStatus.Name = "lblBackupStatus";
			// 
			// btnRestoreNow
			// 
			resources.ApplyResources(this.btnRestoreNow, "btnRestoreNow");
			this.btnRestoreNow.BackColor = System.Drawing.SystemColors.Control;
			this.btnRestoreNow.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnRestoreNow.Name = "btnRestoreNow";
			this.btnRestoreNow.UseVisualStyleBackColor = false;
			this.btnRestoreNow.Click += new System.EventHandler(this.btnRestoreNow_Click);
			// 
			// btnRestoreSourceDir
			// 
			resources.ApplyResources(this.btnRestoreSourceDir, "btnRestoreSourceDir");
			this.btnRestoreSourceDir.Name = "btnRestoreSourceDir";
			this.btnRestoreSourceDir.Click += new System.EventHandler(this.btnRestoreSourceDir_Click);
			// 
			// tbxRestoreSourceFolder
			// 
			resources.ApplyResources(this.tbxRestoreSourceFolder, "tbxRestoreSourceFolder");
			this.tbxRestoreSourceFolder.BackColor = System.Drawing.SystemColors.Window;
			this.tbxRestoreSourceFolder.Name = "tbxRestoreSourceFolder";
			// 
			// label26
			// 
			resources.ApplyResources(this.label26, "label26");
			this.label26.BackColor = System.Drawing.Color.Transparent;
			this.label26.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.label26.ForeColor = System.Drawing.Color.CornflowerBlue;
			this.label26.Name = "label26";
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
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.Color.DimGray;
			this.label1.Name = "label1";
			// 
			// cbxShowNetworkPlaces
			// 
			resources.ApplyResources(this.cbxShowNetworkPlaces, "cbxShowNetworkPlaces");
			this.cbxShowNetworkPlaces.Name = "cbxShowNetworkPlaces";
			this.cbxShowNetworkPlaces.UseVisualStyleBackColor = true;
			// 
			// RestoreArchives
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.cbxShowNetworkPlaces);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label26);
			this.Controls.Add(this.groupBox8);
			this.Controls.Add(this.btnRestoreNow);
			this.Controls.Add(this.btnRestoreSourceDir);
			this.Controls.Add(this.tbxRestoreSourceFolder);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RestoreArchives";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.groupBox8.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.ProgressBar pbarRestoreStatus;
		private System.Windows.Forms.Button btnRestoreNow;
		private System.Windows.Forms.Button btnRestoreSourceDir;
		private System.Windows.Forms.TextBox tbxRestoreSourceFolder;
        private System.Windows.Forms.Label lblBackupStatus;
		private System.Windows.Forms.Label label26;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbxShowNetworkPlaces;
		
		public RestoreArchives(string stProductTitle, string stDestArchiveFolder, string stDestDataFolder, Image imgDisk)
		{
			InitializeComponent();
			this.stProductTitle = stProductTitle;
			this.stArchiveFolder = stDestArchiveFolder;
            this.stDBFolder = stDestDataFolder;
            pictureBox1.Image = imgDisk;
		}
		#region Code of .NET 1.1 to 2.0 converter

		protected string stArchiveFolder = "";
		protected string stDBFolder = "";
        protected string stProductTitle = "";

		#endregion

		#region Control button event handling

		private void btnRestoreSourceDir_Click(System.Object sender, System.EventArgs e)
		{
			if (this.cbxShowNetworkPlaces.Checked)
				this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Desktop;
			else
				this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
			if (this.folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.tbxRestoreSourceFolder.Text = folderBrowserDialog1.SelectedPath;
			}
			else if (this.tbxRestoreSourceFolder.Text.Length == 0)
				return;
			if (!System.IO.Directory.Exists(tbxRestoreSourceFolder.Text) || !System.IO.File.Exists(this.tbxRestoreSourceFolder.Text + "\\Data\\" + PritaVan.Registry.ArcHoundRegistry.stOleDbDatabase))
            {
                this.PopupMessage(WHSSettings.Instance.TxText.RestoreBackupFolderHasNoDB);
                this.btnRestoreNow.Enabled = false;
            }
            else
            {
                this.btnRestoreNow.Enabled = true;
            }
		}

		
		private void btnRestoreNow_Click(System.Object sender, System.EventArgs e)
		{
			string stErrorMessage = "";
			try
			{
				PritaVan.Common.Restore restore = new PritaVan.Common.Restore("", true);
				stErrorMessage = "Restore restore = new Restore (); ";
                restore.DestinationDirectory = this.stArchiveFolder;
                restore.DestinationDataDirectory = this.stDBFolder;
				if (restore.DestinationDirectory.Length == 0)
				{
                    this.PopupMessage(WHSSettings.Instance.TxText.RestoreFolderIncorrect);
                    return;
				}
                restore.SourceDirectory = this.tbxRestoreSourceFolder.Text;
                restore.SourceDataDirectory = this.tbxRestoreSourceFolder.Text + @"\Data";

				if (!System.IO.Directory.Exists(restore.SourceDataDirectory) || !System.IO.File.Exists(restore.SourceDataDirectory + @"\" + PritaVan.Registry.ArcHoundRegistry.stOleDbDatabase))
                {
                    this.PopupMessage(WHSSettings.Instance.TxText.RestoreBackupFolderHasNoDB);
                    return;
				}
                if (restore.SourceDataDirectory.IndexOf("XXXX:") == -1)
				{
                    if (!this.AskQuestion(WHSSettings.Instance.TxText.RestoreWarning1))
		        		return;
                    if (!this.AskQuestion(WHSSettings.Instance.TxText.RestoreWarning2))
                        return;
                    this.btnCancel.Enabled = false;
                    bool success = restore.RestoreNow(this.pbarRestoreStatus, this.lblBackupStatus);
                    if (success)
                    {
                        string stFailedFiles = restore.Results;
                        foreach (PritaVan.Common.BackupFile file in restore.FilesMissed)
                        {
                            stFailedFiles += WHSSettings.Instance.TxText.RestoreIndividualFileFailed + file.stDest + "\n";
                        }
                        this.PopupMessage(WHSSettings.Instance.TxText.RestoreComplete + stFailedFiles);
                    }
                    else
                    {
                        this.PopupMessage(WHSSettings.Instance.TxText.RestoreFailed + restore.Results);
                    }
                    this.btnCancel.Enabled = true;
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                this.pbarRestoreStatus.Value = 0;
                this.lblBackupStatus.Text = "";
			}
			catch (Exception exc)
			{
                this.btnCancel.Enabled = true;
                this.PopupMessage(stErrorMessage + ": " + exc.Message);
			}
		}


		#endregion
	
		#region Output to GUI Methods >>
		/// <summary>
		/// Displays the popup message.
		/// </summary>
		/// <param name="stMessage">The string to display.</param>
		/// <returns>Boolean.</returns>
		public bool PopupMessage(string stMessage)
		{
			this.Update();
            bool ok = System.Windows.Forms.MessageBox.Show(this, stMessage, stProductTitle,
				MessageBoxButtons.OK) == System.Windows.Forms.DialogResult.OK;			
			this.Update();
            return ok;
		}
		/// <summary>
		/// Asks a yes/no question.
		/// </summary>
		/// <param name="stMessage">The string to display.</param>
		/// <returns>Boolean.</returns>
        public bool AskQuestion(string stMessage)
		{
			this.Update();
			bool bRetVal = System.Windows.Forms.MessageBox.Show(this, stMessage, stProductTitle,
				System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes;
			this.Update();
			return bRetVal;
		}
		#endregion Output to GUI >>

	}
}
