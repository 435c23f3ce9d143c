using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.HomeServer.Extensibility;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
	/// <summary>
	/// Entry point for the server console's main tab: it creates the one WHSSettings of the
	/// add-in and the tab control showing the archive figures.
	/// </summary>
	public class HomeServerTabExtender : IConsoleTab
	{
		private ArcHoundTab tabControl;
		private IConsoleServices services;
		public HomeServerTabExtender(int width, int height, IConsoleServices consoleServices)
		{
			WHSSettings settings = new WHSSettings();
			tabControl = new ArcHoundTab(settings);
			tabControl.SetBounds(0, 0, width, height);
			services = consoleServices;
		}
		public Control TabControl
		{
			get
			{
				return tabControl;
			}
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
            get { return Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Properties.Resources.DA2010d.ToBitmap(); }
        }

        /// <summary>
        /// False means no help is shown for this tab.
        /// </summary>
        public bool GetHelp()
        {
            return false;
        }
	}
}
