/*
 * Shows a mesh-warp filter's result on a scaled copy of an image and lets the user drag the
 * filter's mesh control points with the left mouse button. OnPaint keeps a three-stage cache:
 * orgImg as given, srcImg scaled to the fitted display size, and dstImg as the filter's output on
 * srcImg. Disposing srcImg makes the next paint rebuild both srcImg and dstImg, and disposing
 * dstImg re-runs only the filter. The filter stores control points as fractions of the picture,
 * and rect, set at each paint, maps them to pixels for drawing and for hit-testing. Dragging moves
 * a point in the filter and raises ValueChanged on release.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PopArtLibrary
{
	public class MeshWarpControl : Control
	{
		/// <summary>
		/// The dashed pens trace the mesh curves; drawing black and then white gives a line that
		/// shows on both light and dark pixels.
		/// </summary>
		private Pen whitePen = new Pen(Color.White, 1.0f);
        private Pen blackPen = new Pen(Color.Black, 1.0f);
        /// <summary>
        /// Used by both pens as 4 units on, 4 off; DrawSquares shifts the black pen by 4 so its
        /// dashes fill the white pen's gaps.
        /// </summary>
        private float[] dashPattern = {4.0f, 4.0f};
		/// <summary>
		/// May stay null, in which case OnPaint fills the background with SystemColors.Control.
		/// </summary>
		private RenleZa.StaticVariables staticVariables;
		private RenleZa.LayerBackGround layerBackGround = new RenleZa.LayerBackGround();
        /// <summary>
        /// orgImg belongs to the caller and is only read here; srcImg and dstImg are created and
        /// disposed by this control.
        /// </summary>
        private Bitmap orgImg = null;
        private Bitmap srcImg = null;
        private Bitmap dstImg = null;
        private MeshWarp filter = null;
        /// <summary>
        /// Taken from the filter when Filter is assigned; Int1 and Int2 serve as the column and row
        /// counts of the point grid.
        /// </summary>
        private RenleZa.FilterInfo info;
        /// <summary>
        /// Last fitted picture area in client pixels. The mouse handlers map cursor positions with
        /// it, so hit-testing matches the last paint.
        /// </summary>
        private RectangleF rect;
        /// <summary>
        /// Column and row of the point being dragged, or of the last point hit.
        /// </summary>
        public int      ix = 0;
        public int      iy = 0;
        /// <summary>
        /// True from a mouse-down on a control point until mouse-up. While it is true, mouse moves
        /// drag that point instead of only changing the cursor.
        /// </summary>
        private bool tracking = false;

		/// <summary>
		/// Raised once per finished drag, on mouse-up, not on each move.
		/// </summary>
		public event EventHandler ValueChanged;
		
		public MeshWarpControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            new RenleZa.SortTabIndex().Sort(this);
            // Double buffering and full repaint on resize let the image and grid be redrawn on
            // every drag step without flicker.
            SetStyle(ControlStyles.UserPaint | 
                ControlStyles.ResizeRedraw | 
                ControlStyles.AllPaintingInWmPaint | 
                ControlStyles.OptimizedDoubleBuffer, true);

            whitePen.DashStyle = DashStyle.Custom;
            whitePen.DashPattern = dashPattern;
            blackPen.DashStyle = DashStyle.Custom;
            blackPen.DashPattern = dashPattern;
		}

		/// <summary>
		/// Supplies the shared settings that OnPaint reads for the background color.
		/// </summary>
		public void Init(RenleZa.StaticVariables staticVariables)
		{
			this.staticVariables = staticVariables;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
                blackPen.Dispose();
            }
			base.Dispose(disposing);
		}

		[System.ComponentModel.Browsable(false)]
		public Bitmap Image
		{
			get
			{
                return orgImg;
			}
			set
			{
                orgImg = value;
                // Discarding srcImg makes the next paint rebuild it from the new image, and that
                // rebuild also discards dstImg. No repaint is requested here, so the new image
                // shows at the next paint.
                RenleZa.Utility.DisposeImage(ref srcImg);
			}
		}

        [System.ComponentModel.Browsable(false)]
        public MeshWarp Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;

                // When the value is null, info keeps its previous value; every user of info checks
                // filter for null first.
                if (filter != null)
                    info = filter.GetFilterInfo();

                // Clears the drag point selection, since a new filter may have a different grid
                // size.
                ix = 0;
                iy = 0;
                Invalidate();
            }
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "MeshWarpControl";
			this.Size = new System.Drawing.Size(144, 136);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MeshWarpControl_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MeshWarpControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MeshWarpControl_MouseDown);

		}
		#endregion
        
        protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics	g = pe.Graphics;
			Rectangle	r = ClientRectangle;
            ControlPaint.DrawBorder3D(g, r, Border3DStyle.Sunken, Border3DSide.All);

			Rectangle	rc = r;
            rc.Inflate(-2, -2);
			// Fills the area inside the 2-pixel sunken border before anything else is drawn.
			SolidBrush	brush = new SolidBrush(staticVariables != null ? staticVariables.bgColor : SystemColors.Control);
			g.FillRectangle(brush, rc);
			brush.Dispose();

			try
			{
                // Margin kept around the picture; the control must be wider and taller than 24
                // pixels before any picture is drawn.
                int offset = 12;

                if (orgImg != null && filter != null && r.Width > 2 * offset && r.Height > 2 * offset)
				{
                    RectangleF rectSrc = RenleZa.Utility.FitPicture(r, orgImg.Width, orgImg.Height, offset, false);
                    // srcImg is rebuilt when missing or when the fitted size, truncated to whole
                    // pixels, no longer matches it, for example after a resize.
                    if (srcImg == null || srcImg != null && ((int)rectSrc.Width != srcImg.Width || (int)rectSrc.Height != srcImg.Height))
                    {
                        RenleZa.Utility.DisposeImage(ref srcImg);
                        // Scales down only when the fitted area is smaller than the original;
                        // otherwise a full-size copy is used.
                        if (rectSrc.Width < orgImg.Width || rectSrc.Height < orgImg.Height)
                            srcImg = new RenleZa.Resize((int) rectSrc.Width, (int) rectSrc.Height).Apply(orgImg);
                        else
                            srcImg = (Bitmap)orgImg.Clone();

                        // dstImg was made from the old srcImg, so it is dropped to make the filter
                        // run again below.
                        RenleZa.Utility.DisposeImage(ref dstImg);
                    }

                    if (srcImg != null && dstImg == null)
                    {
                        // A failing filter leaves dstImg null, so nothing is drawn and the filter
                        // is tried again at the next paint; the cursor is reset either way.
                        try
                        {
                            Cursor = Cursors.WaitCursor;
                            dstImg = filter.Apply(srcImg);
                        }
                        catch
                        {
                        }
                        Cursor = Cursors.Default;
                    }

                    if (dstImg != null)
                    {
                        // Fits the filter output rather than srcImg, because the control points
                        // are expressed relative to this output area.
                        rect = RenleZa.Utility.FitPicture(r, dstImg.Width, dstImg.Height, offset, false);
                        Rectangle rectEx = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                        // The background layer is drawn before the image so it sits behind it.
                        layerBackGround.Draw(g, rectEx, null, 0);
                        // High-quality scaling modes are set only when the output must be
                        // stretched to the fitted rectangle.
                        if (dstImg.Width != rectEx.Width || dstImg.Height != rectEx.Height)
                        {
                            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                            g.PixelOffsetMode = PixelOffsetMode.Half;
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                        }
                        g.DrawImage(dstImg, rectEx, 0, 0, dstImg.Width, dstImg.Height, GraphicsUnit.Pixel);

                        // The mesh overlay is drawn only when a filtered image exists, so rect is
                        // always set before DrawSquares reads it.
                        DrawSquares(g);
                    }
				}
			}
			catch (Exception err)
			{
				// Any error while painting is shown in a message box instead of being thrown out
				// of the paint handler.
				RenleZa.MyMsgBox.ErrorBoxDev(this, err);
			}
        }

        /// <summary>
        /// Draws the mesh over the image: curves through each column, then through each row, and
        /// finally a white square on every control point. Nothing is drawn when info.Bool4 is
        /// false.
        /// </summary>
        private void DrawSquares(Graphics g)
        {
            if (filter == null)
                return;
            if (!info.Bool4)
                return;

            // Anti-aliasing is turned off so the one-pixel dashes stay crisp.
            g.SmoothingMode = SmoothingMode.None;
            whitePen.DashOffset = 0;
            blackPen.DashOffset = 4;

            PointF[,] points = filter.Points;
            int iCol = info.Int1;
            int iRow = info.Int2;

            for (int col = 0; col < iCol; col++)
            {
                // Columns pass false and rows pass true to GetSpline. Any column or row for which
                // it returns null is skipped.
                PointF[] pts = filter.GetSpline(info.points, rect, false, col, 101);
                if (pts != null)
                {
                    g.DrawCurve(blackPen, pts);
                    g.DrawCurve(whitePen, pts);
                }
            }

            for (int row = 0; row < iRow; row++)
            {
                PointF[] pts = filter.GetSpline(info.points, rect, true, row, 101);
                if (pts != null)
                {
                    g.DrawCurve(blackPen, pts);
                    g.DrawCurve(whitePen, pts);
                }
            }

            // The squares are drawn last so they sit on top of the curves. Each point's fractions
            // are scaled by rect; for example, with rect at X 12 and width 200, a point at X 0.25
            // is drawn at pixel 62.
            for (int col = 0; col < iCol; col++)
            {
                for (int row = 0; row < iRow; row++)
                {
                    RenleZa.GraphicsExtension.DrawSquare(g, rect.X + points[col, row].X * rect.Width,
                                 rect.Y + points[col, row].Y * rect.Height, Brushes.White);
                }
            }
        }

        /// <summary>
        /// Discarding srcImg makes the next paint rebuild both the scaled copy and the filtered
        /// output.
        /// </summary>
        public void ClearImage()
        {
            RenleZa.Utility.DisposeImage(ref srcImg);
            Invalidate();
        }
        
        /// <summary>
        /// Call after changing the filter's settings: dropping dstImg makes the next paint re-run
        /// the filter on the existing srcImg.
        /// </summary>
        public void RefreshFilter()
        {
            try
            {
                RenleZa.Utility.DisposeImage(ref dstImg);
                Invalidate();
            }
            catch (Exception err)
            {
                RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        /// <summary>
        /// A left click within 5 pixels on each axis of a control point starts a drag of the first
        /// point found in column-then-row order. A click anywhere else, or with another button,
        /// ends any drag and releases capture.
        /// </summary>
        private void MeshWarpControl_MouseDown(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Default;

            try
            {
                // srcImg is null until the first paint, so no hit test runs before rect has been
                // set by a paint.
                if (srcImg != null && filter != null)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        PointF[,] points = filter.Points;
                        int iCol = info.Int1;	// = col
                        int iRow = info.Int2;	// = row

                        for (int col = 0; col < iCol; col++)
                        {
                            for (int row = 0; row < iRow; row++)
                            {
                                float x1 = rect.X + points[col, row].X * rect.Width;
                                float y1 = rect.Y + points[col, row].Y * rect.Height;
                                if (e.X >= x1 - 5.0f && e.X <= x1 + 5.0f && e.Y >= y1 - 5.0f && e.Y <= y1 + 5.0f)
                                {
                                    ix = col;
                                    iy = row;
                                    tracking = true;
                                    // Capturing the mouse keeps move and up events coming while
                                    // the cursor is outside the control.
                                    Capture = true;
                                    // Returning here skips the reset at the end that would
                                    // otherwise cancel the drag.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
				RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
            tracking = false;
            Capture = false;
        }

        private void MeshWarpControl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // While dragging, each move sends the cursor to the filter as a fraction of rect
                // and repaints. Otherwise the cursor becomes a hand over any control point.
                if (srcImg != null && filter != null)
                {
                    if (tracking)
                    {
                        // The cursor is turned into a fraction of the picture; for example, rect
                        // at X 12 and width 200 with e.X 112 gives 0.5.
                        filter.SetPointF(ix, iy, (e.X - rect.X) / rect.Width, (e.Y - rect.Y) / rect.Height);
                        // Only the overlay follows the drag here: dstImg is not dropped, so the
                        // filtered picture changes only after it is discarded, for example by
                        // RefreshFilter.
                        Invalidate();
                    }
                    else
                    {
                        PointF[,] points = filter.Points;
                        int iCol = info.Int1;	// = col
                        int iRow = info.Int2;	// = row
                        for (int col = 0; col < iCol; col++)
                        {
                            for (int row = 0; row < iRow; row++)
                            {
                                float x1 = rect.X + points[col, row].X * rect.Width;
                                float y1 = rect.Y + points[col, row].Y * rect.Height;
                                if (e.X >= x1 - 5.0f && e.X <= x1 + 5.0f && e.Y >= y1 - 5.0f && e.Y <= y1 + 5.0f)
                                {
                                    Cursor = Cursors.Hand;
                                    return;
                                }
                            }
                        }
                        Cursor = Cursors.Default;
                    }
                }
            }
            catch (Exception err)
            {
				RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
        }

        /// <summary>
        /// Sets the dragged point's final position, notifies listeners, and then always ends
        /// tracking and releases capture.
        /// </summary>
        private void MeshWarpControl_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (srcImg != null && filter != null)
                {
                    if (tracking)
                    {
                        filter.SetPointF(ix, iy, (e.X - rect.X) / rect.Width, (e.Y - rect.Y) / rect.Height);
                        // ValueChanged is raised only when a drag was active, so a plain click on
                        // empty space does not fire it.
                        RenleZa.Utility.RaiseEvent(this, ValueChanged);
                    }
                }
            }
            catch (Exception err)
            {
				RenleZa.MyMsgBox.ErrorBoxDev(this, err);
            }
            tracking = false;
            Capture = false;
            Cursor = Cursors.Default;
        }
    }
}
