/*
 * Previews a content-aware-scale filter. Painting fits the assigned image into the client area
 * with a 40 px margin, runs the filter on that copy and draws the result with a grey, red-outlined
 * rectangle on top. The same paint also works out the client-pixel positions of the rectangle and
 * of four guide lines. The mouse handlers hit-test against those positions, so hits only work once
 * a paint has happened. The drag state (index, tracking, xy, dxy) lives in shared fields, and on
 * mouse up the pointer is turned into a percentage of srcRect and written back to the filter.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System;
using RenleZa;

namespace PopArtLibrary{
	/// <summary>
	/// Preview control for the content aware scale filter.
	/// </summary>
	public class ContentAwareScaleControl:Control{
		
		RenleZa.StaticVariables staticVariables;

		/// <summary>
		/// orgImg is the caller's image; srcImg (the fitted copy) and dstImg (the filter output)
		/// are created and disposed here.
		/// </summary>
		Bitmap orgImg, srcImg, dstImg;
		ContentAwareScale filter;
		/// <summary>
		/// srcRect maps the filter's percentage coordinates to client pixels; dstRect is where
		/// dstImg is drawn.
		/// </summary>
		RectangleF srcRect, dstRect;
		Rectangle redRect;
		/// <summary>
		/// Guide line positions in client pixels, recomputed on every paint by DrawRectangle.
		/// </summary>
		int x1, x2, y1, y2;
		/// <summary>
		/// Drag target: 0-1 are the x1/x2 lines, 2-3 the y1/y2 lines, 4-7 the left/right/top/bottom
		/// edges, 8-11 the corners, 12 moves the whole rectangle, -1 is none.
		/// </summary>
		int index;
		bool tracking;
		public event EventHandler ValueChanged;

		[Browsable(false)]
		public Bitmap Image{
			get{
				return orgImg;
			}
			set{
				orgImg=value;
				// Dropping srcImg makes the next paint rebuild it, and rebuilding also discards
				// dstImg, so the filter reruns.
				Utility.DisposeImage(ref srcImg);
			}
		}

		[Browsable(false)]
		public ContentAwareScale Filter{
			get{
				return filter;
			}
			set{
				filter=value;
				index=0;
				Invalidate();
			}
		}

		Pen bluePen=new Pen(Color.FromArgb(64, 64, 64), 2f);
		Pen redPen=new Pen(Color.FromArgb(0xff, 0x4A, 0x4A), 2f);
		SolidBrush greyBrush=new SolidBrush(Color.FromArgb(64, 0, 0, 0));
		Point xy=new Point(0, 0);
		Point dxy=new Point(0, 0);
		LayerBackGround layerBackround = new LayerBackGround();

		public ContentAwareScaleControl(){
			InitializeComponent();

			new SortTabIndex().Sort(this);

			// With ResizeRedraw, a resize repaints, and a changed fitted size then forces srcImg
			// to be rebuilt.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// setting common static variables
		/// to get information about active and background colors
		/// </summary>
		public void Init(RenleZa.StaticVariables staticVariables){
			this.staticVariables = staticVariables;
		}

		protected override void Dispose(bool disposing){
			base.Dispose(disposing);
		}

		private void InitializeComponent(){
			this.Name = "ContentAwareScaleControl";
			this.Size=new System.Drawing.Size(144, 136);

			this.MouseUp += new MouseEventHandler(ContentAwareScaleControl_MouseUp);
			this.MouseMove += new MouseEventHandler(ContentAwareScaleControl_MouseMove);
			this.MouseDown += new MouseEventHandler(ContentAwareScaleControl_MouseDown);
		}

		protected override void OnPaint(PaintEventArgs pe){
			Graphics g=pe.Graphics;
			Rectangle rc=ClientRectangle;
			ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Sunken, Border3DSide.All);
			Rectangle crc=rc;
			crc.Inflate(-2, -2);
			// Without Init, the background falls back to the system control colour.
			SolidBrush sb=new SolidBrush((staticVariables==null)?SystemColors.Control:staticVariables.bgColor);
			g.FillRectangle(sb, crc);
			sb.Dispose();

			try{
				int extra=40;
				// Nothing is drawn unless the client area is more than 80 px in each direction.
				if(orgImg!=null && filter!=null && rc.Width>2*extra && rc.Height>2*extra){
					RectangleF trc=Utility.FitPicture(rc, orgImg.Width, orgImg.Height, extra, false);
					if(srcImg==null || srcImg!=null && ((int)trc.Width!=srcImg.Width || (int)trc.Height!=srcImg.Height)){
						Utility.DisposeImage(ref srcImg);
						// Only downscales; an image that already fits is cloned at its own size.
						if(trc.Width<orgImg.Width || trc.Height<orgImg.Height){
							srcImg=new Resize((int)trc.Width, (int)trc.Height).Apply(orgImg);
						}
						else{
							srcImg=(Bitmap)orgImg.Clone();
						}
						Utility.DisposeImage(ref dstImg);
					}

					// Filter exceptions are swallowed. dstImg stays null, so only the background
					// shows and the next paint tries again.
					if(srcImg!=null && dstImg==null){
						try{
							Cursor=Cursors.WaitCursor;
							dstImg=filter.Apply(srcImg);
						}
						catch{}
						Cursor=Cursors.Default;
					}

					if(dstImg!=null){
						dstRect=Utility.FitPicture(rc, dstImg.Width, dstImg.Height, extra, false);
						
						if(srcImg.Width==dstImg.Width && srcImg.Height==dstImg.Height){
							srcRect=dstRect;
						}
						else{
							// When the filter changes the size, srcRect is stretched to the
							// source's scale. Example: src width 200, dst width 100, dstRect width
							// 150 gives srcRect width 300. A negative X1 shifts it right, so
							// X1=-10 adds 30 px.
							srcRect=new RectangleF(dstRect.X, dstRect.Y, dstRect.Width*srcImg.Width/dstImg.Width, dstRect.Height*srcImg.Height/dstImg.Height);
							if(filter.X1<0){
								srcRect.X-=filter.X1*srcRect.Width/100f;
							}
							if(filter.Y1<0){
								srcRect.Y-=filter.Y1*srcRect.Height/100f;
							}
						}

						Rectangle drc=new Rectangle((int)dstRect.X, (int)dstRect.Y, (int)dstRect.Width, (int)dstRect.Height);
						layerBackround.Draw(g, drc, null, 0f);

						// Smoothing settings are applied only when the bitmap has to be scaled to
						// fit drc.
						if(dstImg.Width!=drc.Width || dstImg.Height!=drc.Height){
							g.InterpolationMode=InterpolationMode.HighQualityBilinear;
							g.PixelOffsetMode=PixelOffsetMode.Half;
							g.SmoothingMode=SmoothingMode.AntiAlias;
						}

						g.DrawImage(dstImg, drc, 0, 0, dstImg.Width, dstImg.Height, GraphicsUnit.Pixel);

						DrawRectangle(g, rc);
					}
				}
			}
			catch(Exception ex){
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void DrawRectangle(Graphics g, Rectangle rc){
			if(filter==null){
				return;
			}

			try{
				g.SmoothingMode=SmoothingMode.None;
				float xstep=srcRect.Width/100f;
				float ystep=srcRect.Height/100f;
				// Percent to pixels: srcRect.X=20, width 300, X1=50 gives x1=20+50*3=170.
				x1=(int)(srcRect.X+filter.X1*xstep);
				x2=(int)(srcRect.X+filter.X2*xstep);
				y1=(int)(srcRect.Y+filter.Y1*ystep);
				y2=(int)(srcRect.Y+filter.Y2*ystep);
				RectangleF rrc=filter.RedRect;
				redRect=new Rectangle((int)(srcRect.X+rrc.X*xstep), (int)(srcRect.Y+rrc.Y*ystep), (int)(rrc.Width*xstep), (int)(rrc.Height*ystep));
				// While an edge, corner or move drag is active, the rectangle is previewed from
				// the pointer in xy instead of the stored redRect. For example, index 4 moves the
				// left edge and keeps the right edge fixed.
				if(tracking && index>=4 && index<=12){
					Rectangle rc2;
					if(index==4){
						rc2=new Rectangle(xy.X, redRect.Y, redRect.Width-(xy.X-redRect.X), redRect.Height);
					}
					else if(index==5){
						rc2=new Rectangle(redRect.X, redRect.Y, xy.X-redRect.X, redRect.Height);
					}
					else if(index==6){
						rc2=new Rectangle(redRect.X, xy.Y, redRect.Width, redRect.Height-(xy.Y-redRect.Y));
					}
					else if(index==7){
						rc2=new Rectangle(redRect.X, redRect.Y, redRect.Width, xy.Y-redRect.Y);
					}
					else if(index==8){
						rc2=new Rectangle(xy.X, xy.Y, redRect.Width-(xy.X-redRect.X), redRect.Height-(xy.Y-redRect.Y));
					}
					else if(index==9){
						rc2=new Rectangle(redRect.X, xy.Y, xy.X-redRect.X, redRect.Height-(xy.Y-redRect.Y));
					}
					else if(index==10){
						rc2=new Rectangle(xy.X, redRect.Y, redRect.Width-(xy.X-redRect.X), xy.Y-redRect.Y);
					}
					else if(index==11){
						rc2=new Rectangle(redRect.X, redRect.Y, xy.X-redRect.X, xy.Y-redRect.Y);
					}
					else if(index==12){
						// The grab offset dxy keeps the point under the cursor where it was
						// grabbed.
						rc2=new Rectangle(xy.X-dxy.X, xy.Y-dxy.Y, redRect.Width, redRect.Height);
					}
					else{
						rc2=redRect;
					}
					g.FillRectangle(greyBrush, rc2);
					g.DrawRectangle(redPen, rc2);
				}
				else{
					g.FillRectangle(greyBrush, redRect);
					g.DrawRectangle(redPen, redRect);
				}
				// While a guide line is dragged, a full-height or full-width grey line follows the
				// pointer.
				if(tracking && index<4){
					if(index==0 || index==1){
						g.DrawLine(Pens.Gray, xy.X, rc.Y, xy.X, rc.Bottom);
					}
					else{
						g.DrawLine(Pens.Gray, rc.X, xy.Y, rc.Right, xy.Y);
					}
				}
			}
			catch(Exception ex){
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Forces both the fitted copy and the filter output to be rebuilt on the next paint.
		/// </summary>
		public void ClearImage(){
			Utility.DisposeImage(ref srcImg);
			Invalidate();
		}

		/// <summary>
		/// Only dstImg is dropped, so the next paint reruns the filter on the cached srcImg.
		/// </summary>
		public void RefreshFilter(){
			try{
				Cursor=Cursors.WaitCursor;
				Utility.DisposeImage(ref dstImg);
				Invalidate();
			}
			catch(Exception ex){
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			Cursor=Cursors.Default;
		}

		/// <summary>
		/// Hit within 5 px of a guide line: records the target and starts dragging with mouse
		/// capture at once.
		/// </summary>
		private bool HitTest(int x, int px, int ix, Cursor cursor){
			if(x>=px-5 && x<=px+5){
				xy.X=x;
				xy.Y=x;
				index=ix;
				Cursor=cursor;
				tracking=true;
				Capture=true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Hover-only variant: it sets the cursor but changes no drag state.
		/// </summary>
		private bool HitTest(int x, int px, Cursor cursor){
			if(px>=x-5 && px<=x+5){
				Cursor=cursor;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Edge hit within 5 px of the line and inside the span y1..y2. Tracking is started by the
		/// caller, not here.
		/// </summary>
		private bool HitTest(int x, int y1, int y2, int px, int py, int ix, Cursor cursor){
			if(px>=x-5 && px<=x+5 && py>=y1 && py<=y2){
				xy.X=x;
				xy.Y=x;
				index=ix;
				Cursor=cursor;
				return true;
			}
			return false;
		}

		private bool HitTest(int x, int y, int px, int py, int ix, Cursor cursor){
			if(px>=x-5 && px<=x+5 && py>=y-5 && py<=y+5){
				xy.X=x;
				xy.Y=y;
				index=ix;
				Cursor=cursor;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Corners are tested before edges and edges before the interior, so overlapping zones near
		/// a corner resolve to the corner.
		/// </summary>
		private bool HitTest(int px, int py, bool mouseDown){
			if(!HitTest(redRect.X, redRect.Y, px, py, 8, Cursors.SizeNWSE)){
				if(!HitTest(redRect.Right, redRect.Y, px, py, 9, Cursors.SizeNESW)){
					if(!HitTest(redRect.X, redRect.Bottom, px, py, 10, Cursors.SizeNESW)){
						if(!HitTest(redRect.Right, redRect.Bottom, px, py, 11, Cursors.SizeNWSE)){
							if(!HitTest(redRect.X, redRect.Y, redRect.Bottom, px, py, 4, Cursors.SizeWE)){
								if(!HitTest(redRect.Right, redRect.Y, redRect.Bottom, px, py, 5, Cursors.SizeWE)){
									// For horizontal edges the coordinates are passed swapped, so
									// the same routine tests both orientations.
									if(!HitTest(redRect.Y, redRect.X, redRect.Right, py, px, 6, Cursors.SizeNS)){
										if(!HitTest(redRect.Bottom, redRect.X, redRect.Right, py, px, 7, Cursors.SizeNS)){
											if(redRect.Contains(px, py)){
												index=12;
												if(mouseDown){
													dxy=new Point(px-redRect.X, py-redRect.Y);
												}
												Cursor=Cursors.SizeAll;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// On a press this starts the drag; on hover the index is cleared, so only the cursor
			// changes.
			if(index>=4 && index<=12){
				if(mouseDown){
					tracking=true;
					Capture=true;
				}
				else{
					index=-1;
				}
				return true;
			}
			return false;
		}

		private void ContentAwareScaleControl_MouseDown(object sender, MouseEventArgs e){
			try{
				if(srcImg!=null && filter!=null && e.Button==MouseButtons.Left){
					if(HitTest(e.X, e.Y, true)){
						return;
					}
					if(HitTest(x1, e.X, 0, Cursors.SizeWE)){
						return;
					}
					if(HitTest(x2, e.X, 1, Cursors.SizeWE)){
						return;
					}
					if(HitTest(y1, e.Y, 2, Cursors.SizeNS)){
						return;
					}
					if(HitTest(y2, e.Y, 3, Cursors.SizeNS)){
						return;
					}
				}
			}
			catch(Exception ex){
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			// Reached when nothing was hit or an exception occurred: any drag state is cleared.
			tracking=false;
			Capture=false;
			Cursor=Cursors.Default;
		}

		private void ContentAwareScaleControl_MouseMove(object sender, MouseEventArgs e){
			Cursor=Cursors.Default;
			try{
				if(srcImg!=null && filter!=null){
					// During a drag the pointer is only recorded and repainted; the filter is not
					// changed until mouse up.
					if(tracking){
						xy.X=e.X;
						xy.Y=e.Y;
						Invalidate();
					}
					else{
						if(HitTest(e.X, e.Y, false)){
							return;
						}
						if(HitTest(x1, e.X, Cursors.SizeWE)){
							return;
						}
						if(HitTest(x2, e.X, Cursors.SizeWE)){
							return;
						}
						if(HitTest(y1, e.Y, Cursors.SizeNS)){
							return;
						}
						if(HitTest(y2, e.Y, Cursors.SizeNS)){
							return;
						}
					}
				}
			}
			catch(Exception ex){
				MyMsgBox.ErrorBoxDev(this, ex);
			}
		}

		private void ContentAwareScaleControl_MouseUp(object sender, MouseEventArgs e){
			try{
				if(srcImg!=null && filter!=null && tracking){
					if(index==0 || index==1){
						// Pixels to percent: e.X=170, srcRect.X=20, width 300 gives 50.
						filter.SetXY(index, (e.X-srcRect.X)*100f/srcRect.Width);
					}
					else if(index==2 || index==3){
						filter.SetXY(index, (e.Y-srcRect.Y)*100f/srcRect.Height);
					}
					else if(index>=4 && index<=11){
						filter.SetRectangle(index, (e.X-srcRect.X)*100f/srcRect.Width, (e.Y-srcRect.Y)*100f/srcRect.Height);
					}
					else if(index==12){
						// Subtracting dxy turns the pointer position into the rectangle's new
						// top-left corner.
						filter.SetRectangle(index, (e.X-dxy.X-srcRect.X)*100f/srcRect.Width, (e.Y-dxy.Y-srcRect.Y)*100f/srcRect.Height);
					}
					Utility.RaiseEvent(this, ValueChanged);
				}
			}
			catch(Exception ex){
				MyMsgBox.ErrorBoxDev(this, ex);
			}
			// The drag always ends here, even if SetXY or SetRectangle throws.
			tracking=false;
			Capture=false;
			Cursor=Cursors.Default;
		}
	}
}
