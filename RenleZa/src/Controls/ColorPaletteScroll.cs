/*
 * Pairs a ColorPalette with a vertical scroll bar: scrolling sets the palette's top row. The
 * palette's ColorChanged is raised again here, and Color is read straight from the palette.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    public class ColorPaletteScroll : UserControl
    {
        private IContainer components;
        private ColorPalette colorPalette;
        private VScrollBar vScrollBar;

        public event EventHandler ColorChanged;

        public ColorPaletteScroll()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            new SortTabIndex().Sort(this);

            // Maximum 89 covers the palette's 90 rows. With LargeChange 6, user scrolling reaches
            // at most 84 (89 - 6 + 1).
            int maxRow = 89;

            vScrollBar.Maximum = maxRow;
            vScrollBar.LargeChange = 6;
            vScrollBar.SmallChange = 1;
            vScrollBar.Value = 0;
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            colorPalette.Row = vScrollBar.Value;
        }

        private void colorPalette_ColorChanged(object sender, EventArgs e)
        {
            Utility.RaiseEvent(this, ColorChanged);
        }

        public Color Color
        {
            get { return colorPalette.Color; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.colorPalette = new ColorPalette();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.Location = new System.Drawing.Point(193, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(17, 409);
            this.vScrollBar.TabIndex = 1;
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // colorPalette
            // 
            this.colorPalette.Dock = System.Windows.Forms.DockStyle.Fill;
            this.colorPalette.Location = new System.Drawing.Point(0, 0);
            this.colorPalette.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.colorPalette.Name = "colorPalette";
            this.colorPalette.Size = new System.Drawing.Size(210, 409);
            this.colorPalette.TabIndex = 0;
            this.colorPalette.Text = "colorPalette1";
            this.colorPalette.ColorChanged += new System.EventHandler(this.colorPalette_ColorChanged);
            // 
            // ColorPaletteScroll
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.Controls.Add(this.vScrollBar);
            this.Controls.Add(this.colorPalette);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ColorPaletteScroll";
            this.Size = new System.Drawing.Size(210, 409);
            this.ResumeLayout(false);
        }
    }
}
