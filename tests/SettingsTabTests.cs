/*
 * Drives the console add-in's settings tab the way a user would, inside a shown form, against the
 * fixture's running service. Each test calls Open, which hands new add-in settings to that service
 * and shows a tab. The test then sets control values and clicks buttons found by control name, and
 * checks the settings, the registry and the metabase file. A click that opens a modal dialog
 * blocks inside PerformClick, so Answer must be armed before the click. The extern alias keeps the
 * add-in assembly's types under their own root.
 */
extern alias ConsoleAddIn;

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ConsoleAddIn::ArcHound.Controls;
using ConsoleAddIn::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
using PritaVan.Common;
using Xunit;

namespace PritaVan.Tests
{
    /// <summary>
    /// The console's settings tab (ArcHoundSettings) against the running service and the metabase its
    /// start seeded, through the tab's own controls.
    /// </summary>
    [Collection("Service")]
    public class SettingsTabTests
    {
        /// <summary>
        /// The port is taken from the fixture's URL, so the tab is always pointed at the service
        /// these tests share.
        /// </summary>
        int nPort;
        string stHostAndPort;
        /// <summary>
        /// Each Open replaces this field, so assertions always read the settings of the most
        /// recently opened tab.
        /// </summary>
        WHSSettings settings;

        public SettingsTabTests(ServiceFixture fixture)
        {
            nPort = new Uri(fixture.stUrl).Port;
            stHostAndPort = "localhost:" + nPort;
        }

        // the add-in's settings, hand-shaken with the test's service, and the settings tab shown on them
        ArcHoundSettings Open(bool fDisclaimerAccepted)
        {
            settings = new WHSSettings();
            settings.SetServerNameAndPort(stHostAndPort);
            // The handshake must succeed before the tab is shown; a null argument is passed
            // through as given.
            Assert.True(settings.HandshakeWithTheServer(null));
            settings.DisclaimerAccepted = fDisclaimerAccepted;

            ArcHoundSettings tab = new ArcHoundSettings();
            // The tab is hosted in a shown form so its controls are created and their events run.
            Form form = new Form();
            form.Controls.Add(tab);
            form.Show();
            return tab;
        }

        // answers the next modal dialog once it shows
        static void Answer(Action<Form> answer)
        {
            // onIdle starts as null so the delegate can refer to itself and unsubscribe.
            EventHandler onIdle = null;
            onIdle = delegate
            {
                // Application.Idle fires while the modal dialog's message loop waits, and the
                // first open form that is modal is taken as the dialog.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
                if (dialog != null)
                {
                    // The handler is removed before answering, so one Answer handles exactly one
                    // dialog.
                    Application.Idle -= onIdle;
                    answer(dialog);
                }
            };
            Application.Idle += onIdle;
        }

        static void Click(Control parent, string stButton)
        {
            ((Button)parent.Controls[stButton]).PerformClick();
        }

        string Test(ArcHoundSettings tab, string stCommand)
        {
            // tbxOut takes the command before the click and holds the reply after it.
            tab.Controls["tbxOut"].Text = stCommand;
            Click(tab, "btnTest");
            return tab.Controls["tbxOut"].Text;
        }

        [Fact]
        public void DiagnosticsSwitchIsStoredAndReadBack()
        {
            ((CheckBox)Open(false).Controls["cbxDiagnostics"]).Checked = true;
            // A fresh tab must show the value set on the previous one, so the switch goes through
            // stored settings and not just the control.
            Assert.True(((CheckBox)Open(false).Controls["cbxDiagnostics"]).Checked);

            ((CheckBox)Open(false).Controls["cbxDiagnostics"]).Checked = false;
            Assert.False(((CheckBox)Open(false).Controls["cbxDiagnostics"]).Checked);
        }

        [Fact]
        public void DisclaimerGuardsTheWebPortsOfTheMetabase()
        {
            // the second web site bound to an IP address, on the next port
            string stMetabase = File.ReadAllText("IISMetabase.xml");
            File.WriteAllText("IISMetabase.xml", Regex.Replace(stMetabase, "(Home Server Web Site</Property>\\s*<Property Name=\"ServerBindings\">)[^<]*", "${1}127.0.0.1:" + (nPort + 1) + ":"));
            ArcHoundSettings tab = Open(false);
            File.WriteAllText("IISMetabase.xml", stMetabase);
            CheckBox cbxLegalStuff = (CheckBox)tab.Controls["cbxLegalStuff"];
            ComboBox ddlPorts = (ComboBox)tab.Controls["ddlPorts"];
            // With the disclaimer not accepted, the test button stays disabled.
            Assert.False(tab.Controls["btnTest"].Enabled);

            // Declining the dialog leaves the box unchecked, the disclaimer unaccepted and the
            // port list empty.
            Answer(dialog => Click(dialog, "btnDecline"));
            cbxLegalStuff.Checked = true;
            Assert.False(cbxLegalStuff.Checked);
            Assert.False(settings.DisclaimerAccepted);
            Assert.Empty(ddlPorts.Items);
            Assert.False(tab.Controls["btnTest"].Enabled);

            Answer(dialog => Click(dialog, "btnAccept"));
            cbxLegalStuff.Checked = true;
            Assert.True(settings.DisclaimerAccepted);
            // Once accepted, the list holds the service's own port under both localhost and the
            // machine name, plus the rewritten binding on the next port.
            Assert.Contains(stHostAndPort, ddlPorts.Items.Cast<object>().Select(port => port.ToString()));
            Assert.Contains(Environment.MachineName + ":" + nPort, ddlPorts.Items.Cast<object>().Select(port => port.ToString()));
            Assert.Contains("localhost:" + (nPort + 1), ddlPorts.Items.Cast<object>().Select(port => port.ToString()));
            Assert.True(tab.Controls["btnTest"].Enabled);

            cbxLegalStuff.Checked = false;
            // Unchecking the disclaimer clears the list again.
            Assert.Empty(ddlPorts.Items);
        }

