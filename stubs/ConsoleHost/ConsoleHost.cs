// Stand-in for the Windows Home Server console: it does the console's part for the add-in and no more.
// It creates the add-in's main tab extender (which makes WHSSettings) and then its settings tab extender,
// each with a width, a height and an IConsoleServices, and shows their TabControls as two tabs of one window.
// Start it from the web service's run folder, under a display.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.HomeServer.Extensibility;
using Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;

namespace Stubs
{
	public class ConsoleHost : IConsoleServices
	{
		const int nWidth = 760;
		const int nHeight = 540;

		[STAThread]
		public static void Main()
		{
			ConsoleHost services = new ConsoleHost();
			IConsoleTab mainTab = new HomeServerTabExtender(nWidth, nHeight, services);
			IConsoleTab settingsTab = new HomeServerSettingsExtender(nWidth, nHeight, services);

			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			foreach (IConsoleTab tab in new IConsoleTab[] { mainTab, settingsTab })
			{
				TabPage page = new TabPage(tab.TabText);
				page.Controls.Add(tab.TabControl);
				tabs.TabPages.Add(page);
			}

			Form console = new Form();
			console.Text = "Windows Home Server Console";
			console.ClientSize = new Size(nWidth + 8, nHeight + 26);
			console.Controls.Add(tabs);
			Application.Run(console);
		}
	}
}
