/*
 * Shows modal message boxes owned by a form, all with the same title. AskQuestion returns true
 * only for Yes, and PopupMessage returns true when OK closes the box. The owner is repainted
 * before and after each box so it does not show stale content.
 */
using System.Windows.Forms;

namespace PritaVan.Common
{
    public class Popup
    {
        protected Control ctl;
        protected string stTitle = "";

        public Popup(Form myCtl, string title)
        {
            ctl = myCtl;
            stTitle = title;
        }

        public bool AskQuestion(string stQuestion)
        {
            ctl.Update();

            bool fResult = MessageBox.Show(ctl, stQuestion,
                stTitle,
                MessageBoxButtons.YesNo) == DialogResult.Yes;

            ctl.Update();

            return fResult;
        }

        public bool PopupMessage(string stMessage)
        {
            ctl.Update();

            bool fResult = MessageBox.Show(ctl, stMessage,
                stTitle,
                MessageBoxButtons.OK) == DialogResult.OK;

            ctl.Update();

            return fResult;
        }

    }
}
