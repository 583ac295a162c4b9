/*
 * Lets the user paint a grid of tile colors drawn as triangles, squares or hexagons, with the left
 * and right mouse buttons holding separate colors. Colors live in the colors array. OnPaint draws
 * them in the shape chosen by effectType, and mouse handling maps the cursor to a cell with the
 * same origin and cell size used for painting. The pencil tool (tool 0) sets one cell; any other
 * tool value flood-fills through a temporary bitmap with PaintBucket. Each change repaints at once
 * and raises ValuesChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary
{
    public class TessellationControl : Control
    {
        /// <summary>
        /// Upper limit for TileSize and the size of each side of the colors array.
        /// </summary>
        public const int    MAX_SIZE = 40;
        /// <summary>
        /// Number of tiles per side; TileSize only accepts values from 1 to MAX_SIZE.
        /// </summary>
        private int size = 4;
        /// <summary>
        /// Indexed as [column, row]. All cells start white, and cells outside the current layout
        /// keep their values.
        /// </summary>
        public Color[,]     colors = new Color[MAX_SIZE, MAX_SIZE];

        public EffectType   effectType = EffectType.Triangle;

        /// <summary>
        /// 0 selects the pencil; any other value makes a click flood-fill.
        /// </summary>
        public int          tool;
        /// <summary>
        /// True between mouse-down and mouse-up, so mouse moves keep painting while dragging.
        /// </summary>
        private bool        down = false;
        private Cursor      cursorPencil;
        private Cursor      cursorPaintBucket;
        private Color       leftColor = Color.Black;
        private Color       rightColor = Color.White;
        private System.ComponentModel.IContainer components;

        public event EventHandler ValuesChanged;

        public TessellationControl(IContainer container)
        {
            // The control adds itself to the given container, so it is disposed together with it.
            container.Add(this);
            
            InitializeComponent();
            new RenleZa.SortTabIndex().Sort(this);
            SetStyle(ControlStyles.UserPaint | 
                ControlStyles.ResizeRedraw | 
                ControlStyles.AllPaintingInWmPaint | 
                ControlStyles.OptimizedDoubleBuffer, true);

            for (int j = 0; j < MAX_SIZE; j++)
            {
                for (int i = 0; i < MAX_SIZE; i++)
                {
                    colors[i, j] = Color.White;
                }
            }

            // Cursors are read once here; if either is null, MouseEnter leaves the current cursor
            // unchanged for that tool.
            cursorPencil = Settings.CURSOR_PENCIL;
            cursorPaintBucket = Settings.CURSOR_PAINTBUCKET;
        }
        
        public Color LeftColor
        {
            set
            {
                leftColor = value;
            }
            get
            {
                return leftColor;
            }
        }

        public Color RightColor
        {
            set
            {
                rightColor = value;
            }
            get
            {
                return rightColor;
            }
        }

        public int TileSize
        {
            set
            {
                // Values outside 1 to MAX_SIZE are ignored without an error.
                if (value > 0 && value <= MAX_SIZE)
                {
                    size = value;
                    Invalidate();
                }
            }
            get
            {
                return size;
            }
        }
        
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;

            // Any effectType other than these three draws nothing, not even the border.
            if (effectType == EffectType.Triangle)
            {
                PaintTriangles(g);
                return;
            }
            if (effectType == EffectType.Rectangle)
            {
                PaintSquares(g);
                return;
            }
            if (effectType == EffectType.Hexagon)
            {
                PaintHexagons(g);
                return;
            }
        }

        private void PaintTriangles(Graphics g)
        {
            try
            {
                Rectangle rect = ClientRectangle;
                Brush brush = new SolidBrush(Color.White);
                Pen pen = new Pen(Color.LightGray, 1);
                // The cell size is an integer quotient, for example width 204 and size 4 give 200
                // / 17 = 11. The origin is the left edge, vertically centered; UpdateColors uses
                // the same values to find cells.
                Tessellation.DrawTriangle(g, brush, pen, colors, new PointF(rect.X + 2, rect.Top + rect.Height / 2), (rect.Width - 4) / (4 * size + 1), size);
                brush.Dispose();
                pen.Dispose();
	            g.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        private void PaintSquares(Graphics g)
        {
            try
            {
                Rectangle rect = ClientRectangle;
                // Integer division before the conversion to float makes each cell a whole number
                // of pixels; for example, width 203 and size 4 give 199 / 4 = 49, leaving 3 unused
                // pixels.
                float width = (rect.Width - 4) / Math.Max(1, size);
                float height = (rect.Height - 4) / Math.Max(1, size);
                Brush brush = new SolidBrush(Color.White);
                g.FillRectangle(Brushes.White, rect.X + 2, rect.Y + 2, size * width, size * height);

                for (int j = 0; j < size; j++)
                {
                    for (int i = 0; i < size; i++)
                    {
                        Color c = colors[i, j];
                        // Pure white cells, with alpha ignored, are skipped because the whole grid
                        // was already filled white.
                        if (c.R == 255 && c.G == 255 && c.B == 255)
                            continue;
                        ((SolidBrush)brush).Color = c;
                        g.FillRectangle(brush, rect.X + 2 + i * width, rect.Y + 2 + j * height, width, height);
                    }
                }
                brush.Dispose();

                Pen pen = new Pen(Color.LightGray, 1);
                // Lines are drawn at the left and top edge of each cell; the outer black border is
                // drawn last over the edges.
                for (int i = 0; i < size; i++)	// vertical line
                {
                    g.DrawLine(pen, rect.X + 2 + i * width, rect.Top + 2, rect.X + 2 + i * width, rect.Bottom - 2);
                }
                for (int j = 0; j < size; j++)	// horizontal line
                {
                    g.DrawLine(pen, rect.Left + 2, rect.Y + 2 + j * height, rect.Right - 2, rect.Y + 2 + j * height);
                }
                pen.Dispose();
	            g.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        private void PaintHexagons(Graphics g)
        {
            try
            {
                Rectangle rect = ClientRectangle;
                Brush brush = new SolidBrush(Color.White);
                Pen pen = new Pen(Color.LightGray, 1);
                // The hexagon cell size is (Width - 4) / (4 * size), for example 200 / 16 = 12 for
                // width 204 and size 4; UpdateColors uses the same figure.
                Tessellation.DrawHexagon(g, brush, pen, colors, new PointF(rect.X + 2, rect.Top + rect.Height / 2), (rect.Width - 4) / (4 * size), size);
                brush.Dispose();
                pen.Dispose();
	            g.DrawRectangle(Pens.Black, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        private void SquaresControl_SizeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Lets callers repaint after changing the public colors array or effectType directly.
        /// </summary>
        public void RefreshSquaresControl()
        {
            Invalidate();
        }

        /// <summary>
        /// Captures the mouse so that moves and the button release still arrive outside the
        /// control, then paints the cell under the cursor.
        /// </summary>
        private void SquaresControl_MouseDown(object sender, MouseEventArgs e)
        {
            Capture = true;
            down = true;

            UpdateColors(e);
        }

        private void SquaresControl_MouseUp(object sender, MouseEventArgs e)
        {
            Capture = false;
            down = false;
        }

        /// <summary>
        /// Dragging with the button held paints every cell the cursor passes over.
        /// </summary>
        private void SquaresControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (down)
            {
                UpdateColors(e);
            }
        }

        /// <summary>
        /// Maps the cursor to a cell index with the same origin and cell size as the matching paint
        /// method, then passes the index bounds for that layout: 4 * size by 2 * size for triangles
        /// and hexagons, size by size for squares.
        /// </summary>
        private void UpdateColors(MouseEventArgs e)
        {
            Rectangle rect = ClientRectangle;

            try
            {
                if (effectType == EffectType.Triangle)
                {
                    Point p = Tessellation.GetTriangleColorIndex(new PointF(rect.X + 2, rect.Top + rect.Height / 2), new Point(e.X, e.Y), (rect.Width - 4) / (4 * size + 1), size);
                    UpdateColors(p, 4 * size, 2 * size, e);
                }
                else if (effectType == EffectType.Rectangle)
                {
                    // For example, width 204, size 4 and e.X 102 give 100 / (200 / 4) = 2. Division
                    // truncates toward zero, so points less than one cell left of or above the
                    // grid still map to index 0.
                    UpdateColors(new Point((e.X - 2) / Math.Max(1, (rect.Width - 4) / size), (e.Y - 2) / Math.Max(1, (rect.Height - 4) / size)), size, size, e);
                }
                else if (effectType == EffectType.Hexagon)
                {
                    Point p = Tessellation.GetHexagonColorIndex(new PointF(rect.X + 2, rect.Top + rect.Height / 2), new Point(e.X, e.Y), (rect.Width - 4) / (4 * size), size);
                    UpdateColors(p, 4 * size, 2 * size, e);
                }
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        /// <summary>
        /// Applies the mouse button's color at cell p, either as a single cell or as a flood fill.
        /// Returns without repainting or raising the event when p lies outside w by h or the cell
        /// already has that RGB color.
        /// </summary>
        unsafe private void UpdateColors(Point p ,int w , int h, MouseEventArgs e)
        {
            try
            {
			    if (p.X < 0 || p.Y < 0 || p.X > w - 1 || p.Y > h - 1)
				    return;

			    Color c0 = colors[p.X, p.Y];
                // The right button uses rightColor; any other button, including the middle one,
                // uses leftColor.
                Color c = (e.Button == MouseButtons.Right) ? rightColor : leftColor;

                // Comparing only RGB avoids a useless repaint and event, and stops a drag from
                // filling the same area again on every move.
                if (c0.R == c.R && c0.G == c.G && c0.B == c.B)
				    return;

                if (tool == 0)  // pencil
				{
					colors[p.X, p.Y] = c;
				}
				else	// tool == 1 paintbucket
				{
                    // For a flood fill, the w by h cells are copied to one pixel each in a bitmap,
                    // PaintBucket fills it from p, and the result is copied back.
                    Bitmap dstImg = MyImage.NewImage(w, h, colors[0, 0], 180, 180);
                    BitmapData dstData = Utility.LockBits(dstImg, w, h, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                    // Bytes to skip at the end of each row, because Stride may be larger than 4
                    // bytes times the width.
                    int dstOfs = dstData.Stride - w * 4;
                    byte* dstp = (byte*)dstData.Scan0.ToPointer();

                    for (int j = 0; j < h; j++)
				    {
					    for (int i = 0; i < w; i++)
					    {
						    Color	color = colors[i, j];
						    // Format32bppArgb stores bytes as B, G, R, A, so offsets 2, 1 and 0
						    // hold red, green and blue; the alpha byte is left as NewImage set it.
						    dstp[2] = color.R;
						    dstp[1] = color.G;
						    dstp[0] = color.B;
						    dstp += 4;
					    }
					    dstp += dstOfs;
				    }

                    Utility.UnlockBits(dstImg, dstData);

                    PaintBucket			paintBucket = new PaintBucket(new Point(p.X, p.Y), c, FloodModeType.Local, 0, false, true);
                    // Passed by reference, so Apply may replace dstImg; the bitmap is locked again
                    // before reading it back.
                    paintBucket.Apply(ref dstImg);

                    dstData = Utility.LockBits(dstImg, w, h, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    dstOfs = dstData.Stride - w * 4;
                    dstp = (byte*)dstData.Scan0.ToPointer();

                    for (int j = 0; j < h; j++)
				    {
					    for (int i = 0; i < w; i++)
					    {
						    // FromArgb with three values gives opaque colors, so alpha from the
						    // bitmap is never copied into the grid.
						    colors[i, j] = Color.FromArgb(dstp[2], dstp[1], dstp[0]);
						    dstp += 4;
					    }
					    dstp += dstOfs;
				    }

                    Utility.UnlockBits(dstImg, dstData);

                    Utility.DisposeImage(ref dstImg);
                }
                // Refresh repaints at once rather than waiting, so a drag shows each cell as it
                // changes.
                Refresh();
                Utility.RaiseEvent(this, ValuesChanged);
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        /// <summary>
        /// Chooses the cursor for the current tool each time the mouse enters, so a tool change
        /// takes effect on the next entry.
        /// </summary>
        private void SquaresControl_MouseEnter(object sender, EventArgs e)
        {
            if (tool == 0 && cursorPencil != null)    // pencil
                Cursor = cursorPencil;
            else if (tool == 1 && cursorPaintBucket != null) // paint bucket
                Cursor = cursorPaintBucket;
        }

        private void SquaresControl_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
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
            this.SuspendLayout();
            this.MouseLeave += new System.EventHandler(this.SquaresControl_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SquaresControl_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SquaresControl_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SquaresControl_MouseUp);
            this.MouseEnter += new System.EventHandler(this.SquaresControl_MouseEnter);
            this.ResumeLayout(false);
        }
    }
}
