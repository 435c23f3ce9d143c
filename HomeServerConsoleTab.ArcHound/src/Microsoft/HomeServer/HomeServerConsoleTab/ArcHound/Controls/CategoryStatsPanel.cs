/*
 * A scrollable user control that lists each category with its item count, rebuilt on each
 * RefreshStats call. RefreshStats reads the category rows and the unassigned row from a
 * CategoryStats and clears the existing rows. It then stacks the unassigned row first and each
 * category below it, through AddCategoryByRow and Add. Row height and left margin are measured
 * once in the constructor from the first designer item, which Clear later disposes along with the
 * other items.
 */
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

        public class CategoryStatsPanel : System.Windows.Forms.UserControl
        {
            public CategoryStatsPanel()
            {
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
                this.UpdateStyles();

                InitializeComponent();
                // The row pitch is the item height plus a 3-pixel gap, so at the designer's height
                // of 19 rows start 22 pixels apart.
                nItemHeight = categoryStatsItem1.Height + 3;
                // The designer places the first item at x 3, so that is the left margin for every
                // row Add creates and the unit that nOffsetMultiplier scales.
                nXOffset = categoryStatsItem1.Left;

            }
            
            public void RefreshStats(WHSSettings settings)
            {
                CategoryStats stats = new CategoryStats(settings, true);

                DataRow[] rgRows = stats.GetCategories();
                DataRow uncategorizedRow = stats.GetUnassignedCategory();

                // The row count includes the unassigned row, so at 22 pixels per row a panel 386
                // high fits 17 rows. With 17 categories plus the unassigned row, 18 * 22 = 396
                // exceeds 386, and the wider margin is chosen.
                int nYOffset = 0;

                // With a vertical scrollbar showing, or about to show for more rows than fit, rows
                // are narrowed by eight margins instead of two so they do not run under the bar; at
                // a margin of 3 that is 24 pixels against 6.
                if (this.VScroll || (rgRows == null ? 1 : rgRows.Length + 1) * nItemHeight > this.Height)
                {
                    nOffsetMultiplier = 8;
                }
                else
                {
                    nOffsetMultiplier = 2;
                }

                // Layout is suspended so adding one control per category does not trigger a layout
                // pass for each row.
                this.SuspendLayout();
                this.Clear();
                // The unassigned category always occupies the top row at y 0, and the named
                // categories follow it in the order GetCategories returns.
                AddCategoryByRow(stats,uncategorizedRow,nYOffset);
                nYOffset += nItemHeight;
                
                if (rgRows != null && rgRows.Length > 0)
                {
                    foreach (DataRow row in rgRows)
                    {
                        AddCategoryByRow(stats,row,nYOffset);
                        nYOffset += nItemHeight;
                    }
                }
                this.ResumeLayout();
            }

            protected CategoryStatsItem AddCategoryByRow(CategoryStats stats, DataRow row, int nYOffset)
            {

                // Column 0 of a category row must hold a boxed Int32 ID and column 1 a string
                // name; other types make these casts throw.
                int nCategoryID = (Int32)(row[0]);
                int nCount = stats.GetCategoryCount(nCategoryID);

                CategoryStatsItem item = Add((string)row[1], nCount.ToString(), nYOffset);
                return item;

            }

            public CategoryStatsItem Add(string stCategory, string stNum, int nYOffset)
            {

                CategoryStatsItem newItem = new CategoryStatsItem(stCategory, stNum);

                this.Controls.Add(newItem);
                newItem.Location = new System.Drawing.Point(nXOffset, nYOffset);
                // The right margin is the left margin times the multiplier. For a panel 260 wide,
                // a multiplier of 2 gives 254 pixels and a multiplier of 8 gives 236.
                newItem.Width = this.Width - nOffsetMultiplier * nXOffset;
                // Anchoring to the right keeps that margin fixed, so rows stretch or shrink when
                // the panel is resized.
                newItem.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));

                return newItem;
            }

            public void Clear()
            {
                stCategoryList = null;
                // Items are disposed first because Controls.Clear only removes controls and does
                // not release their handles; a copy is walked, as each Dispose removes its item.
                foreach (Control ctl in new System.Collections.ArrayList(this.Controls))
                {
                    // This test also catches the three designer-placed items, so the first refresh
                    // removes those placeholders.
                    if (ctl is CategoryStatsItem)
                    {
                        ctl.Dispose();
                    }
                }
                this.Controls.Clear();
            }

            private void CategoryStatsPanel_Scroll(object sender, ScrollEventArgs e)
            {
                // The whole panel is repainted after each scroll so its transparent rows are
                // redrawn against the background.
                Invalidate();
            }

            private void CategoryStatsPanel_Resize(object sender, EventArgs e)
            {
            }
 

            protected List<CategoryStatsItem> CategoryStatItems = new List<CategoryStatsItem>();
            protected string stCategoryList = null;

            protected int nItemHeight;
            protected int nXOffset;

            protected bool fScrollVisible = false;
            protected int nOffsetMultiplier = 2;

            public Font fontLabel = new Font("Arial", 9.0f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            public Font fontLabelLink = new Font("Arial", 9.0f, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));

            /// <summary> 
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.IContainer components = null;

            /// <summary> 
            /// Clean up any resources being used.
            /// </summary>
            /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            #region Designer generated code

            /// <summary> 
            /// Required method for Designer support - do not modify 
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.categoryStatsItem3 = new Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls.CategoryStatsItem();
                this.categoryStatsItem2 = new Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls.CategoryStatsItem();
                this.categoryStatsItem1 = new Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.Controls.CategoryStatsItem();
                this.SuspendLayout();
                // 
                // categoryStatsItem3
                // 
                this.categoryStatsItem3.BackColor = System.Drawing.Color.Transparent;
                this.categoryStatsItem3.Location = new System.Drawing.Point(3, 53);
                this.categoryStatsItem3.Name = "categoryStatsItem3";
                this.categoryStatsItem3.Size = new System.Drawing.Size(243, 19);
                this.categoryStatsItem3.TabIndex = 2;
                // 
                // categoryStatsItem2
                // 
                this.categoryStatsItem2.BackColor = System.Drawing.Color.Transparent;
                this.categoryStatsItem2.Location = new System.Drawing.Point(3, 28);
                this.categoryStatsItem2.Name = "categoryStatsItem2";
                this.categoryStatsItem2.Size = new System.Drawing.Size(243, 19);
                this.categoryStatsItem2.TabIndex = 1;
                // 
                // categoryStatsItem1
                // 
                this.categoryStatsItem1.BackColor = System.Drawing.Color.Transparent;
                this.categoryStatsItem1.Location = new System.Drawing.Point(3, 3);
                this.categoryStatsItem1.Name = "categoryStatsItem1";
                this.categoryStatsItem1.Size = new System.Drawing.Size(243, 19);
                this.categoryStatsItem1.TabIndex = 0;
                // 
                // CategoryStatsPanel
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                this.AutoScroll = true;
                this.BackColor = System.Drawing.Color.Transparent;
                this.Controls.Add(this.categoryStatsItem3);
                this.Controls.Add(this.categoryStatsItem2);
                this.Controls.Add(this.categoryStatsItem1);
                this.DoubleBuffered = true;
                this.Name = "CategoryStatsPanel";
                this.Size = new System.Drawing.Size(260, 386);
                this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.CategoryStatsPanel_Scroll);
                this.Resize += new System.EventHandler(this.CategoryStatsPanel_Resize);
                this.ResumeLayout(false);

            }



            #endregion

            private CategoryStatsItem categoryStatsItem1;
            private CategoryStatsItem categoryStatsItem2;
            private CategoryStatsItem categoryStatsItem3;
        }
}
