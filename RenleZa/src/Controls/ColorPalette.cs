/*
 * Shows a fixed palette of 900 swatches, 90 hue rows by 9 columns, starting from the row set by
 * Row. The clicked swatch is reported through Color and ColorChanged. Painting and hit-testing map
 * a flat index to row and column with the same arithmetic. GetColor turns that index into a colour
 * from the row's hue and the column's fixed saturation and brightness.
 */
using ColorSpace;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa.Controls
{
    public class ColorPalette : Control
    {
        private Container components;

        [DefaultValue(0)]
        public int Row
        {
            get
            {
                return row;
            }
            set
            {
                row = value;
                Invalidate();
            }
        }

        public event EventHandler ColorChanged;

        public ColorPalette()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            new SortTabIndex().Sort(this);

            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            //
            // ColorPalette
            //
            MouseDown += new System.Windows.Forms.MouseEventHandler(ColorPalette_MouseDown);
            SizeChanged += new System.EventHandler(ColorPalette_SizeChanged);
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Each swatch is d pixels square on an s-pixel grid, leaving a 3-pixel gap. In sat and
        /// bri, the first five columns ramp brightness from 0.2 to 1 at full saturation, and the
        /// last four lower saturation from 0.8 to 0.2 at full brightness.
        /// </summary>
        private int columns = 9;
        private int row = 0;
        private double[] sat = new double[] { 1, 1, 1, 1, 1, 0.8, 0.6, 0.4, 0.2 };
        private double[] bri = new double[] { 0.2, 0.4, 0.6, 0.8, 1, 1, 1, 1, 1 };
        private int d = 15;
        private int s = 18;

        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                Graphics G = pe.Graphics;
                Rectangle rect = ClientRectangle;
                G.Clear(SystemColors.Window);

                //绘制色块
                int b_x = 0, b_y = 0;
                SolidBrush brush = new SolidBrush(Color.White);

                int it = 0;
                // Drawing starts at the first swatch of the top visible row and ends at swatch
                // 900, or earlier when a row would run past the bottom. The counter it places each
                // swatch relative to the top-left corner.
                for (int i = row * columns, n = 90 * columns; i < n; i++)
                {
                    b_x = (it % columns) * s;
                    b_y = (it / columns) * s;

                    if (b_y + d > rect.Bottom) //超出范围就不绘制了
                    {
                        break;
                    }

                    brush.Color = GetColor(i);
                    G.FillRectangle(brush, b_x, b_y, d, d);
                    G.DrawRectangle(Pens.Black, b_x, b_y, d, d);
                    it++;
                }
                brush.Dispose();
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(this, e);
            }
        }

        private void ColorPalette_SizeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void ColorPalette_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Clicks count only within the swatch columns, and the row is the scroll offset
                // plus e.Y / s. With Row 10, a click at (40, 20) gives (10 + 1) * 9 + 2 = 101.
                if (e.X <= columns * s)
                {
                    int i = (row + e.Y / s) * columns + e.X / s;
                    if (i >= 90 * columns)
                    {
                        return;
                    }
                    index = i;
                    Utility.RaiseEvent(this, ColorChanged);
                }
            }
            catch (Exception exception)
            {
                MyMsgBox.ErrorBoxDev(this, exception);
            }
        }

        public Color Color
        {
            get { return GetColor(index); }
        }

        /// <summary>
        /// Starts at 0, so until a click Color returns hue 0, saturation 1, brightness 0.2.
        /// </summary>
        private int index; //选中颜色的位置

        /// <summary>
        /// Row j = i / 9 sets the hue to 4j degrees, passed as a fraction of a full turn, so the 90
        /// rows cover 0 to 356 degrees. The column picks the saturation and brightness pair, so
        /// index 101 gives hue 44, saturation 1, brightness 0.6. An error is reported and gives
        /// black.
        /// </summary>
        private Color GetColor(int i)
        {
            try
            {
                int j = i / columns;
                int k = (i % columns);
                return ColorSpaceConverter.HSB2RGB(new HSB(j * 4 / 360.0, sat[k], bri[k]));
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(this, e);
            }
            return Color.Black;
        }
    }
}
