/*
 * Display helpers. CalcHelper formats a byte count as KB, MB or GB. MyRenderer is a tool strip
 * renderer that paints selected menu items, buttons and drop-down buttons with a diagonal
 * black-to-dark-blue gradient and draws arrows in beige. Items outside those cases are drawn by
 * the base professional renderer.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PritaVan.Common
{
    internal class CalcHelper
    {
        public static string stThousandsFormat = "#,##0";

        public static string GetSizeWithUnits(long nSize)
        {
            string stFormat = "{0} {1}";
            string stUnits = "MB";
            string stReturn = "";

            // Get size in MBytes
            long nSizeMB = nSize / (1024 * 1024);

            // Only above 1024 MB is GB used, and the GB figure is truncated: 2,000,000,000 bytes
            // is 1,907 MB and shows as 1 GB. Exactly 1024 MB stays in MB.
            if (nSizeMB > 1024)
            {
                nSize = nSizeMB / 1024;
                stUnits = "GB";
            }
            else if (nSizeMB < 1)
            {
                // Under one MB the size is shown in whole KB: 5,000 bytes gives 4 KB.
                nSize = nSize / 1024;
                stUnits = "KB";
            }
            else
            {
                // Adding 524,000, just under half of 1,048,576, rounds to the nearest MB instead
                // of truncating. For example, 3,000,000 bytes gives 3,524,000 / 1,048,576 = 3 MB,
                // where plain division would give 2.
                nSize = (nSize + 524000) / (1024 * 1024);
                stUnits = "MB";
            }

            stReturn = string.Format(stFormat, nSize.ToString(stThousandsFormat), stUnits);

            return stReturn;
        }
    }

    internal class MyRenderer : ToolStripProfessionalRenderer
    {
        public MyRenderer(ProfessionalColorTable ct)
            : base(ct)
        {
        }

        public MyRenderer()
        {
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (!e.Item.Selected)
            {
                base.OnRenderMenuItemBackground(e);
                return;
            }

            Rectangle rc = new Rectangle(Point.Empty, e.Item.Size);
            // Shrinks the area by one pixel on each side, so selected menu items keep a thin
            // border, unlike the two button cases below.
            rc.Inflate(-1, -1);
            Brush brush = new LinearGradientBrush(rc, Color.Black, Color.DarkBlue, 45f, true);
            e.Graphics.FillRectangle(brush, rc);
            brush.Dispose();
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // A drop-down button that sits on a drop-down gets the gradient even when it is not
            // selected.
            if (!e.Item.Selected && !e.Item.IsOnDropDown)
            {
                base.OnRenderDropDownButtonBackground(e);
                return;
            }

            Rectangle rc = new Rectangle(Point.Empty, e.Item.Size);
            Brush brush = new LinearGradientBrush(rc, Color.Black, Color.DarkBlue, 45f, true);
            e.Graphics.FillRectangle(brush, rc);
            brush.Dispose();
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // The colour is set before the base call so the arrow is drawn in beige.
            e.ArrowColor = Color.Beige;
            base.OnRenderArrow(e);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (!e.Item.Selected)
            {
                base.OnRenderButtonBackground(e);
                return;
            }

            Rectangle rc = new Rectangle(Point.Empty, e.Item.Size);
            Brush brush = new LinearGradientBrush(rc, Color.Black, Color.DarkBlue, 45f, true);
            e.Graphics.FillRectangle(brush, rc);
            brush.Dispose();
        }
    }
}
