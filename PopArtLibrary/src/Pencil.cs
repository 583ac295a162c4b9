/*
 * Draws a freehand stroke, given as a point array, onto a bitmap with a BrushPen, or as a dark
 * translucent selection outline. Reset sets the pen and mode and clears the points, so Points must
 * be set again before anything is drawn; each drawing entry point returns without drawing when
 * there are no points. The Apply overload that takes a point and a tolerance draws on a copy. It
 * then whitens every pixel whose luminance in orgImg differs from that of the chosen point by more
 * than the tolerance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	///     <para>
	///         Pencil.
	///     </para>
	/// </summary>
	public class Pencil : Filter
	{
		#region Variables

		private Point[] points;
		public BrushPen brushPen;
		private bool antiAlias;
		private bool selection;
		private bool start; // first point

		#endregion

		public override void Init()
		{
		}

		public override IFilter Clone()
		{
			// Only the effect type is carried over; the pen, points and flags start unset.
			return new Pencil(effectType);
		}

		public Pencil(EffectType effectType)
		{
			this.effectType = effectType;
		}

		public void Reset(EffectType effectType, BrushPen brushPen, bool antiAlias, bool selection)
		{
			this.effectType = effectType;
			this.brushPen = brushPen;
			this.antiAlias = antiAlias;
			this.Selection = selection;

			points = null;
		}

		#region Properties

		public bool Start
		{
			get { return start; }
			set { start = value; }
		}

		public Point[] Points
		{
			set { points = value; }
		}

		public bool AntiAlias
		{
			get { return antiAlias; }
			set { antiAlias = value; }
		}

		public bool Selection
		{
			get { return selection; }
			set { selection = value; }
		}

		#endregion

		public override Bitmap Apply(Bitmap srcImg)
		{
			// Draws on a copy so srcImg keeps its pixels.
			Bitmap dstImg = (Bitmap)srcImg.Clone();

			this.Apply(dstImg, (Bitmap)null);

			return dstImg;
		}

		/// <summary>
		/// Draws straight onto srcImg at scale 100; errors are reported through the message box
		/// rather than thrown.
		/// </summary>
		public override void Apply(Bitmap srcImg, Bitmap orgImg)
		{
			if (this.brushPen == null || points == null || points.Length == 0)
			{
				return;
			}

			try
			{
				Graphics g = Graphics.FromImage(srcImg);
				Draw(g, 100);

				g.Dispose();
				g = null;
			}
			catch (Exception exception)
			{
				MyMsgBox.ErrorBoxDev(exception);
			}
		}

		public unsafe Bitmap Apply(Bitmap srcImg, Bitmap orgImg, Point p, int tolerance)
		{
			Bitmap dstImg = (Bitmap)srcImg.Clone();

			if (this.brushPen == null || points == null || points.Length == 0)
			{
				return dstImg;
			}

			try
			{
				Graphics g = Graphics.FromImage(dstImg);
				Draw(g, 100);

				g.Dispose();
				g = null;

				Color c = Utility.GetPixel(orgImg, p.X, p.Y);
				// Luminance from weights 0.2125, 0.7154 and 0.0721; each compared pixel uses the
				// same weights.
				float lumo = 0.2125f * c.R + 0.7154f * c.G + 0.0721f * c.B;

				int width = dstImg.Width;
				int height = dstImg.Height;

				// Do processing.
				BitmapData dstData = Utility.LockBits(dstImg, width, height);
				BitmapData srcData = orgImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);  // Read only

				int dstOffset = srcData.Stride - width * 4;

				byte* src0 = (byte*)srcData.Scan0.ToPointer();
				byte* dstPtr = (byte*)dstData.Scan0.ToPointer();

				for (int y = 0; y < height; ++y)
				{
					for (int x = 0; x < width; ++x, src0 += 4, dstPtr += 4)
					{
						float lumo2 = 0.2125f * src0[2] + 0.7154f * src0[1] + 0.0721f * src0[0];

						// With picked luminance 100 and tolerance 30, a pixel of luminance 140
						// differs by 40 and turns white, while one of 120 keeps its colour; alpha
						// is left as is.
						if (Math.Abs(lumo - lumo2) > tolerance)
						{
							dstPtr[2] = 255;
							dstPtr[1] = 255;
							dstPtr[0] = 255;
						}
					}

					src0 += dstOffset;
					dstPtr += dstOffset;
				}

				// Unlock the bits:
				Utility.UnlockBits(dstImg, dstData);
				Utility.UnlockBits(orgImg, srcData);
			}
			catch (Exception exception)
			{
				MyMsgBox.ErrorBoxDev(exception);
			}

			return dstImg;
		}

		/// <summary>
		///     <para>
		///         Draw pencil.
		///     </para>
		/// </summary>
		/// <param name="g">
		///     <para>
		///         Graphics.
		///     </para>
		/// </param>
		/// <param name="scale">
		///     <para>
		///         Scale.
		///     </para>
		/// </param>
		public void Draw(Graphics g, float scale)
		{
			if ((this.brushPen == null && !this.selection) || points == null || points.Length == 0)
			{
				return;
			}

			try
			{
				SmoothingMode oldSmooting = g.SmoothingMode;
				// Selection outlines are drawn without antialiasing; the previous mode is restored
				// after drawing.
				g.SmoothingMode = antiAlias && !this.selection ? SmoothingMode.AntiAlias : SmoothingMode.None;

				if (this.selection)
				{
					Color selectionColor = Color.FromArgb(192, 0, 0, 0);

					// Width is scale percent of the pen width, or of 1 when there is no pen: pen 8
					// at scale 50 gives 4.
					Pen pen1 = new Pen(selectionColor, scale * (brushPen != null ? brushPen.Width : 1f) / 100);

					pen1.StartCap = pen1.EndCap = LineCap.Round;
					pen1.LineJoin = LineJoin.Round;
					pen1.DashStyle = DashStyle.Solid;

					// DrawLines joins consecutive points, so a lone point is drawn as a dot
					// instead.
					if (points.Length == 1)
					{
						DrawPoint(g, pen1, selectionColor, points);
					}
					else
					{
						g.DrawLines(pen1, points);
					}
				

					pen1.Dispose();
					pen1 = null;
				}
				else
				{
					float width = brushPen.Width;

					// The shared pen's width changes only for this call and is restored below,
					// never dropping under 1: width 10 at scale 5 would be 0.5 and becomes 1.
					if (scale != 100)
					{
						brushPen.Width = Math.Max(1f, scale * brushPen.Width / 100);
					}

					if (points.Length == 1)
					{
						DrawPoint(g, brushPen.pen, brushPen.Color, points);
					}
					else
					{
						brushPen.DrawLines(g, points);
					}

					brushPen.Width = width;
				}

				g.SmoothingMode = oldSmooting;
			}
			catch (Exception exception)
			{
				MyMsgBox.ErrorBoxDev(exception);
			}
		}

		/// <summary>
		/// Draws a dot at the first point. At width 1 or less it is one pixel with smoothing off;
		/// with round caps it is a filled ellipse, otherwise a filled square, both from
		/// Utility.RectangleFromCenter with half the pen width. Draw restores the smoothing mode
		/// afterwards.
		/// </summary>
		public void DrawPoint(Graphics g, Pen pen, Color color, Point[] points)
		{
			try
			{
				SolidBrush brush = new SolidBrush(color);

				if (pen.Width <= 1)
				{
					g.SmoothingMode = SmoothingMode.None;
					g.FillRectangle(brush, points[0].X, points[0].Y, 1, 1);
				}
				else if (pen.StartCap == LineCap.Round)
				{
					g.FillEllipse(brush, Utility.RectangleFromCenter(points[0], pen.Width / 2));
				}
				else
				{
					g.FillRectangle(brush, Utility.RectangleFromCenter(points[0], pen.Width / 2));
				}

				brush.Dispose();
				brush = null;
			}
			catch (Exception exception)
			{
				MyMsgBox.ErrorBoxDev(exception);
			}
		}
	}
}
