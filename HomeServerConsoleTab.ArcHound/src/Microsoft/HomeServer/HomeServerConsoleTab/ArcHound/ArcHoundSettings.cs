/*
 * Settings tab that shows the archive, history, cache and database folders read from WHSSettings,
 * and opens the licence, disclaimer and closing-notes dialogs. OnLoad must run first, since it
 * creates the settings and websites objects every handler uses. The advanced tools are gated by
 * cbxLegalStuff: checking it requires an accepted disclaimer, fills ddlPorts from the IIS web
 * ports, and enables a command box. tbxOut holds both the typed command and its output, and
 * btnTest runs it against IIS or the web service. Picking a port writes a ready use command into
 * that same box.
 */
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    using global::PritaVan;
    using global::PritaVan.Common;
    using global::ArcHound.Controls;
    using global::PritaVan.IIS;
    using ArcHound.Properties;
    using global::PritaVan.Registry;
    using Microsoft.HomeServer.Extensibility;
    using Microsoft.HomeServer.SDK;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Data.Odbc;
    using System.Drawing;
    using System.IO.Ports;
    using System.Management;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Web.Services.Protocols;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;

    public partial class ArcHoundSettings : UserControl
    {
        private IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private GroupBox gbxTitle;
        private FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label label1;
        private GroupBox groupBox3;
        private CheckBox cbxTrackChanges;
        private TextBox tbxDataFolder;
        private TextBox tbxCacheFolder;
        private TextBox tbxHistoryFolder;
        private TextBox tbxVaultFolder;
        private Button btnLicensing;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private CheckBox cbxDiagnostics;
        private Button btnTest;
        private TextBox tbxOut;
        private Panel panel4;
        private System.Windows.Forms.Label label8;
        private PictureBox pictureBox2;
        private ComboBox ddlPorts;
        private System.Windows.Forms.Label label6;
        private GroupBox groupBox1;
        private System.Windows.Forms.Label lblPort;
        private CheckBox cbxLegalStuff;
        private Button btnDisclaimer;
        private System.Windows.Forms.Label label26;
        private ComboBox ddlDefaultCategoryLanguage;
        private Button btnSetCategoriesLanguage;
        private System.Windows.Forms.Label lblBudgetDescr;
        /// <summary>
        /// Assigned in OnLoad from WHSSettings.GetInstance and null until then, so every handler
        /// that touches it needs the control loaded first.
        /// </summary>
        private WHSSettings settings;
        /// <summary>
        /// The IIS web sites and their ports, created in OnLoad. Its Port objects are listed in
        /// ddlPorts, and some are renamed in place by cbxLegalStuff_CheckedChanged.
        /// </summary>
        private IISWebSites websites;

        private void ArcHoundSettings_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Signed shows the terms as already accepted with only the close button, so this only lets
        /// the user reread them; the result is ignored.
        /// </summary>
        private void btnDisclaimer_Click(object sender, EventArgs e)
        {
            Disclaimer disclaimer = new Disclaimer {
                Signed = true
            };
            disclaimer.ShowDialog();
        }

        private void btnLicensing_Click(object sender, EventArgs e)
        {
            // LicenseDlg shares this tab's settings object. The restart note appears only if at
            // least one code was applied successfully while the dialog was open.
            LicenseDlg dlg = new LicenseDlg(this.settings);
            dlg.ShowDialog();
            if (dlg.fRefreshAfterClose)
            {
                new RebootAfterLicense().ShowDialog();
            }
        }

        private void btnSetCategoriesLanguage_Click(object sender, EventArgs e)
        {
            CategoryLanguagesText languagesText = new CategoryLanguagesText();
            // Matched by substring of the selected text: an entry containing EN- turns the
            // categories to English, one containing DE- turns them to German, and with no
            // selection or neither prefix nothing happens.
            if (this.ddlDefaultCategoryLanguage.Text.IndexOf("EN-") >= 0)
            {
                languagesText.TranslateGermanToEnglish();
            }
            else if (this.ddlDefaultCategoryLanguage.Text.IndexOf("DE-") >= 0)
            {
                languagesText.TranslateEnglishToGerman();
            }
        }

        /// <summary>
        /// Runs the command typed in tbxOut and replaces it with the result. The commands are get
        /// enum &lt;a&gt;, get website &lt;number&gt;, get websites, get property &lt;a&gt;
        /// &lt;b&gt;, get propertytype &lt;a&gt; &lt;b&gt;, and use &lt;server&gt; or use default.
        /// Any other text is left as it was.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            // Collapses short runs of spaces so that splitting on single spaces finds the
            // arguments; for example, get, three spaces, enum, two spaces, x becomes get enum x
            // and splits to get, enum, x.
            string stText = this.tbxOut.Text.Replace("   ", " ").Replace("  ", " ");
            try
            {
                ArcHoundIIS iis = new ArcHoundIIS();
                // Only the command word is lowercased for matching; arguments keep their case. A
                // missing argument makes the indexing throw, and a non-numeric website number
                // makes int.Parse throw; both end up as the exception message in tbxOut.
                if (stText.ToLower().IndexOf("get ") == 0)
                {
                    char[] separator = new char[] { ' ' };
                    string stSubCommand = stText.Split(separator)[1].ToLower();
                    switch (stSubCommand)
                    {
                        case "enum":
                            stText = iis.Enumerate(stText.Split(separator)[2]);
                            // A multiline TextBox breaks lines only on \r\n, so bare \n in the
                            // result is widened.
                            stText = stText.Replace("\n", "\r\n");
                            break;
                        case "website":
                            stText = iis.EnumerateWebsite(int.Parse(stText.Split(separator)[2]));
                            stText = stText.Replace("\n", "\r\n");
                            break;
                        case "websites":
                            stText = iis.EnumerateWebW3SVC();
                            stText = stText.Replace("\n", "\r\n");
                            break;
                        case "property":
                            // Property values come back separated by semicolons, and each is put
                            // on its own line. The propertytype form passes true and shows the
                            // result unchanged.
                            stText = iis.GetProperty(stText.Split(separator)[2], stText.Split(separator)[3], false).Replace("\n", "\r\n").Replace(";", "\r\n");
                            break;
                        case "propertytype":
                            stText = iis.GetProperty(stText.Split(separator)[2], stText.Split(separator)[3], true);
                            break;
                    }
                }
                if (stText.ToLower().IndexOf("use ") == 0)
                {
                    char[] separator = new char[] { ' ' };
                    string stUseServer = stText.Split(separator)[1].ToLower();
                    string stServerNameAndPort = "";
                    // Lowercases the server text and rewrites the local host on port 80 to
                    // default. As a result, use default and use followed by the local host name
                    // with :80 both end with WHSSettings.stLocalHost as the server name and port.
                    stUseServer = stUseServer.Replace(WHSSettings.stLocalHost + ":80", "default");
                    if (stUseServer == "default")
                    {
                        stServerNameAndPort = WHSSettings.stLocalHost;
                    }
                    else
                    {
                        stServerNameAndPort = stUseServer;
                    }
                    // The server name is set before the handshake so that the handshake targets
                    // it. The static fSettingsServerNameOK records the outcome either way, but
                    // only a server that answered is saved to the registry, so a failed try keeps
                    // the stored one.
                    this.settings.SetServerNameAndPort(stServerNameAndPort);
                    bool fOnline = this.settings.HandshakeWithTheServer(null);
                    stText = fOnline ? "Online" : "Not Found";
                    WHSSettings.fSettingsServerNameOK = fOnline;
                    if (fOnline)
                    {
                        this.settings.registry.WebServiceNameAndPort = stServerNameAndPort;
                    }
                }
            }
            catch (Exception exception)
            {
                stText = exception.Message;
            }
            // An empty result, such as pressing the button with an empty box, lists every IIS web
            // port as name:port lines instead.
            if (stText.Length == 0)
            {
                foreach (IISWebSites.Port port in this.websites.WebPorts)
                {
                    stText = stText + port.Name + ":" + port.PortNum + "\r\n";
                }
            }
            this.tbxOut.Text = stText;
        }

        private void cbxDiagnostics_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight to settings on every change, including the assignment in OnLoad,
            // which stores back the value it just read.
            this.settings.DetailedDiagnostics = this.cbxDiagnostics.Checked;
        }

        private void cbxLegalStuff_CheckedChanged(object sender, EventArgs e)
        {
            // Checking requires an accepted disclaimer. If none is stored, the Disclaimer dialog
            // opens with UserAgreement false, so closing it without Accept counts as declining;
            // the answer is saved either way.
            if (this.cbxLegalStuff.Checked)
            {
                bool fDisclaimerAccepted = this.settings.DisclaimerAccepted;
                string stServerNameAndPort = this.settings.registry.WebServiceNameAndPort;
                if (!fDisclaimerAccepted)
                {
                    Disclaimer disclaimer = new Disclaimer {
                        UserAgreement = fDisclaimerAccepted
                    };
                    disclaimer.ShowDialog();
                    fDisclaimerAccepted = disclaimer.UserAgreement;
                    this.settings.DisclaimerAccepted = fDisclaimerAccepted;
                    if (!fDisclaimerAccepted)
                    {
                        // Unchecking here raises this handler again on the else branch, which
                        // clears the stored acceptance, the port list and the command box. Back in
                        // this call fDisclaimerAccepted is false, so the list is not filled and
                        // the final lines disable the tools.
                        this.cbxLegalStuff.Checked = false;
                    }
                }
                if (fDisclaimerAccepted)
                {
                    string machineName = Environment.MachineName;
                    this.ddlPorts.Items.Clear();
                    // The list always starts with a blank Port entry.
                    this.ddlPorts.Items.Add(new IISWebSites.Port("", ""));
                    foreach (IISWebSites.Port port in this.websites.WebPorts)
                    {
                        // Ports with an empty Name are renamed to the local host name on the
                        // websites object itself, so the port listing in btnTest_Click shows that
                        // name too.
                        if (port.Name.Length == 0)
                        {
                            port.Name = WHSSettings.stLocalHost;
                            this.ddlPorts.Items.Add(port);
                        }
                    }
                    // Every port now named as the local host, including those just renamed, gets a
                    // second entry with the same port number and this computer's name. For
                    // example, one local host port gives two entries besides the blank one.
                    foreach (IISWebSites.Port port in this.websites.WebPorts)
                    {
                        if (port.Name == WHSSettings.stLocalHost)
                        {
                            this.ddlPorts.Items.Add(new IISWebSites.Port(port.PortNum, machineName));
                        }
                    }
                    // Compares each entry's string form with the stored WebServiceNameAndPort, and
                    // the last match wins. Setting SelectedItem raises
                    // ddlPorts_SelectedIndexChanged, which puts a use command for that entry into
                    // tbxOut.
                    foreach (object current in this.ddlPorts.Items)
                    {
                        if ((current is IISWebSites.Port) && (current.ToString() == stServerNameAndPort))
                        {
                            this.ddlPorts.SelectedItem = current;
                        }
                    }
                }
            }
            else
            {
                // Unchecking withdraws acceptance, so the next check shows the disclaimer again.
                this.settings.DisclaimerAccepted = false;
                this.ddlPorts.Items.Clear();
                this.tbxOut.Text = "";
            }
            // The tools follow the box's final state, which the decline path above may have reset
            // to unchecked.
            this.tbxOut.Enabled = this.cbxLegalStuff.Checked;
            this.btnTest.Enabled = this.cbxLegalStuff.Checked;
            this.ddlPorts.Enabled = this.cbxLegalStuff.Checked;
            this.btnDisclaimer.Enabled = this.cbxLegalStuff.Checked;
        }

        private void cbxUseServerName_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void ddlPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only prefills the command from the entry's string form; nothing changes until
            // btnTest is pressed.
            this.tbxOut.Text = "use " + this.ddlPorts.SelectedItem;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(ArcHoundSettings));
            this.lblTitle = new System.Windows.Forms.Label();
            this.gbxTitle = new GroupBox();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new GroupBox();
            this.cbxTrackChanges = new CheckBox();
            this.tbxDataFolder = new TextBox();
            this.tbxCacheFolder = new TextBox();
            this.tbxHistoryFolder = new TextBox();
            this.tbxVaultFolder = new TextBox();
            this.btnLicensing = new Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbxDiagnostics = new CheckBox();
            this.btnTest = new Button();
            this.tbxOut = new TextBox();
            this.panel4 = new Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.pictureBox2 = new PictureBox();
            this.ddlPorts = new ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new GroupBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.cbxLegalStuff = new CheckBox();
            this.btnDisclaimer = new Button();
            this.label26 = new System.Windows.Forms.Label();
            this.ddlDefaultCategoryLanguage = new ComboBox();
            this.btnSetCategoriesLanguage = new Button();
            this.lblBudgetDescr = new System.Windows.Forms.Label();
            this.panel4.SuspendLayout();
            ((ISupportInitialize) this.pictureBox2).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.ForeColor = SystemColors.ControlText;
            this.lblTitle.Name = "lblTitle";
            this.gbxTitle.FlatStyle = FlatStyle.Flat;
            manager.ApplyResources(this.gbxTitle, "gbxTitle");
            this.gbxTitle.ForeColor = SystemColors.ControlText;
            this.gbxTitle.Name = "gbxTitle";
            this.gbxTitle.TabStop = false;
            manager.ApplyResources(this.label1, "label1");
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = SystemColors.ControlText;
            this.label1.Name = "label1";
            this.groupBox3.BackColor = Color.Transparent;
            this.groupBox3.FlatStyle = FlatStyle.Flat;
            manager.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.ForeColor = SystemColors.ControlText;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            this.cbxTrackChanges.BackColor = Color.Transparent;
            this.cbxTrackChanges.Checked = true;
            this.cbxTrackChanges.CheckState = CheckState.Checked;
            this.cbxTrackChanges.ForeColor = SystemColors.ControlText;
            manager.ApplyResources(this.cbxTrackChanges, "cbxTrackChanges");
            this.cbxTrackChanges.Name = "cbxTrackChanges";
            this.cbxTrackChanges.UseVisualStyleBackColor = false;
            this.tbxDataFolder.ForeColor = SystemColors.ControlText;
            manager.ApplyResources(this.tbxDataFolder, "tbxDataFolder");
            this.tbxDataFolder.Name = "tbxDataFolder";
            this.tbxDataFolder.ReadOnly = true;
            this.tbxCacheFolder.ForeColor = SystemColors.ControlText;
            manager.ApplyResources(this.tbxCacheFolder, "tbxCacheFolder");
            this.tbxCacheFolder.Name = "tbxCacheFolder";
            this.tbxCacheFolder.ReadOnly = true;
            this.tbxHistoryFolder.ForeColor = SystemColors.ControlText;
            manager.ApplyResources(this.tbxHistoryFolder, "tbxHistoryFolder");
            this.tbxHistoryFolder.Name = "tbxHistoryFolder";
            this.tbxHistoryFolder.ReadOnly = true;
            this.tbxVaultFolder.ForeColor = SystemColors.ControlText;
            manager.ApplyResources(this.tbxVaultFolder, "tbxVaultFolder");
            this.tbxVaultFolder.Name = "tbxVaultFolder";
            this.tbxVaultFolder.ReadOnly = true;
            manager.ApplyResources(this.btnLicensing, "btnLicensing");
            this.btnLicensing.Name = "btnLicensing";
            this.btnLicensing.UseVisualStyleBackColor = true;
            this.btnLicensing.Click += new EventHandler(this.btnLicensing_Click);
            manager.ApplyResources(this.label2, "label2");
            this.label2.BackColor = Color.Transparent;
            this.label2.ForeColor = SystemColors.ControlText;
            this.label2.Name = "label2";
            manager.ApplyResources(this.label3, "label3");
            this.label3.BackColor = Color.Transparent;
            this.label3.ForeColor = SystemColors.ControlText;
            this.label3.Name = "label3";
            manager.ApplyResources(this.label4, "label4");
            this.label4.BackColor = Color.Transparent;
            this.label4.ForeColor = SystemColors.ControlText;
            this.label4.Name = "label4";
            manager.ApplyResources(this.label5, "label5");
            this.label5.BackColor = Color.Transparent;
            this.label5.ForeColor = SystemColors.ControlText;
            this.label5.Name = "label5";
            this.cbxDiagnostics.AutoEllipsis = true;
            manager.ApplyResources(this.cbxDiagnostics, "cbxDiagnostics");
            this.cbxDiagnostics.Name = "cbxDiagnostics";
            this.cbxDiagnostics.UseVisualStyleBackColor = true;
            this.cbxDiagnostics.CheckedChanged += new EventHandler(this.cbxDiagnostics_CheckedChanged);
            manager.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new EventHandler(this.btnTest_Click);
            manager.ApplyResources(this.tbxOut, "tbxOut");
            this.tbxOut.Name = "tbxOut";
            this.panel4.BackgroundImage = Resources.DevxBlueGrad;
            this.panel4.Controls.Add(this.label8);
            this.panel4.Controls.Add(this.pictureBox2);
            manager.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            manager.ApplyResources(this.label8, "label8");
            this.label8.BackColor = Color.Transparent;
            this.label8.ForeColor = Color.Navy;
            this.label8.Name = "label8";
            this.pictureBox2.BackColor = Color.Transparent;
            this.pictureBox2.Image = Resources.DatabaseInfo;
            manager.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new EventHandler(this.pictureBox2_Click);
            this.ddlPorts.AutoCompleteMode = AutoCompleteMode.Suggest;
            manager.ApplyResources(this.ddlPorts, "ddlPorts");
            this.ddlPorts.FormattingEnabled = true;
            this.ddlPorts.Name = "ddlPorts";
            this.ddlPorts.SelectedIndexChanged += new EventHandler(this.ddlPorts_SelectedIndexChanged);
            manager.ApplyResources(this.label6, "label6");
            this.label6.BackColor = Color.Transparent;
            this.label6.ForeColor = SystemColors.ControlText;
            this.label6.Name = "label6";
            this.groupBox1.FlatStyle = FlatStyle.Flat;
            manager.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = SystemColors.ControlText;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            manager.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            this.cbxLegalStuff.AutoEllipsis = true;
            manager.ApplyResources(this.cbxLegalStuff, "cbxLegalStuff");
            this.cbxLegalStuff.Name = "cbxLegalStuff";
            this.cbxLegalStuff.UseVisualStyleBackColor = true;
            this.cbxLegalStuff.CheckedChanged += new EventHandler(this.cbxLegalStuff_CheckedChanged);
            manager.ApplyResources(this.btnDisclaimer, "btnDisclaimer");
            this.btnDisclaimer.Name = "btnDisclaimer";
            this.btnDisclaimer.UseVisualStyleBackColor = true;
            this.btnDisclaimer.Click += new EventHandler(this.btnDisclaimer_Click);
            manager.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            this.ddlDefaultCategoryLanguage.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.ddlDefaultCategoryLanguage.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.ddlDefaultCategoryLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ddlDefaultCategoryLanguage.FormattingEnabled = true;
            this.ddlDefaultCategoryLanguage.Items.AddRange(new object[] { manager.GetString("ddlDefaultCategoryLanguage.Items"), manager.GetString("ddlDefaultCategoryLanguage.Items1") });
            manager.ApplyResources(this.ddlDefaultCategoryLanguage, "ddlDefaultCategoryLanguage");
            this.ddlDefaultCategoryLanguage.Name = "ddlDefaultCategoryLanguage";
            manager.ApplyResources(this.btnSetCategoriesLanguage, "btnSetCategoriesLanguage");
            this.btnSetCategoriesLanguage.Name = "btnSetCategoriesLanguage";
            this.btnSetCategoriesLanguage.UseVisualStyleBackColor = true;
            this.btnSetCategoriesLanguage.Click += new EventHandler(this.btnSetCategoriesLanguage_Click);
            manager.ApplyResources(this.lblBudgetDescr, "lblBudgetDescr");
            this.lblBudgetDescr.BackColor = Color.Transparent;
            this.lblBudgetDescr.ForeColor = SystemColors.ControlText;
            this.lblBudgetDescr.Name = "lblBudgetDescr";
            manager.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.lblBudgetDescr);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.ddlDefaultCategoryLanguage);
            this.Controls.Add(this.btnSetCategoriesLanguage);
            this.Controls.Add(this.btnDisclaimer);
            this.Controls.Add(this.cbxLegalStuff);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ddlPorts);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.tbxOut);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.cbxDiagnostics);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnLicensing);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.cbxTrackChanges);
            this.Controls.Add(this.tbxDataFolder);
            this.Controls.Add(this.tbxCacheFolder);
            this.Controls.Add(this.tbxHistoryFolder);
            this.Controls.Add(this.tbxVaultFolder);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.gbxTitle);
            base.DoubleBuffered = true;
            base.Name = "ArcHoundSettings";
            base.Load += new EventHandler(this.ArcHoundSettings_Load);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((ISupportInitialize) this.pictureBox2).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Order matters: settings and websites must exist before cbxLegalStuff.Checked is
            // assigned. A true value raises its handler, which reads both and fills ddlPorts
            // without showing the disclaimer. If the box is already unchecked, a false value
            // raises nothing.
            base.OnLoad(e);
            this.settings = WHSSettings.GetInstance("causecrash");
            string stVaultFolder = this.settings.GetArchivesLocation();
            this.tbxVaultFolder.Text = stVaultFolder;
            // The history folder is a subfolder of the vault; for example, a vault V gives V, a
            // backslash, then CommonServerRegistry.stHistorySubFolder.
            this.tbxHistoryFolder.Text = stVaultFolder + @"\" + CommonServerRegistry.stHistorySubFolder;
            this.tbxCacheFolder.Text = this.settings.registry.GetCacheFolder();
            this.tbxDataFolder.Text = this.settings.WebSvcReg.stDatabasePathValue;
            this.websites = new IISWebSites();
            this.cbxLegalStuff.Checked = this.settings.DisclaimerAccepted;
            this.cbxDiagnostics.Checked = this.settings.DetailedDiagnostics;
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Clicking the database image reopens the closing notes of the install.
            new FinalThoughts().ShowDialog();
        }
    }
}
