/*
 * Part of the settings user control. The constructor loads translated text into the shared
 * WHSSettings strings, then builds the designer layout, then repaints the control on every resize.
 */
using System;
using System.Windows.Forms;

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound
{
    public enum BudgetUnit { Years, Months, Clients };

    public partial class ArcHoundSettings : UserControl
    {
        private bool fDrawHorizontal = true;

        private int nCustPerYear = 0;
        private int nCustPerMonth = 0;

        private int nEmpPerYear = 0;
        private int nEmpPerMonth = 0;

        private int nBudget = 0;

        public ArcHoundSettings()
        {

            // This runs before InitializeComponent, so text read from WHSSettings.Instance.TxText
            // after this point is already translated. That includes the summary formats a Backup
            // copies when it is built.
            WHSSettings.Instance.TxText.LoadFromResources(WHSFormStrings.ResourceManager);

            InitializeComponent();

            this.lblBudgetDescr.Text = "Monthly Budget ($):_";

            // On screen resize, update the screen
            this.Resize += new EventHandler(delegate(object sender, EventArgs args)
            {
                Invalidate();
            });

        }


    }

}
