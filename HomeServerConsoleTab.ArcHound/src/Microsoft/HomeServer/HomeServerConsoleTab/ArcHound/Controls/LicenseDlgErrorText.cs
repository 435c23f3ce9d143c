/*
 * A user control whose labels take localized text from resources and whose properties return that
 * text.
 */
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls
{
    public partial class LicenseDlgErrorText : System.Windows.Forms.UserControl
    {
        public LicenseDlgErrorText()
        {
            // Creates the labels that every text property reads from.
            InitializeComponent();
        }
    }
}
