/*
 * Shows one statistic as a row of two labels: a category name that stretches with the control's
 * width and a bold value pinned to its right edge. The parameterless constructor leaves the
 * designer's sample text, while the two-string constructor builds the same labels and then
 * overwrites their text.
 */
#region Using Directives

using System.Drawing;
using System.Windows.Forms;

#endregion Using Directives

namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls
{
    /// <summary>
    /// Control for displaying statistics
    /// </summary>
    public class CategoryStatsItem : UserControl
    {
        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Value label, anchored top-right so it stays at the right edge when the row is resized.
        /// </summary>
        private System.Windows.Forms.Label lblStatNum1;
        /// <summary>
        /// Category label, anchored left and right so it takes up width changes, with AutoEllipsis
        /// trimming long names.
        /// </summary>
        private System.Windows.Forms.Label lblStat1;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Create category stats item, use this constructor for the Visual Designer
        /// </summary>
        public CategoryStatsItem()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Dynamically create control for stats
        /// </summary>
        /// <param name="stCategory">Name of Category</param>
        /// <param name="stNum">Value</param>
        public CategoryStatsItem(
            string stCategory,
            string stNum)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Protect against null error
            if (string.IsNullOrEmpty(stNum))
            {
                // A null or empty value shows "N/A" rather than a blank, so passing "" displays
                // "N/A".
                stNum = "N/A";
            }
            // The category name is used as given, with no placeholder.
            this.lblStat1.Text = stCategory;
            this.lblStatNum1.Text = stNum;
        }

        #endregion Constructor

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check lets disposal go on when no components container was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Disposal

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblStatNum1 = new System.Windows.Forms.Label();
            this.lblStat1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblStatNum1
            // 
            this.lblStatNum1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatNum1.BackColor = System.Drawing.Color.Transparent;
            this.lblStatNum1.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatNum1.ForeColor = System.Drawing.Color.RoyalBlue;
            this.lblStatNum1.Location = new System.Drawing.Point(220, 1);
            this.lblStatNum1.Name = "lblStatNum1";
            this.lblStatNum1.Size = new System.Drawing.Size(37, 17);
            this.lblStatNum1.TabIndex = 31;
            this.lblStatNum1.Text = "0";
            this.lblStatNum1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblStat1
            // 
            this.lblStat1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStat1.AutoEllipsis = true;
            this.lblStat1.BackColor = System.Drawing.Color.Transparent;
            this.lblStat1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStat1.ForeColor = System.Drawing.Color.RoyalBlue;
            this.lblStat1.Location = new System.Drawing.Point(6, 1);
            this.lblStat1.Name = "lblStat1";
            this.lblStat1.Size = new System.Drawing.Size(210, 16);
            this.lblStat1.TabIndex = 30;
            this.lblStat1.Text = "Identification Records:";
            // 
            // CategoryStatsItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblStatNum1);
            this.Controls.Add(this.lblStat1);
            this.DoubleBuffered = true;
            this.Name = "CategoryStatsItem";
            this.Size = new System.Drawing.Size(262, 19);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
