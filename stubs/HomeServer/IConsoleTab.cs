// Stand-in for the Windows Home Server console's tab interface: what the console asks of an add-in's tab.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.HomeServer.Extensibility
{
    public interface IConsoleTab
    {
        Control TabControl { get; }
        string TabText { get; }
        Bitmap TabImage { get; }
        Guid SettingsGuid { get; }
        bool GetHelp();
    }
}
