/*
 * Adds a settings page to the home server console. HomeServerSettingsExtender builds a
 * DASettingsControl at the size it is given and returns it as TabControl. The tab's GUID and title
 * come from WHSSettings and its icon from the project resources. DASettingsControl is a panel with
 * a sunken-border inner panel of the same bounds, which hosts an ArcHoundSettings control.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Microsoft.HomeServer.Extensibility;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    class DASettingsControl : Panel
    {
        public DASettingsControl(int width, int height)
        {
            this.SetBounds(0, 0, width, height);
            Panel formPanel = new Panel();
            formPanel.BorderStyle = BorderStyle.Fixed3D;
            formPanel.SetBounds(0, 0, width, height);
            formPanel.Parent = this;

            ArcHoundSettings arcSettings = new ArcHoundSettings();
            formPanel.Controls.Add(arcSettings);

        }

        private void InitializeComponent() 
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
	public class HomeServerSettingsExtender : ISettingsTab, IConsoleTab
	{
		private DASettingsControl tabControl;
		private IConsoleServices services;
		public HomeServerSettingsExtender(int width, int height,IConsoleServices consoleServices)
		{
			tabControl = new DASettingsControl(width, height);
			services = consoleServices;
		}
		public Control TabControl
		{
			get
			{
				return tabControl;
			}
		}
		/// <summary>
		/// Returns false and does nothing else, so nothing is saved when this is called.
		/// </summary>
		public bool Commit()
		{
            return false;
		}

        public Guid SettingsGuid
        {
            get { return WHSSettings.AppGuid; }
        }

        public string TabText
        {
            get { return WHSSettings.stProductTitle; }
        }
        public Bitmap TabImage
        {
            // Each get converts the icon resource into a new Bitmap.
            get { return Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.DA2010d.ToBitmap(); }
        }

        public bool GetHelp()
        {
            return false;
        }

 	}


}
