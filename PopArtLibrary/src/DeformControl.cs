/*
 * Previews a four-point distortion filter on an image and lets the user drag the filter's four
 * points over the preview. Painting keeps a chain of cached bitmaps: the original image, a copy
 * scaled to fit the control, and the filtered result of that copy. Each cache is rebuilt only when
 * cleared or, for the scaled copy, when the fit size changes. The mouse handlers hit-test against
 * the screen positions the last paint stored and write dragged positions back into the filter in
 * its own units. UpdateSliders fires on every drag move and ValueChanged once on release. Init
 * supplies the background colour source and may be skipped.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary {
	public class DeformControl : Control {
		// Event handler delegates
		public event EventHandler UpdateSliders;
		public event EventHandler ValueChanged;
		// StaticVariables reference
		RenleZa.StaticVariables staticVariables;
		// Images to be shown
		Bitmap orgImg, srcImg = null, dstImg = null;
		/// <summary>
		/// The filter's points are stored in units of 0..BasicDistort.Max and mapped onto rect for
		/// display.
		/// </summary>
		RenleZa.BasicDistort filter;   // Fields
		RectangleF rect;                // "picture frame" rectangle with aspect ratio of src
		public int index;               // Index 0 - n of the "moved" box
		private Pen blackPen = new Pen(Color.Black, 1);
		private SolidBrush greyBrush = new SolidBrush(Color.Gray);
		/// <summary>
		/// Screen positions of the four filter points as of the last paint; the mouse handlers
		/// hit-test against these.
		/// </summary>
		private PointF[] p = new PointF[4];
		private bool tracking = false;
		RenleZa.LayerBackGround layerBackGround = new RenleZa.LayerBackGround();
		[System.ComponentModel.Browsable(false)]
		public Bitmap Image // Set new preview image
		{
			get { return orgImg; }
			// Discards the scaled copy so the next paint rebuilds it and, with it, the filtered
			// result.
			set {
				orgImg = value;
				Utility.DisposeImage( ref srcImg );
			}
		}

		// Pass the current filter to the control
		[System.ComponentModel.Browsable(false)]
		public BasicDistort Filter {
			get { return filter; }
			// Discards the filtered result so the next paint applies the new filter; the first
			// point becomes the highlighted one.
			set {
				filter = value;
				Utility.DisposeImage( ref dstImg );
				index = 0;
				this.Invalidate();
			}
		}
	 
		// Constructor
		public DeformControl()
		{
			// Add all components to the control
			InitializeComponent();
			new SortTabIndex().Sort( this );
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// Until this is called, the background falls back to the system control colour.
		/// </summary>
		public void Init( StaticVariables staticVariables )
		{
			this.staticVariables = staticVariables;
		}

		// Override Dispose
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				blackPen.Dispose();
			}
			base.Dispose(disposing);
		}

	
		// Initialize components
		private void InitializeComponent()
		{
			this.Name = "DeformControl";
			this.Size = new System.Drawing.Size(144, 136);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DeformControl_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DeformControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeformControl_MouseDown);
		}

		// Paint handler
		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			Rectangle cR = this.ClientRectangle;
			ControlPaint.DrawBorder3D(g, cR, Border3DStyle.Sunken, Border3DSide.All);
			Rectangle fR = cR;
			fR.Inflate( -2, -2 );
			SolidBrush bgc = new SolidBrush(	this.staticVariables == null ? SystemColors.Control : this.staticVariables.bgColor );
			g.FillRectangle( bgc, fR ); bgc.Dispose();
			try{
				int offset = 12;  // Use workspace 24 pixel smaller than control
				// A 12-pixel margin is kept on every side, so nothing is drawn unless the control
				// is wider and taller than 24 pixels.
				if( orgImg != null && filter != null && cR.Width > 2 * offset && cR.Height > 2 * offset ) {
					// Calculate the rect in which the preview src image fills the control
					RectangleF tR = Utility.FitPicture( cR, orgImg.Width, orgImg.Height, offset, false );
					// Rebuilds the scaled copy when it is missing or the fit size changed; it is
					// downscaled only when the fit is smaller than the original, otherwise cloned,
					// and the filtered result is dropped because it came from the old copy.
					if( srcImg == null || (srcImg != null && ((int)tR.Width != srcImg.Width || (int)tR.Height != srcImg.Height)) ) {
						Utility.DisposeImage( ref srcImg );
						if( tR.Width < orgImg.Width || tR.Height < orgImg.Height ) {
							srcImg = new Resize( (int)tR.Width, (int)tR.Height ).Apply( orgImg );
						} else {
							srcImg = (Bitmap)orgImg.Clone();
						}
						Utility.DisposeImage( ref dstImg );
					}
					if( srcImg!=null && dstImg ==null) {
						try {
							Cursor = Cursors.WaitCursor;
							// A filter failure is swallowed, leaving dstImg null, so only the
							// background is painted and the next paint tries again.
							dstImg = filter.Apply( srcImg );
						} catch { }
						Cursor = Cursors.Default;
					}
					
					if( dstImg != null ) {
						// Draw filtered image within a rect specified by the filter
						this.rect = Utility.FitPicture(cR, dstImg.Width, dstImg.Height, offset, false);
						Rectangle targetRect = new Rectangle( (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
						layerBackGround.Draw( g, targetRect, null, 0 );
						// Smoothing settings are switched on only when the bitmap must be
						// stretched to the frame.
						if( dstImg.Width != targetRect.Width || dstImg.Height != targetRect.Height ) {
							g.InterpolationMode = InterpolationMode.HighQualityBilinear;
							g.PixelOffsetMode = PixelOffsetMode.Half;
							g.SmoothingMode = SmoothingMode.AntiAlias;
						} 
						g.DrawImage( dstImg, 
							targetRect,
							0, 0, 
							dstImg.Width, 
							dstImg.Height, 
							GraphicsUnit.Pixel);
						DrawSquares(g);
					}
				}
			} catch( Exception excp ) {
				MyMsgBox.ErrorBoxDev( this, excp );
			}
		}

		// Draw squares at 4 coordinate points
		private void DrawSquares(Graphics g)
		{
			if(filter != null)
			{
				g.SmoothingMode = SmoothingMode.None;
				for(int i = 0; i < 4; i++)
				{
					// Scales filter units into the frame; a point at BasicDistort.Max/2 in both
					// axes lands at the frame's centre.
					p[i].X = rect.X + filter.GetPointF(i).X * rect.Width / BasicDistort.Max;
					p[i].Y = rect.Y + filter.GetPointF(i).Y * rect.Height / BasicDistort.Max;
					g.DrawSquare(p[i].X, p[i].Y, (i == index ? Brushes.OrangeRed : Brushes.White));
				}
                if( tracking) {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // While dragging, lines join the moved point to its two partners: points 0 and
                    // 3 each pair with 1 and 2, and 1 and 2 each pair with 0 and 3.
                    int[] s1 = new int[] {1,0,0,1}, s2 = new int[] {2,3,3,2};
                    g.DrawLine(Pens.Gray, p[index], p[s1[index]] );
                    g.DrawLine(Pens.Gray, p[index], p[s2[index]] );
                }
			}
		}

		// Clear image
		public void ClearImage()
		{
			// Only the scaled copy is dropped; the next paint rescales and then refilters because
			// dstImg is cleared along with it.
			Utility.DisposeImage( ref srcImg );
			Invalidate();
		}

		// Refresh Filter
		public void RefreshFilter()
		{
			try{
				Cursor = Cursors.WaitCursor;
				// Clearing the filtered result makes the next paint reapply the filter, for
				// instance after its settings changed.
				Utility.DisposeImage( ref dstImg );
				Invalidate();
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			Cursor = Cursors.Default;
		}

		// Mouse down handler
		private void DeformControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Cursor = Cursors.Default;
			try{
				if(srcImg != null && filter != null && e.Button == MouseButtons.Left)
				{
					for(int i = 0; i < 4; i++)
					{
						// A press within 5 pixels of a point grabs it and captures the mouse so
						// the drag continues outside the control; a press elsewhere ends any drag.
						if(e.X >= p[i].X - 5  && e.X <= p[i].X + 5 && e.Y >= p[i].Y - 5 && e.Y <= p[i].Y + 5)
						{
							index = i;
                            tracking = true;
							this.Capture = true;
							return;
						}
					}
				}
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.tracking = false;
			this.Capture = false;
		}

		// Mouse move handler
		private void DeformControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{
				if(srcImg != null && filter != null)
				{
					if(tracking)
					{
						// The inverse of the paint mapping: with rect.X 12 and rect.Width 120,
						// mouse x 72 gives (72-12)*Max/120 = Max/2; the image itself is not
						// refiltered during the drag, only the points move.
						filter.SetPointF(index, (e.X - rect.X) * BasicDistort.Max / rect.Width, (e.Y - rect.Y) * BasicDistort.Max / rect.Height);
						Invalidate();
						Utility.RaiseEvent( this, UpdateSliders );
					}
					else
					{
						for(int i = 0; i < 4; i++)
						{
							// While not dragging, a smaller 3-pixel zone shows the hand cursor.
							if(e.X >= p[i].X - 3 && e.X <= p[i].X + 3 && e.Y >= p[i].Y - 3 && e.Y <= p[i].Y + 3)
							{
								Cursor = Cursors.Hand;
								return;
							}
						}
						Cursor = Cursors.Default;
					}
				}
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		// Mouse up handler
		private void DeformControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try{
				if(srcImg != null && filter != null)
				{
					if(tracking)
					{
						// Stores the release position and raises ValueChanged so listeners can act
						// on the final position; capture and tracking are then cleared even if
						// this fails.
						filter.SetPointF(index, (e.X - rect.X) * BasicDistort.Max / rect.Width, (e.Y - rect.Y) * BasicDistort.Max / rect.Height);
						Utility.RaiseEvent( this, ValueChanged );
					}
				}
			}
			catch(Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			this.tracking = false;
			this.Capture = false;
			Cursor = Cursors.Default;
		}
	}
}
