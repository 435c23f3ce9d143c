using System;
using System.Windows.Forms;

namespace PritaVan.Tests
{
    /// <summary>
    /// Test helper: answers the dialogs an installer shows as its user would, from a timer that ticks in
    /// the dialog's own message loop: in a list it selects the shared folder stShare, then it clicks the
    /// button stAnswer ("Yes" or "No" to a question) or OK. Mono's message box is a form of its own with
    /// such buttons.
    /// </summary>
    public class DialogAnswers : IDisposable
    {
        public string stShare;
        public string stAnswer;
        protected Timer timer = new Timer();

        public DialogAnswers(string stShare, string stAnswer)
        {
            this.stShare = stShare;
            this.stAnswer = stAnswer;
            timer.Interval = 100;
            timer.Tick += Answer;
            timer.Start();
        }

        protected void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms)
            {
                Button btnAnswer = null;
                foreach (Control control in form.Controls)
                {
                    if (control is ListBox)
                        ((ListBox)control).SelectedIndex = ((ListBox)control).FindString(stShare);
                    if (control is Button && (control.Text == stAnswer || control.Text == "OK"))
                        btnAnswer = (Button)control;
                }
                if (form.Visible && btnAnswer != null)
                {
                    btnAnswer.PerformClick();
                    return;
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
