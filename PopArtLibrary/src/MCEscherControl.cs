/*
 * A WinForms control that draws a square dashed grid with red guide lines chosen by the EscherType
 * of the public mcEscher field, and lets the user edit its two polylines (P1, P2) and up to two
 * eye points with the mouse. Points are kept in a normalized space in which w units span the ten
 * grid cells between the origin margins; GetControlPoint maps them to pixels and
 * GetNormalizedPoint maps pixels back with clamping. A left press picks an eye, picks an interior
 * vertex, or inserts a vertex on the nearest segment, and moving the mouse then drags it while
 * tracking is set. A right press deletes an interior vertex; ValueChanged is raised after a
 * deletion and when a left drag ends.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RenleZa;

using PopArtLibrary;

#pragma warning disable 219
#pragma warning disable 162


namespace PopArtLibrary
{
	/// <summary>
	/// The single-argument constructor stores the position in the min field, so Position and Min
	/// return the same value and Max stays 0.
	/// </summary>
	public class HistogramEventArgs : EventArgs
	{
		int min, max;
		public HistogramEventArgs(int pos) { min = pos; }
		public HistogramEventArgs(int min, int max) { this.min = min; this.max = max; }
		public int Min { get { return min; } }
		public int Max { get { return max; } }
		public int Position { get { return min; } }

	}

	public class MCEscherControl : UserControl
	{
		Container components = null;

		public MCEscherControl()
		{
			// Double buffering plus ResizeRedraw makes the whole grid repaint without flicker
			// whenever the control is resized.
			SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer,
				true
				);
			InitializeComponent();


			SortTabIndex sorter = new SortTabIndex();
			sorter.Sort(this);
		}

		protected override void Dispose(bool disposing)
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
				components = null;
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			SuspendLayout();

			BackColor = Color.White;
			Name = "MCEscherControl";

			ResumeLayout(false);
		}

		public event System.EventHandler ValueChanged;

		protected virtual void OnValueChanged()
		{
			Utility.RaiseEvent(this, ValueChanged);
		}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			DrawToGraphics(e.Graphics);

			base.OnPaint (e);
		}

		bool tracking;

        public MCEscher mcEscher;

		/// <summary>
		/// Both proxies read null and ignore writes while mcEscher is null, so the drawing and
		/// hit-testing code only needs null checks on the arrays.
		/// </summary>
		PointF[] p1 { get {	return mcEscher != null ? mcEscher.P1 : null; } set { if (mcEscher != null) mcEscher.P1 = value; } }
		PointF[] p2 { get { return mcEscher != null ? mcEscher.P2 : null; } set { if (mcEscher != null) mcEscher.P2 = value; } }
		/// <summary>
		/// The eyes flag gates both drawing and hit-testing of the eye points.
		/// </summary>
		bool curve { get { return mcEscher != null && mcEscher.info.Bool2; } }
		bool eyes { get { return mcEscher != null && mcEscher.info.Bool4; } }

		/// <summary>
		/// Starts negative so the crosshair, which needs coordinates of at least 0, is not drawn
		/// before the first mouse move.
		/// </summary>
		Point lastMouseXY = new Point(int.MinValue, int.MinValue);
		/// <summary>
		/// X selects the polyline (0 for p1, 1 for p2) and Y the vertex index; (-1,-1) means none.
		/// curIndex holds the vertex being dragged, eyeIndex is 1 or 2 for a dragged or hovered
		/// eye, -1 otherwise.
		/// </summary>
		Point nearestIndex = new Point(-1, -1);
		int eyeIndex = -1;
		Point curIndex = new Point(-1, -1);

		/// <summary>
		/// The square is 18 cells: a margin of 4 cells on each side leaves 10 cells for the w-unit
		/// editing span.
		/// </summary>
		int gridCount = 18;
		float origin = 4f;
		int eyeSize = 5, eyeSizeSelected = 7;

		float w = 100;


		private void DrawToGraphics(Graphics g)
		{
			try
			{

				g.Clear( BackColor );
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

				Pen p = new Pen(Color.FromArgb(128, 128, 128, 128), 1);
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

				Rectangle r = ClientRectangle;
				r.Width = Math.Min(r.Width, r.Height);
				r.Height = r.Width;

				// The division is integer, so s is a whole number of pixels; a 370-pixel square
				// gives s = 20, not 20.56.
				float s = r.Width/gridCount;

				// Pixels per normalized unit: with s = 20, sc = (18 - 8) * 20 / 100 = 2, so
				// normalized 0..100 lands on pixels 80..280.
				float sc = (((gridCount-2f*origin)*s)/w);

				for ( int i=1; i<gridCount; i++ )
				{
					float x = r.Left + i*s;
					float y = r.Top + i*s;

					g.DrawLine(p, x, r.Top, x, r.Bottom);
					g.DrawLine(p, r.Left, y, r.Right, y);
				}

				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

				if ( mcEscher == null ) return;

				float ox1 = r.Left + origin*s;
				float oy1 = r.Top + origin*s;

				// These two types get an equilateral triangle with a 10-cell base and apex height
				// sqrt(3) * 5 cells, plus a vertical line through the apex.
				if (mcEscher.EscherType == EscherType.FlyingFish || mcEscher.EscherType == EscherType.Birds)
				{
					float cx = ox1 + 5f*s;
					float cy = oy1 + (float)Math.Sqrt(3)*5f*s;

					g.DrawLine(Pens.Red, cx, r.Top, cx, r.Bottom);
					g.DrawLine(Pens.Red, ox1, oy1, ox1+10f*s, oy1);
					g.DrawLine(Pens.Red, cx, cy, ox1, oy1);
					g.DrawLine(Pens.Red, cx, cy, ox1+10f*s, oy1);
				}
				else
				{
                    // Other types get a 10 by 10 cell square outlined by full-width lines;
                    // StrongMen adds the diagonal from its bottom-left to its top-right corner.
                    float ox3 = r.Left + origin * s + 10f * s;
                    float oy3 = r.Top + origin * s + 10f * s;


                    g.DrawLine(Pens.Red, ox1, r.Top, ox1, r.Bottom);
					g.DrawLine(Pens.Red, ox3, r.Top, ox3, r.Bottom);

					g.DrawLine(Pens.Red, r.Left, oy1, r.Right, oy1);
					g.DrawLine(Pens.Red, r.Left, oy3, r.Right, oy3);

					if ( mcEscher.EscherType==EscherType.StrongMen )
					{
						g.DrawLine(Pens.Red, ox1, oy3, ox3, oy1);
					}
				}



				p.Dispose();


				Pen pm = new Pen( Color.FromArgb(128,0,0,255) );

				// The crosshair shows only during a drag.
				if (tracking)
				{
					if (lastMouseXY.Y >= 0) g.DrawLine(pm, 0, lastMouseXY.Y, Width, lastMouseXY.Y);
					if (lastMouseXY.X >= 0) g.DrawLine(pm, lastMouseXY.X, 0, lastMouseXY.X, Height);
				}

				pm.Dispose();



				if ( p1==null && p2==null ) return;

				SolidBrush b = new SolidBrush(ForeColor);
				Pen pf = new Pen(ForeColor, 1);
				Pen pb = new Pen(Color.Black, 1);
				pb.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

				if ( p1!=null )
				{
					PointF[] cps = new PointF[p1.Length];

					for ( int i=0; i<p1.Length; i++ ) cps[i] = GetControlPoint(p1[i], s, sc);

					g.DrawLines(pb, cps);

					// Endpoints get no handle, matching NearestIndex, which only picks interior
					// vertices. The hovered vertex is drawn larger and white, and it is hidden
					// while it is being dragged.
					for ( int i=1; i<cps.Length-1; i++ )
					{
						bool nearest = nearestIndex.X==0 && nearestIndex.Y==i;

						if ( !nearest || !tracking )
						{
							RectangleF rcp = Utility.RectangleFromCenter(cps[i], nearest ? 4 : 2);

							g.FillEllipse(nearest ? Brushes.White : b , rcp);

							if ( nearest ) g.DrawEllipse(pb, rcp);
						}
					}
				}
				if ( p2!=null )
				{
					PointF[] cps = new PointF[p2.Length];

					for ( int i=0; i<p2.Length; i++ ) cps[i] = GetControlPoint(p2[i], s, sc);

					g.DrawLines(pb, cps);

					for ( int i=1; i<cps.Length-1; i++ )
					{
						bool nearest = nearestIndex.X==1 && nearestIndex.Y==i;

						if ( !nearest || !tracking )
						{
							RectangleF rcp = Utility.RectangleFromCenter(cps[i], nearest ? 4 : 2);

							g.FillEllipse(nearest ? Brushes.White : b , rcp);

							if ( nearest ) g.DrawEllipse(pb, rcp);
						}
					}
				}

				if ( eyes )
				{
					g.DrawEllipse(pb, Utility.RectangleFromCenter(GetControlPoint(mcEscher.Eye1, s, sc), eyeIndex==1 ? eyeSizeSelected : eyeSize ));
					if (DrawEye2()) g.DrawEllipse(pb, Utility.RectangleFromCenter(GetControlPoint(mcEscher.Eye2, s, sc), eyeIndex==2 ? eyeSizeSelected : eyeSize ));
				}

				pb.Dispose();

				pf.Dispose();
				b.Dispose();

			}
			catch(Exception e){MyMsgBox.ErrorBoxDev(this, e);}
		}

		/// <summary>
		/// Only these four types have a second eye.
		/// </summary>
		bool DrawEye2()
		{
			if (mcEscher.EscherType == EscherType.Escher || mcEscher.EscherType == EscherType.Horsemen ||
				mcEscher.EscherType == EscherType.StrongMen || mcEscher.EscherType == EscherType.FlyingFish)
			{
				return true;
			}
			return false;
		}

		PointF GetControlPoint(PointF p, float s, float f)
		{
			return new PointF(origin*s+p.X*f, origin*s+p.Y*f );
		}

		/// <summary>
		/// Clamps to -40..140 for w = 100; with s = 20 and f = 2 that is pixels 0..360, exactly the
		/// grid square.
		/// </summary>
		PointF GetNormalizedPoint(int x, int y)
		{
			Rectangle r = ClientRectangle;

			float s = Math.Min(r.Width, r.Height)/gridCount;

			float f = ((gridCount-2f*origin)*s)/(w);

			return new PointF(Math.Max(-4f*w/10f, Math.Min(14f*w/10f, (x-origin*s)/f)), Math.Max(-4f*w/10f, Math.Min(14f*w/10f, (y-origin*s)/f)));
		}

		int EyeIndex(int x, int y)
		{
			if (!eyes) return -1;

			try
			{
				Rectangle r = ClientRectangle;

				float s = Math.Min(r.Width, r.Height)/gridCount;

				float f = ((gridCount-2f*origin)*s)/(w);

				{
					PointF cp = GetControlPoint(mcEscher.Eye1, s, f);
					float dx = cp.X - x, dy = cp.Y - y;

					// The hit radius is always eyeSize pixels, even when the eye is drawn with the
					// larger selected size; Eye1 is tested first, so it wins where the two
					// overlap.
					if (dx*dx + dy*dy < eyeSize*eyeSize) return 1;
				}

				if (DrawEye2())
				{
					PointF cp = GetControlPoint(mcEscher.Eye2, s, f);
					float dx = cp.X - x, dy = cp.Y - y;

					if (dx*dx + dy*dy < eyeSize*eyeSize) return 2;
				}

				return -1;
			}
			catch(Exception e){MyMsgBox.ErrorBoxDev(this, e);}

			return -1;
		}

		Point NearestIndex(int x, int y)
		{
			Point nearest = new Point(-1, -1);

			try
			{
				Rectangle r = ClientRectangle;

				float s = Math.Min(r.Width, r.Height)/gridCount;

				float f = ((gridCount-2f*origin)*s)/(w);

				float xx = (x-(origin*s))/f;
				float yy = (y-(origin*s))/f;

				// A 4-pixel pick radius is converted to normalized units, e.g. 2 units when f = 2.
				// The strict comparison keeps the earliest vertex on ties.
				float reclickrange = 4/f;
				float minDist = float.MaxValue;

				for ( int c=0; c<2; c++ )
				{
					PointF[] ps = c==0 ? p1 : p2;

					if ( ps==null ) continue;

					#region identify selected point
					for ( int i=1; i<ps.Length-1; i++ )
					{
						float dx = xx - ps[i].X, dy = yy - ps[i].Y;

						float d = MyMath.Pythagoras(dx, dy);

						if ( d<reclickrange && d<minDist )
						{
							nearest.X = c;
							nearest.Y = i;

							minDist = d;
						}
					}
					#endregion
				}

			}
			catch(Exception e){MyMsgBox.ErrorBoxDev(this, e);}

			return nearest;
		}



		Point NearestLineIndex(int x, int y)
		{
			Point nearest = new Point(-1, -1);

			try
			{
				Rectangle r = ClientRectangle;

				float s = Math.Min(r.Width, r.Height)/gridCount;

				float f = ((gridCount-2f*origin)*s)/(w);

				float xx = (x-(origin*s))/f;
				float yy = (y-(origin*s))/f;

				float minDist = float.MaxValue;

				for ( int c=0; c<2; c++ )
				{
					PointF[] ps = c==0 ? p1 : p2;

					if ( ps==null ) continue;

					#region identify selected point
					// Every segment is considered, including those touching endpoints, and there
					// is no distance limit, so any polyline with two or more points yields a
					// segment.
					for ( int i=0; i<ps.Length-1; i++ )
					{
						float d = (float)Math.Sqrt( MyMath.DistanceToLine(xx, yy, ps[i], ps[i+1], new PointF((ps[i].X+ps[i+1].X)/2,(ps[i].Y+ps[i+1].Y)/2), 8, 1)) ;

						if ( d<minDist )
						{
							nearest.X = c;
							nearest.Y = i;

							minDist = d;
						}
					}
					#endregion
				}
			}
			catch(Exception e){MyMsgBox.ErrorBoxDev(this, e);}

			return nearest;
		}



		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			try
			{
				// Selections are cleared on every press, so a press that hits nothing leaves
				// nothing selected.
				nearestIndex = new Point(-1, -1);
				curIndex = nearestIndex;

				eyeIndex = -1;

				if ( e.Button==MouseButtons.Left )
				{
					// Eyes take priority over vertices for the left button.
					eyeIndex = EyeIndex(e.X, e.Y);

					if ( eyeIndex != -1 )
					{
						tracking = true;
						return;
					}
				}

				nearestIndex = NearestIndex(e.X, e.Y);

				if ( e.Button==MouseButtons.Right )
				{
					if ( nearestIndex.X != -1 && nearestIndex.Y != -1 )
					{
						int j = 0;

						if ( nearestIndex.X==0 && p1!=null )
						{
							// The copy is one shorter and skips the picked index; endpoints can
							// never be deleted because NearestIndex only returns interior
							// vertices.
							PointF[] ps1 = new PointF[p1.Length-1];

							for ( int i=0; i<p1.Length; i++ )
							{
								if ( i!=nearestIndex.Y ) ps1[j++] = p1[i];
							}

							p1 = ps1;
						}
						else if ( nearestIndex.X==1 && p2!=null )
						{
							PointF[] ps2 = new PointF[p2.Length-1];

							for ( int i=0; i<p2.Length; i++ )
							{
								if ( i!=nearestIndex.Y ) ps2[j++] = p2[i];
							}

							p2 = ps2;
						}

						nearestIndex = new Point(-1, -1);


						OnValueChanged();
					}
				}
				else if ( e.Button==MouseButtons.Left )
				{
					curIndex = nearestIndex;

					#region not nearest point
					if ( curIndex.X == -1 || curIndex.Y == -1 )
					{
						// The new point goes right after the segment's start vertex: for index 2
						// in a 5-point line it becomes element 3 of a 6-point array.
						Point nli = NearestLineIndex(e.X, e.Y);

						int c = nli.X, index = nli.Y;

						int j = 0;

						if ( c==0 && p1!=null )
						{
							PointF[] ps = new PointF[p1.Length+1];

							for ( int i=0; i<p1.Length; i++ )
							{
								ps[j++] = p1[i];

								if ( i==index ) ps[j++] = GetNormalizedPoint(e.X, e.Y);
							}

							p1 = ps;
						}
						else if ( c==1 && p2!=null )
						{
							PointF[] ps = new PointF[p2.Length+1];

							for ( int i=0; i<p2.Length; i++ )
							{
								ps[j++] = p2[i];

								if ( i==index ) ps[j++] = GetNormalizedPoint(e.X, e.Y);
							}

							p2 = ps;
						}

						// Hit-testing again selects the vertex just inserted under the cursor, so
						// the same press starts dragging it.
						nearestIndex = NearestIndex(e.X, e.Y);
						curIndex = nearestIndex;
					}
					#endregion

					tracking = true;
				}
			}
			catch(Exception e2){MyMsgBox.ErrorBoxDev(this, e2);}

			// Running the move handler applies the press position at once and repaints.
			OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			try
			{
				if ( tracking && e.Button==MouseButtons.Left )
				{
					tracking = false;

					OnValueChanged();
				}
			}
			catch(Exception e2){MyMsgBox.ErrorBoxDev(this, e2);}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			try
			{
				// A move with no buttons down means the release was missed, e.g. outside the
				// control, so the drag stops.
				if ( tracking && e.Button==MouseButtons.None ) tracking = false;
				if ( tracking && eyeIndex==-1 )
				{
					// A left press that selected neither an eye nor a vertex (e.g. no polylines
					// exist) does not start a drag.
					if ( curIndex.X == -1 || curIndex.Y == -1 ) tracking = false;
				}

				if ( tracking )
				{
					if ( eyeIndex==1 )
					{
						mcEscher.Eye1 = GetNormalizedPoint(e.X, e.Y);
					}
					else if ( eyeIndex==2 )
					{
						mcEscher.Eye2 = GetNormalizedPoint(e.X, e.Y);
					}
					else if ( curIndex.X==0 )
					{
						// The array comes from the p1 proxy and is indexed with curIndex.Y, which
						// is set by the press that started the drag.
						if ( p1!=null ) p1[curIndex.Y] = GetNormalizedPoint(e.X, e.Y);
					}
					else if ( curIndex.X==1)
					{
						if ( p2!=null ) p2[curIndex.Y] = GetNormalizedPoint(e.X, e.Y);
					}
				}
				else
				{
					// When not dragging, hover hit-testing updates the highlight; a hovered eye
					// suppresses the vertex highlight.
					eyeIndex = EyeIndex(e.X, e.Y);

					if ( eyeIndex==-1 ) nearestIndex = NearestIndex(e.X, e.Y);
					else nearestIndex = new Point(-1, -1);
				}

				lastMouseXY = new Point(e.X, e.Y);

				Invalidate();
			}
			catch(Exception e2){MyMsgBox.ErrorBoxDev(this, e2);}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			try
			{
				// The hover highlight is cleared when the mouse leaves the control.
				nearestIndex = new Point(-1, -1);	Invalidate();
			}
			catch(Exception e2){MyMsgBox.ErrorBoxDev(this, e2);}

			base.OnMouseLeave (e);
		}
	}
}
