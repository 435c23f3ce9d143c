/*
 * Checks two console add-in pieces in isolation: the tab-separated line a WHSShare prints and
 * IntlDlg's English check from the Version text set on it.
 */
extern alias ConsoleAddIn;

using ConsoleAddIn::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
using ConsoleAddIn::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.View;
using Xunit;

namespace PritaVan.Tests
{
    public class ConsoleAddInTests
    {
        [Fact]
        public void SharedFolderLineHasNameDescriptionAndPathColumns()
        {
            WHSShare share = new WHSShare("Software", @"D:\shares\Software", "Programs to install");

            // The columns come out as name, description, path, which is not the constructor's
            // argument order of name, path, description.
            Assert.Equal(new[] { "Software", "Programs to install", @"D:\shares\Software" }, share.ToString().Split('\t'));
        }

        [Fact]
        public void LanguageCheckTellsEnglishFromGerman()
        {
            IntlDlg dlg = new IntlDlg();
            dlg.Version = "English (United States)";
            Assert.True(dlg.fEnglish);

            dlg.Version = "German (Germany)";
            Assert.False(dlg.fEnglish);
        }
    }
}
