/*
 * Shows a summary of the archive server in a console tab. The constructor builds the controls and
 * a WHSStats from the shared WHSSettings. RefreshStats runs on load and after every tool strip
 * action: it has stats refresh itself, then copies its fields into the value labels. Backup,
 * Restore and Move each open a modal dialog and refresh only after it closes. The category panel
 * is refreshed only while the server status reads as connected, and on disposal the tab calls
 * SayBye on the settings and ignores any error it raises.
 */
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls;
    using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties;
    using PritaVan;
    using PritaVan.Common;

    /// <summary>
    /// The console's main tab: the figures WHSStats gathers, the archives of each category, and
    /// the tool strip that refreshes them and opens Backup, Restore and Move.
    /// </summary>
    public class ArcHoundTab : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// InitializeComponent must run first because it creates toolStrip1, which gets its
        /// renderer below. The settings are stored before WHSStats is built from them.
        /// </summary>
        public ArcHoundTab(WHSSettings mysettings)
        {
            InitializeComponent();

            settings = mysettings;
            stats = new WHSStats(settings);
            toolStrip1.Renderer = new MyRenderer();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The first refresh waits for the control to load rather than running in the
            // constructor, so the service is queried only once the tab is actually loaded.
            RefreshStats();
        }

        public void RefreshStats()
        {
            // The stats object refreshes first, and its fields are then copied into the labels as
            // they stand.
            stats.Refresh();

            lblServerStatus.Text = stats.stServerStatus;
            lblServerVersion.Text = stats.stServerVersion;
            lblDBStatus.Text = stats.stDBStatus;
            lblArchiveLocation.Text = stats.stArchiveLocation;
            // The archive count uses the thousands format string from the settings' text table.
            // The byte counts below go through CalcHelper.GetSizeWithUnits instead.
            lblArchives.Text = stats.nTotalArchives.ToString(settings.TxText.ThousandsFormat);
            lblAverageSize.Text = CalcHelper.GetSizeWithUnits(stats.nAverageFileSize);
            lblSpaceUsed.Text = CalcHelper.GetSizeWithUnits(stats.nTotalDiskSpaceUsed);
            lblDBSize.Text = CalcHelper.GetSizeWithUnits(stats.nDBSize);
            lblFreeSpace.Text = CalcHelper.GetSizeWithUnits(stats.nTotalDiskSpaceAvail);
            lblVolumes.Text = stats.stOtherVolumes;
            lblComputers.Text = stats.stComputers;
            // The active count uses the default ToString, without the thousands format.
            lblActiveComputers.Text = stats.nActiveUsers.ToString();

            // The category counts come from the service: while it is offline the list stays as it is.
            if (stats.stServerStatus == settings.TxText.Connected)
            {
                categoryStatsPanel1.RefreshStats(settings);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshStats();
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the dialog closes, so the refresh that follows shows
            // whatever the dialog changed.
            new BackupArchives(settings).ShowDialog();
            RefreshStats();
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            // Restore gets the product title, the vault and database folders and the disk image
            // rather than the settings object.
            new RestoreArchives(WHSSettings.stProductTitle, settings.GetVaultFolder(), settings.GetDatabaseFolder(), Resources.Disk).ShowDialog();
            RefreshStats();
        }

        private void btnMove_Click(object sender, EventArgs e)
        {
            new MoveArchives(settings, settings.GetVaultFolder(), true).ShowDialog();
            RefreshStats();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The console disposes the tab when it closes: the web service is told BYE then.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // An exception from SayBye is discarded so that disposal of the components and of
                // the base control still runs.
                try
                {
                    settings.SayBye();
                }
                catch (Exception)
                {
                    // The service is out of reach; there is no one to say goodbye to.
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Captions, sizes and positions come from the resource file through ApplyResources. The
        /// four buttons are wired to the click handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArcHoundTab));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnBackup = new System.Windows.Forms.ToolStripButton();
            this.btnRestore = new System.Windows.Forms.ToolStripButton();
            this.btnMove = new System.Windows.Forms.ToolStripButton();
            this.lblServerStatusCaption = new System.Windows.Forms.Label();
            this.lblServerStatus = new System.Windows.Forms.Label();
            this.lblServerVersionCaption = new System.Windows.Forms.Label();
            this.lblServerVersion = new System.Windows.Forms.Label();
            this.lblDBStatusCaption = new System.Windows.Forms.Label();
            this.lblDBStatus = new System.Windows.Forms.Label();
            this.lblArchiveLocationCaption = new System.Windows.Forms.Label();
            this.lblArchiveLocation = new System.Windows.Forms.Label();
            this.lblArchivesCaption = new System.Windows.Forms.Label();
            this.lblArchives = new System.Windows.Forms.Label();
            this.lblAverageSizeCaption = new System.Windows.Forms.Label();
            this.lblAverageSize = new System.Windows.Forms.Label();
            this.lblSpaceUsedCaption = new System.Windows.Forms.Label();
            this.lblSpaceUsed = new System.Windows.Forms.Label();
            this.lblDBSizeCaption = new System.Windows.Forms.Label();
            this.lblDBSize = new System.Windows.Forms.Label();
            this.lblFreeSpaceCaption = new System.Windows.Forms.Label();
            this.lblFreeSpace = new System.Windows.Forms.Label();
            this.lblVolumesCaption = new System.Windows.Forms.Label();
            this.lblVolumes = new System.Windows.Forms.Label();
            this.lblComputersCaption = new System.Windows.Forms.Label();
            this.lblComputers = new System.Windows.Forms.Label();
            this.lblActiveComputersCaption = new System.Windows.Forms.Label();
            this.lblActiveComputers = new System.Windows.Forms.Label();
            this.lblCategories = new System.Windows.Forms.Label();
            this.categoryStatsPanel1 = new Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls.CategoryStatsPanel();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnRefresh,
            this.btnBackup,
            this.btnRestore,
            this.btnMove});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = global::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.Refresh2;
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnBackup
            // 
            this.btnBackup.Image = global::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.database_export_16x16;
            resources.ApplyResources(this.btnBackup, "btnBackup");
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Image = global::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.database_import_16x16;
            resources.ApplyResources(this.btnRestore, "btnRestore");
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // btnMove
            // 
            this.btnMove.Image = global::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.MoveTo;
            resources.ApplyResources(this.btnMove, "btnMove");
            this.btnMove.Name = "btnMove";
            this.btnMove.Click += new System.EventHandler(this.btnMove_Click);
            // 
            // lblServerStatusCaption
            // 
            resources.ApplyResources(this.lblServerStatusCaption, "lblServerStatusCaption");
            this.lblServerStatusCaption.Name = "lblServerStatusCaption";
            // 
            // lblServerStatus
            // 
            this.lblServerStatus.AutoEllipsis = true;
            resources.ApplyResources(this.lblServerStatus, "lblServerStatus");
            this.lblServerStatus.ForeColor = System.Drawing.Color.Navy;
            this.lblServerStatus.Name = "lblServerStatus";
            // 
            // lblServerVersionCaption
            // 
            resources.ApplyResources(this.lblServerVersionCaption, "lblServerVersionCaption");
            this.lblServerVersionCaption.Name = "lblServerVersionCaption";
            // 
            // lblServerVersion
            // 
            this.lblServerVersion.AutoEllipsis = true;
            resources.ApplyResources(this.lblServerVersion, "lblServerVersion");
            this.lblServerVersion.ForeColor = System.Drawing.Color.Navy;
            this.lblServerVersion.Name = "lblServerVersion";
            // 
            // lblDBStatusCaption
            // 
            resources.ApplyResources(this.lblDBStatusCaption, "lblDBStatusCaption");
            this.lblDBStatusCaption.Name = "lblDBStatusCaption";
            // 
            // lblDBStatus
            // 
            this.lblDBStatus.AutoEllipsis = true;
            resources.ApplyResources(this.lblDBStatus, "lblDBStatus");
            this.lblDBStatus.ForeColor = System.Drawing.Color.Navy;
            this.lblDBStatus.Name = "lblDBStatus";
            // 
            // lblArchiveLocationCaption
            // 
            resources.ApplyResources(this.lblArchiveLocationCaption, "lblArchiveLocationCaption");
            this.lblArchiveLocationCaption.Name = "lblArchiveLocationCaption";
            // 
            // lblArchiveLocation
            // 
            this.lblArchiveLocation.AutoEllipsis = true;
            resources.ApplyResources(this.lblArchiveLocation, "lblArchiveLocation");
            this.lblArchiveLocation.ForeColor = System.Drawing.Color.Navy;
            this.lblArchiveLocation.Name = "lblArchiveLocation";
            // 
            // lblArchivesCaption
            // 
            resources.ApplyResources(this.lblArchivesCaption, "lblArchivesCaption");
            this.lblArchivesCaption.Name = "lblArchivesCaption";
            // 
            // lblArchives
            // 
            this.lblArchives.AutoEllipsis = true;
            resources.ApplyResources(this.lblArchives, "lblArchives");
            this.lblArchives.ForeColor = System.Drawing.Color.Navy;
            this.lblArchives.Name = "lblArchives";
            // 
            // lblAverageSizeCaption
            // 
            resources.ApplyResources(this.lblAverageSizeCaption, "lblAverageSizeCaption");
            this.lblAverageSizeCaption.Name = "lblAverageSizeCaption";
            // 
            // lblAverageSize
            // 
            this.lblAverageSize.AutoEllipsis = true;
            resources.ApplyResources(this.lblAverageSize, "lblAverageSize");
            this.lblAverageSize.ForeColor = System.Drawing.Color.Navy;
            this.lblAverageSize.Name = "lblAverageSize";
            // 
            // lblSpaceUsedCaption
            // 
            resources.ApplyResources(this.lblSpaceUsedCaption, "lblSpaceUsedCaption");
            this.lblSpaceUsedCaption.Name = "lblSpaceUsedCaption";
            // 
            // lblSpaceUsed
            // 
            this.lblSpaceUsed.AutoEllipsis = true;
            resources.ApplyResources(this.lblSpaceUsed, "lblSpaceUsed");
            this.lblSpaceUsed.ForeColor = System.Drawing.Color.Navy;
            this.lblSpaceUsed.Name = "lblSpaceUsed";
            // 
            // lblDBSizeCaption
            // 
            resources.ApplyResources(this.lblDBSizeCaption, "lblDBSizeCaption");
            this.lblDBSizeCaption.Name = "lblDBSizeCaption";
            // 
            // lblDBSize
            // 
            this.lblDBSize.AutoEllipsis = true;
            resources.ApplyResources(this.lblDBSize, "lblDBSize");
            this.lblDBSize.ForeColor = System.Drawing.Color.Navy;
            this.lblDBSize.Name = "lblDBSize";
            // 
            // lblFreeSpaceCaption
            // 
            resources.ApplyResources(this.lblFreeSpaceCaption, "lblFreeSpaceCaption");
            this.lblFreeSpaceCaption.Name = "lblFreeSpaceCaption";
            // 
            // lblFreeSpace
            // 
            this.lblFreeSpace.AutoEllipsis = true;
            resources.ApplyResources(this.lblFreeSpace, "lblFreeSpace");
            this.lblFreeSpace.ForeColor = System.Drawing.Color.Navy;
            this.lblFreeSpace.Name = "lblFreeSpace";
            // 
            // lblVolumesCaption
            // 
            resources.ApplyResources(this.lblVolumesCaption, "lblVolumesCaption");
            this.lblVolumesCaption.Name = "lblVolumesCaption";
            // 
            // lblVolumes
            // 
            this.lblVolumes.AutoEllipsis = true;
            resources.ApplyResources(this.lblVolumes, "lblVolumes");
            this.lblVolumes.ForeColor = System.Drawing.Color.Navy;
            this.lblVolumes.Name = "lblVolumes";
            // 
            // lblComputersCaption
            // 
            resources.ApplyResources(this.lblComputersCaption, "lblComputersCaption");
            this.lblComputersCaption.Name = "lblComputersCaption";
            // 
            // lblComputers
            // 
            this.lblComputers.AutoEllipsis = true;
            resources.ApplyResources(this.lblComputers, "lblComputers");
            this.lblComputers.ForeColor = System.Drawing.Color.Navy;
            this.lblComputers.Name = "lblComputers";
            // 
            // lblActiveComputersCaption
            // 
            resources.ApplyResources(this.lblActiveComputersCaption, "lblActiveComputersCaption");
            this.lblActiveComputersCaption.Name = "lblActiveComputersCaption";
            // 
            // lblActiveComputers
            // 
            this.lblActiveComputers.AutoEllipsis = true;
            resources.ApplyResources(this.lblActiveComputers, "lblActiveComputers");
            this.lblActiveComputers.ForeColor = System.Drawing.Color.Navy;
            this.lblActiveComputers.Name = "lblActiveComputers";
            // 
            // lblCategories
            // 
            resources.ApplyResources(this.lblCategories, "lblCategories");
            this.lblCategories.Name = "lblCategories";
            // 
            // categoryStatsPanel1
            // 
            resources.ApplyResources(this.categoryStatsPanel1, "categoryStatsPanel1");
            this.categoryStatsPanel1.Name = "categoryStatsPanel1";
            // 
            // ArcHoundTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.categoryStatsPanel1);
            this.Controls.Add(this.lblCategories);
            this.Controls.Add(this.lblActiveComputers);
            this.Controls.Add(this.lblActiveComputersCaption);
            this.Controls.Add(this.lblComputers);
            this.Controls.Add(this.lblComputersCaption);
            this.Controls.Add(this.lblVolumes);
            this.Controls.Add(this.lblVolumesCaption);
            this.Controls.Add(this.lblFreeSpace);
            this.Controls.Add(this.lblFreeSpaceCaption);
            this.Controls.Add(this.lblDBSize);
            this.Controls.Add(this.lblDBSizeCaption);
            this.Controls.Add(this.lblSpaceUsed);
            this.Controls.Add(this.lblSpaceUsedCaption);
            this.Controls.Add(this.lblAverageSize);
            this.Controls.Add(this.lblAverageSizeCaption);
            this.Controls.Add(this.lblArchives);
            this.Controls.Add(this.lblArchivesCaption);
            this.Controls.Add(this.lblArchiveLocation);
            this.Controls.Add(this.lblArchiveLocationCaption);
            this.Controls.Add(this.lblDBStatus);
            this.Controls.Add(this.lblDBStatusCaption);
            this.Controls.Add(this.lblServerVersion);
            this.Controls.Add(this.lblServerVersionCaption);
            this.Controls.Add(this.lblServerStatus);
            this.Controls.Add(this.lblServerStatusCaption);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ArcHoundTab";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ToolStrip toolStrip1;
        private ToolStripButton btnRefresh;
        private ToolStripButton btnBackup;
        private ToolStripButton btnRestore;
        private ToolStripButton btnMove;
        private Label lblServerStatusCaption;
        private Label lblServerStatus;
        private Label lblServerVersionCaption;
        private Label lblServerVersion;
        private Label lblDBStatusCaption;
        private Label lblDBStatus;
        private Label lblArchiveLocationCaption;
        private Label lblArchiveLocation;
        private Label lblArchivesCaption;
        private Label lblArchives;
        private Label lblAverageSizeCaption;
        private Label lblAverageSize;
        private Label lblSpaceUsedCaption;
        private Label lblSpaceUsed;
        private Label lblDBSizeCaption;
        private Label lblDBSize;
        private Label lblFreeSpaceCaption;
        private Label lblFreeSpace;
        private Label lblVolumesCaption;
        private Label lblVolumes;
        private Label lblComputersCaption;
        private Label lblComputers;
        private Label lblActiveComputersCaption;
        private Label lblActiveComputers;
        private Label lblCategories;
        private CategoryStatsPanel categoryStatsPanel1;

        /// <summary>
        /// The same settings object is handed to the stats, the category panel and the dialogs the
        /// buttons open.
        /// </summary>
        protected WHSSettings settings;
        /// <summary>
        /// The stats object is refreshed and read only inside RefreshStats.
        /// </summary>
        private WHSStats stats;
    }
}
