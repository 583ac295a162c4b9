/*
 * Makes WinForms menus and tool strips draw with flat colors and a custom separator. MyRenderer
 * passes a MyColors table to the professional renderer base, which then reads its colors from that
 * table. MyRenderer itself only redraws separators, filling each with the toolbar color and
 * drawing a two-tone line through it. MyColors gives the menu border the menu color and the tool
 * strip border the toolbar color. Every other overridden entry returns one color, so selections,
 * pressed items and backgrounds come out flat rather than graded.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RenleZa
{
    public class MyRenderer : ToolStripProfessionalRenderer
    {
        Color menuColor = Color.FromArgb(0, 0, 0);
        Color tbColor = Color.FromArgb(0, 0, 0);

        /// <summary>
        /// The same two colors go both to a new MyColors table for the base renderer and into these
        /// fields. Only tbColor is read again here, as the separator background.
        /// </summary>
        public MyRenderer(Color menuColor, Color tbColor)
            : base(new MyColors(menuColor, tbColor))
        {
            this.menuColor = menuColor;
            this.tbColor = tbColor;
            // Turns off the base renderer's rounded tool strip corners.
            RoundedEdges = false;
        }

        /// <summary>
        /// Fills the separator item's whole area with tbColor, then draws a one-pixel dark line
        /// (48) and a one-pixel light line (85) side by side, giving an etched look. An exception
        /// during painting is swallowed. The separator may then be left partly drawn, but the rest
        /// of the strip still paints.
        /// </summary>
        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            try
            {
                Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
                Graphics g = e.Graphics;
                using (Brush brush = new SolidBrush(tbColor))
                {
                    g.FillRectangle(brush, rect);
                }

                // Wider than tall is drawn as a horizontal separator. For a 100x6 item, the dark
                // line lands at y=2 and the light line at y=3, each spanning x=0..99.
                if (rect.Width > rect.Height)
                {
                    using (Pen pen = new Pen(Color.FromArgb(48, 48, 48), 1.0F))
                    {
                        g.DrawLine(pen, rect.X, (rect.Height / 2) - 1, rect.X + rect.Width - 1, (rect.Height / 2) - 1);
                    }
                    using (Pen pen = new Pen(Color.FromArgb(85, 85, 85), 1.0F))
                    {
                        g.DrawLine(pen, rect.X, (rect.Height / 2), rect.X + rect.Width - 1, (rect.Height / 2));
                    }
                }
                else
                {
                    // Otherwise the line is vertical, inset 3 pixels at the top and bottom. For a
                    // 6x25 item, the light line is at x=3 and the dark line at x=2, both running
                    // from y=3 to y=21.
                    using (Pen pen = new Pen(Color.FromArgb(85, 85, 85), 1.0F))
                    {
                        g.DrawLine(pen, (rect.Width / 2), rect.Y + 3, (rect.Width / 2), rect.Y + rect.Height - 4);
                    }
                    using (Pen pen = new Pen(Color.FromArgb(48, 48, 48), 1.0F))
                    {
                        g.DrawLine(pen, (rect.Width / 2) - 1, rect.Y + 3, (rect.Width / 2) - 1, rect.Y + rect.Height - 4);
                    }
                }
            }
            catch { }
        }
    }
    public class MyColors : ProfessionalColorTable
    {
        Color menuColor = Color.FromArgb(0, 0, 0);
        Color tbColor = Color.FromArgb(0, 0, 0);
        /// <summary>
        /// Read once when each table is built, so a later change to MyLayout.selectedColor needs a
        /// new MyColors, and so a new renderer.
        /// </summary>
        Color color = MyLayout.selectedColor;

        public MyColors(Color menuColor, Color tbColor)
        {
            this.menuColor = menuColor;
            this.tbColor = tbColor;
        }

        /// <summary>
        /// The only entry that uses menuColor.
        /// </summary>
        public override Color MenuBorder
        {
            get { return menuColor; }
        }

        public override Color MenuItemBorder
        {
            get { return color; }
        }

        public override Color MenuItemPressedGradientBegin
        {
            get { return color; }
        }

        public override Color MenuItemPressedGradientEnd
        {
            get { return color; }
        }

        public override Color MenuItemPressedGradientMiddle
        {
            get { return color; }
        }

        public override Color MenuItemSelected
        {
            get { return color; }
        }

        public override Color MenuItemSelectedGradientBegin
        {
            get { return color; }
        }

        public override Color MenuItemSelectedGradientEnd
        {
            get { return color; }
        }

        public override Color MenuStripGradientBegin
        {
            get { return color; }
        }

        public override Color MenuStripGradientEnd
        {
            get { return color; }
        }

        /// <summary>
        /// The only entry that uses tbColor.
        /// </summary>
        public override Color ToolStripBorder
        {
            get { return tbColor; }
        }

        public override Color ToolStripContentPanelGradientBegin
        {
            get { return color; }
        }

        public override Color ToolStripContentPanelGradientEnd
        {
            get { return color; }
        }

        public override Color ToolStripDropDownBackground
        {
            get { return color; }
        }

        public override Color ToolStripGradientBegin
        {
            get { return color; }
        }

        public override Color ToolStripGradientEnd
        {
            get { return color; }
        }

        public override Color ToolStripGradientMiddle
        {
            get { return color; }
        }

        public override Color ToolStripPanelGradientBegin
        {
            get { return color; }
        }

        public override Color ToolStripPanelGradientEnd
        {
            get { return color; }
        }

        public override Color ButtonSelectedBorder
        {
            get { return color; }
        }

        public override Color ButtonSelectedGradientBegin
        {
            get { return color; }
        }

        public override Color ButtonSelectedGradientEnd
        {
            get { return color; }
        }

        public override Color ButtonSelectedGradientMiddle
        {
            get { return color; }
        }
    }
}
