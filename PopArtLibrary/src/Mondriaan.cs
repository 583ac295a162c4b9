/*
 * Paints a grid of black lines with red, yellow, blue and black blocks, sized to the source, then
 * passes it with the source through ApplyBrush. While defaultMondriaan is still true, and a random
 * draw is a multiple of 10, a fixed layout is drawn at set fractions of the size. Otherwise a
 * random layout is drawn on a canvas enlarged by one line width. Before drawing, its line
 * endpoints are stretched to the nearest crossing line or to the edge, and the canvas is cropped
 * back afterwards. SetParam, which GetParamName calls, clears defaultMondriaan, so the fixed
 * layout no longer appears for that instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
	public class Mondriaan : Filter
	{
		/// <summary>
		/// Starts true and is cleared by SetParam; Init does not set it back.
		/// </summary>
		private bool defaultMondriaan = true;

		public Mondriaan()
		{
			Init();
		}

		public override void Init()
		{
			effectType = EffectType.EFFECTTYPE_MONDRIAAN;
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return base.Clone(new Mondriaan());
		}

		public override void SetParam(int index)
		{
			defaultMondriaan = false;
		}

		public override int GetParamCount()
		{
			// Twenty-four named entries; the index only affects the name text.
			return 24;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return LP.Name(language, EffectType.EFFECTTYPE_MONDRIAAN) + " " + (index + 1).ToString();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bitmap;
			Graphics gf;
			Pen pen;
			int width = srcImg.Width;
			int height = srcImg.Height;
			Brush black = Brushes.Black;
			Brush red = Brushes.Red;
			Brush yellow = Brushes.Yellow;
			Brush blue = Brushes.Blue;
			// Line width is one fortieth of the shorter side: 800x600 gives 15 px.
			int width2 = Math.Min(width, height) / 40;
			if (defaultMondriaan && Utility.Rand(rand, 101) % 10 == 0)
			{
				// Cloned only to get a bitmap of the same size, then cleared to white.
				bitmap = (Bitmap)srcImg.Clone();
				gf = Graphics.FromImage(bitmap);
				gf.SmoothingMode = SmoothingMode.None;
				gf.Clear(Color.White);
				pen = new Pen(black, width2);
				// Fixed fractions of the size. With width 1000: x1 = 100, x2 = 350, x3 = 600, x4 =
				// 950.
				int x1 = width / 10;
				int x2 = width * 35 / 100;
				int x3 = width * 6 / 10;
				int x4 = width * 95 / 100;
				int y1 = height / 10;
				int y2 = height * 35 / 100;
				int y3 = height * 6 / 10;
				int y4 = height * 75 / 100;
				int y5 = height * 85 / 100;
				int y6 = height * 95 / 100;
				L l1 = new L(x1, y1, x1, height);
				L l2 = new L(width / 5, 0, width / 5, y1);
				L l3 = new L(x2, y3, x2, height);
				L l4 = new L(x4, 0, x4, height);
				L l5 = new L(width * 155 / 200, y2, width * 155 / 200, y3);
				L l6 = new L(0, y1, x4, y1);
				L l7 = new L(0, y2, x1, y2);
				L l8 = new L(x3, y2, x4, y2);
				L l9 = new L(0, y4, width, y4);
				L l10 = new L(x2, y6, x4, y6);
				L l11 = new L(x1, y5, x3, y5);
				L l12 = new L(x3, 0, x3, y6);
				L l13 = new L(x1, y3, x4, y3);
				// Blocks are filled before the lines so the black lines sit on top of their edges.
				gf.FillRectangle(red, x1, y1, x3 - x1, y3 - y1);
				gf.FillRectangle(yellow, x3, 0, x4 - x3, y2);
				gf.FillRectangle(yellow, 0, y4, x1, height - y4);
				gf.FillRectangle(blue, x3, y4, x4 - x3, y6 - y4);
				gf.FillRectangle(red, x4, y4, width - x4, height - y4);
				gf.FillRectangle(black, x1, y3, x2 - x1, y5 - y3);
				gf.FillRectangle(black, x2, y5, x3 - x2, y6 - y5);
				gf.DrawLine(pen, l1.p1, l1.p2);
				gf.DrawLine(pen, l2.p1, l2.p2);
				gf.DrawLine(pen, l3.p1, l3.p2);
				gf.DrawLine(pen, l4.p1, l4.p2);
				gf.DrawLine(pen, l5.p1, l5.p2);
				gf.DrawLine(pen, l6.p1, l6.p2);
				gf.DrawLine(pen, l7.p1, l7.p2);
				gf.DrawLine(pen, l8.p1, l8.p2);
				gf.DrawLine(pen, l9.p1, l9.p2);
				gf.DrawLine(pen, l10.p1, l10.p2);
				gf.DrawLine(pen, l11.p1, l11.p2);
				gf.DrawLine(pen, l12.p1, l12.p2);
				gf.DrawLine(pen, l13.p1, l13.p2);
			}
			else
			{
				// The canvas grows by one line width on the right and bottom, and the width is
				// recomputed from it. For 800x600 that is 815x615, still a 15 px line.
				Bitmap srcImg2 = MyImage.NewImage(srcImg, width + width2, height + width2);
				width = srcImg2.Width;
				height = srcImg2.Height;
				gf = Graphics.FromImage(srcImg2);
				gf.SmoothingMode = SmoothingMode.None;
				gf.Clear(Color.White);
				width2 = Math.Min(width, height) / 40;
				
				pen = new Pen(black, width2);
				// Each coordinate is a percentage. Either a fixed default is used or 5 times a
				// Rand(rand, 18) value is, and 5 is added to both. x4 and y6 take their default
				// only when Rand(rand, 100) is below 20.
				int x1 = 5 + ((Utility.Rand(rand, 2) == 0) ? 5 : (Utility.Rand(rand, 18) * 5));
				int x2 = 5 + ((Utility.Rand(rand, 2) == 0) ? 30 : (Utility.Rand(rand, 18) * 5));
				int x3 = 5 + ((Utility.Rand(rand, 2) == 0) ? 55 : (Utility.Rand(rand, 18) * 5));
				int x4 = 5 + ((Utility.Rand(rand, 100) < 20) ? 85 : (Utility.Rand(rand, 18) * 5));
				int y1 = 5 + ((Utility.Rand(rand, 2) == 0) ? 5 : (Utility.Rand(rand, 18) * 5));
				int y2 = 5 + ((Utility.Rand(rand, 2) == 0) ? 30 : (Utility.Rand(rand, 18) * 5));
				int y3 = 5 + ((Utility.Rand(rand, 2) == 0) ? 55 : (Utility.Rand(rand, 18) * 5));
				int y4 = 5 + ((Utility.Rand(rand, 2) == 0) ? 70 : (Utility.Rand(rand, 18) * 5));
				int y5 = 5 + ((Utility.Rand(rand, 2) == 0) ? 80 : (Utility.Rand(rand, 18) * 5));
				int y6 = 5 + ((Utility.Rand(rand, 100) < 20) ? 85 : (Utility.Rand(rand, 18) * 5));
				// Percentages become pixels on the enlarged canvas: 35 on width 815 gives 285.
				x1 = x1 * width / 100;
				x2 = x2 * width / 100;
				x3 = x3 * width / 100;
				x4 = x4 * width / 100;
				y1 = y1 * height / 100;
				y2 = y2 * height / 100;
				y3 = y3 * height / 100;
				y4 = y4 * height / 100;
				y5 = y5 * height / 100;
				y6 = y6 * height / 100;
				
				// Same scheme as the fixed layout, except that l4 stops at y3 and the fixed
				// layout's short line between y2 and y3 is left out.
				L l1 = new L(x1, y1, x1, height);
				L l2 = new L(width / 5, 0, width / 5, y1);
				L l3 = new L(x2, y3, x2, height);
				L l4 = new L(x4, 0, x4, y3);
				L l5 = new L(0, y1, x4, y1);
				L l6 = new L(0, y2, x1, y2);
				L l7 = new L(x3, y2, x4, y2);
				L l8 = new L(0, y4, width, y4);
				L l9 = new L(x2, y6, x4, y6);
				L l10 = new L(x1, y5, x3, y5);
				L l11 = new L(x3, 0, x3, y6);
				L l12 = new L(x1, y3, x4, y3);
				
				// Each call tests one line against the other eleven, l1 through l12 in turn, and
				// may move that line's endpoints.
				Intersection(ref l1, width, height, l2, l3, l4, l5, l6, l7, l8, l9, l10, l11, l12);
				Intersection(ref l2, width, height, l1, l3, l4, l5, l6, l7, l8, l9, l10, l11, l12);
				Intersection(ref l3, width, height, l2, l1, l4, l5, l6, l7, l8, l9, l10, l11, l12);
				Intersection(ref l4, width, height, l2, l3, l1, l5, l6, l7, l8, l9, l10, l11, l12);
				Intersection(ref l5, width, height, l2, l3, l4, l1, l6, l7, l8, l9, l10, l11, l12);
				Intersection(ref l6, width, height, l2, l3, l4, l5, l1, l7, l8, l9, l10, l11, l12);
				Intersection(ref l7, width, height, l2, l3, l4, l5, l6, l1, l8, l9, l10, l11, l12);
				Intersection(ref l8, width, height, l2, l3, l4, l5, l6, l7, l1, l9, l10, l11, l12);
				Intersection(ref l9, width, height, l2, l3, l4, l5, l6, l7, l8, l1, l10, l11, l12);
				Intersection(ref l10, width, height, l2, l3, l4, l5, l6, l7, l8, l9, l1, l11, l12);
				Intersection(ref l11, width, height, l2, l3, l4, l5, l6, l7, l8, l9, l10, l1, l12);
				Intersection(ref l12, width, height, l2, l3, l4, l5, l6, l7, l8, l9, l10, l11, l1);
				
				// Min and Abs are needed because random coordinates can come in either order; they
				// turn each pair into a left/top corner and a positive size.
				gf.FillRectangle(red, Math.Min(x1, x3), Math.Min(y1, y3), Math.Abs(x3 - x1), Math.Abs(y3 - y1));
				gf.DrawRectangle(pen, Math.Min(x1, x3), Math.Min(y1, y3), Math.Abs(x3 - x1), Math.Abs(y3 - y1));
				gf.FillRectangle(yellow, Math.Min(x3, x4), 0, Math.Abs(x4 - x3), Math.Abs(y2));
				// The outline starts at -width2, so its top edge falls outside the canvas and only
				// the sides and bottom show.
				gf.DrawRectangle(pen, Math.Min(x3, x4), -width2, Math.Abs(x4 - x3), Math.Abs(y2) + width2);
				// The lower-left yellow block and the lower-right red block are each drawn only
				// when their random test passes.
				if (Utility.Rand(rand, 101) % 4 == 0)
				{
					gf.FillRectangle(yellow, 0, y4, Math.Abs(x1), Math.Abs(height - y4));
					gf.DrawRectangle(pen, -width2, y4, Math.Abs(x1) + width2, Math.Abs(height - y4));
				}
				if (Utility.Rand(rand, 101) % 2 == 0)
				{
					gf.FillRectangle(red, x4, y4, Math.Abs(width - x4), Math.Abs(height - y4));
					gf.DrawRectangle(pen, x4, y4, Math.Abs(width - x4), Math.Abs(height - y4));
				}
				// Blue and black blocks are capped at half the canvas width and height.
				gf.FillRectangle(blue, Math.Min(x3, x4), Math.Min(y4, y6), Math.Min(width / 2, Math.Abs(x4 - x3)), Math.Min(height / 2, Math.Abs(y6 - y4)));
				gf.DrawRectangle(pen, Math.Min(x3, x4), Math.Min(y4, y6), Math.Min(width / 2, Math.Abs(x4 - x3)), Math.Min(height / 2, Math.Abs(y6 - y4)));
				gf.FillRectangle(black, Math.Min(x1, x2), Math.Min(y3, y5), Math.Min(width / 2, Math.Abs(x2 - x1)), Math.Min(height / 2, Math.Abs(y5 - y3)));
				gf.DrawRectangle(pen, Math.Min(x1, x2), Math.Min(y3, y5), Math.Min(width / 2, Math.Abs(x2 - x1)), Math.Min(height / 2, Math.Abs(y5 - y3)));
				
				gf.DrawLine(pen, l1.p1, l1.p2);
				gf.DrawLine(pen, l2.p1, l2.p2);
				gf.DrawLine(pen, l3.p1, l3.p2);
				gf.DrawLine(pen, l4.p1, l4.p2);
				gf.DrawLine(pen, l5.p1, l5.p2);
				gf.DrawLine(pen, l6.p1, l6.p2);
				gf.DrawLine(pen, l7.p1, l7.p2);
				gf.DrawLine(pen, l8.p1, l8.p2);
				gf.DrawLine(pen, l9.p1, l9.p2);
				gf.DrawLine(pen, l10.p1, l10.p2);
				gf.DrawLine(pen, l11.p1, l11.p2);
				gf.DrawLine(pen, l12.p1, l12.p2);
				
				// Cropping to the source size cuts off the extra strip on the right and bottom, so
				// an 815x615 canvas returns to 800x600.
				bitmap = MyImage.Clone(srcImg2, new Rectangle(0, 0, srcImg.Width, srcImg.Height));
				Utility.DisposeImage(ref srcImg2);
			}
			// Graphics and pen are released here for both branches.
			gf.Dispose();
			gf = null;
			pen.Dispose();
			pen = null;
			return ApplyBrush(srcImg, bitmap);
		}

		/// <summary>
		/// Stretches a line whose endpoint touches neither the canvas border nor another line. A
		/// horizontal line moves that end to x = 0 or w; any other line moves it to y = 0 or h,
		/// away from its other end. For example, a horizontal line (200,300)-(500,300) that meets
		/// nothing on an 800-wide canvas becomes (0,300)-(800,300).
		/// </summary>
		private void Intersection(ref L aLine, int w, int h, L line1, L line2, L line3, L line4, L line5, L line6, L line7, L line8, L line9, L line10, L line11)
		{
			if (!Intersection(aLine.p1, aLine, line1, w, h) && !Intersection(aLine.p1, aLine, line2, w, h) && !Intersection(aLine.p1, aLine, line3, w, h) && !Intersection(aLine.p1, aLine, line4, w, h) && !Intersection(aLine.p1, aLine, line5, w, h) && !Intersection(aLine.p1, aLine, line6, w, h) && !Intersection(aLine.p1, aLine, line7, w, h) && !Intersection(aLine.p1, aLine, line8, w, h) && !Intersection(aLine.p1, aLine, line9, w, h) && !Intersection(aLine.p1, aLine, line10, w, h) && !Intersection(aLine.p1, aLine, line11, w, h))
			{
				if (aLine.p1.Y == aLine.p2.Y)
				{
					if (aLine.p1.X <= aLine.p2.X)
					{
						aLine.p1.X = 0;
					}
					else
					{
						aLine.p1.X = w;
					}
				}
				else if (aLine.p1.Y <= aLine.p2.Y)
				{
					aLine.p1.Y = 0;
				}
				else
				{
					aLine.p1.Y = h;
				}
			}
			// The second endpoint is tested the same way; the horizontal test uses p1 as it stands
			// after the step above.
			if (!Intersection(aLine.p2, aLine, line1, w, h) && !Intersection(aLine.p2, aLine, line2, w, h) && !Intersection(aLine.p2, aLine, line3, w, h) && !Intersection(aLine.p2, aLine, line4, w, h) && !Intersection(aLine.p2, aLine, line5, w, h) && !Intersection(aLine.p2, aLine, line6, w, h) && !Intersection(aLine.p2, aLine, line7, w, h) && !Intersection(aLine.p2, aLine, line8, w, h) && !Intersection(aLine.p2, aLine, line9, w, h) && !Intersection(aLine.p2, aLine, line10, w, h) && !Intersection(aLine.p2, aLine, line11, w, h))
			{
				if (aLine.p1.Y == aLine.p2.Y)
				{
					if (aLine.p1.X <= aLine.p2.X)
					{
						aLine.p2.X = w;
					}
					else
					{
						aLine.p2.X = 0;
					}
				}
				else if (aLine.p1.Y <= aLine.p2.Y)
				{
					aLine.p2.Y = h;
				}
				else
				{
					aLine.p2.Y = 0;
				}
			}
		}

		/// <summary>
		/// Returns true when p lies on the canvas border. Otherwise, if line1 is horizontal and
		/// line2 vertical, p must have line2's X and a Y strictly between its ends. If line1 is
		/// vertical and line2 is not, p must have line2's Y and an X strictly between its ends.
		/// Parallel lines give false. Because the bounds are strict, p = (300,200) meets
		/// (300,100)-(300,400), but p = (300,100) does not.
		/// </summary>
		private bool Intersection(Point p, L line1, L line2, int w, int h)
		{
			bool result;
			if ((p.X == 0 || p.X == w || p.Y == 0 || p.Y == h) == true)
			{
				result = true;
			}
			else if (line1.p1.Y == line1.p2.Y)
			{
				if (line2.p1.Y == line2.p2.Y)
				{
					result = false;
				}
				else
				{
					if (((p.X == line2.p1.X && p.Y > line2.p1.Y && p.Y < line2.p2.Y) || (p.X == line2.p1.X && p.Y > line2.p2.Y && p.Y < line2.p1.Y)) == true)
					{
						result = true;
					}
					else if (line1.p1.X == line1.p2.X)
					{
						if (line2.p1.X == line2.p2.X)
						{
							result = false;
						}
						else
						{
							if (((p.Y == line2.p1.Y && p.X > line2.p1.X && p.X < line2.p2.X) || (p.Y == line2.p1.Y && p.X > line2.p2.X && p.X < line2.p1.X)) == true)
							{
								result = true;
							}
							else
							{
								result = false;
							}
						}
					}
					else
					{
						result = false;
					}
				}
			}
			else if (line1.p1.X == line1.p2.X)
			{
				if (line2.p1.X == line2.p2.X)
				{
					result = false;
				}
				else
				{
					if (((p.Y == line2.p1.Y && p.X > line2.p1.X && p.X < line2.p2.X) || (p.Y == line2.p1.Y && p.X > line2.p2.X && p.X < line2.p1.X)) == true)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