        [Fact]
        public void UseHostAndPortKeepsOnlyAServerThatAnswers()
        {
            ArcHoundSettings tab = Open(true);
            string stKept = settings.registry.WebServiceNameAndPort;

            // Port 0 asks the system for a free port, and stopping the listener leaves nothing on
            // it, so "use" finds no server there.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string stNobody = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.Equal("Not Found", Test(tab, "use " + stNobody));
            // The refused address is not stored; the registry keeps the value it had before.
            Assert.Equal(stKept, settings.registry.WebServiceNameAndPort);

            Assert.Equal("Online", Test(tab, "use " + stHostAndPort));
            Assert.Equal(stHostAndPort, settings.registry.WebServiceNameAndPort);
        }

        [Fact]
        public void TestBoxShowsTheMetabase()
        {
            ArcHoundSettings tab = Open(true);
            string stBinding = ":" + nPort + ":";

            // The website listing shows the binding ":port:" between tab characters with its type.
            Assert.Contains("ServerBindings =\t" + stBinding + " \t(System.String)", Test(tab, "get website 1"));
            Assert.Equal(stBinding + "\r\n", Test(tab, "get property IIS://localhost/W3SVC/1 ServerBindings"));
        }

        [Fact]
        public void LicenceDialogRefusesCodesThatAreNotThisServers()
        {
            Open(false);
            // The licence dialog works on the settings from Open, which still has the disclaimer
            // unaccepted.
            LicenseDlg dlg = new LicenseDlg(settings);
            dlg.Show();

            // A correctly sealed server code for another fingerprint, so the dialog refuses it as
            // not belonging to this server.
            Customer foreign = new Customer(Handle.SWFam.WHS, Handle.HSType.HEY, "/0123456789ABCDEF");
            foreign.swtype = Handle.SWType.Server;
            foreign.licstat = Customer.LicStat.NOOP;
            foreign.lictype = Customer.LicType.TEMP_LIC_15;
            foreign.Dokie(DateTime.Now);

            foreach (string stCode in new[] { "NOT-A-LICENCE-CODE", foreign.ToString() })
            {
                dlg.Controls["tbxLicenseCode"].Text = stCode;
                // Each Apply shows a modal message that Answer closes, and a refused code leaves
                // fRefreshAfterClose false.
                Answer(dialog => dialog.Close());
                Click(dlg, "btnApply");
                Assert.False(dlg.fRefreshAfterClose);
            }
        }

        [Fact]
        public void LanguageSwitchRenamesTheDefaultCategoriesBothWays()
        {
            ArcHoundSettings tab = Open(false);
            // This category's name matches no default, so it must survive both renames unchanged.
            Assert.True(settings.Run("INSERT INTO Categories (CategoryName) VALUES ('Tax Records 2009')"));
            ComboBox ddlLanguage = (ComboBox)tab.Controls["ddlDefaultCategoryLanguage"];

            // The local function selects a language, applies it, and reads every category name
            // back from the database.
            string[] RenameTo(int nLanguage)
            {
                ddlLanguage.SelectedIndex = nLanguage;
                Click(tab, "btnSetCategoriesLanguage");
                return settings.GetTable("SELECT CategoryName FROM Categories").Rows.Cast<DataRow>().Select(row => (string)row[0]).ToArray();
            }

            // Index 1 turns the default names into the German list, with no English default left.
            string[] rgstNames = RenameTo(1);
            Assert.Subset(rgstNames.ToHashSet(), CategoryLanguagesText.rgstGerman.ToHashSet());
            Assert.Empty(rgstNames.Intersect(CategoryLanguagesText.rgstEnglish));
            Assert.Contains("Tax Records 2009", rgstNames);

            // Index 0 turns them back to English, with no German default left.
            rgstNames = RenameTo(0);
            Assert.Subset(rgstNames.ToHashSet(), CategoryLanguagesText.rgstEnglish.ToHashSet());
            Assert.Empty(rgstNames.Intersect(CategoryLanguagesText.rgstGerman));
        }
    }
}
