/*
 * Builds a black-and-white mask split by an edge at a chosen angle, gives it a soft drop shadow,
 * and draws both onto a "brush" image; base.ApplyBrush then combines that brush with the source.
 * The edge is one of five shapes: a straight band, an outward arc, an inward arc, a kinked line or
 * a curve. The brush is the source run through the transition filter, or a blank image when Bool1
 * is set. In online mode the filter is rebuilt from List3 on every Apply call, replacing whatever
 * the Filter property held.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
	//FadeToEffect
	//---------------------------------------------------------------
	public class FadeToEffect : Filter
	{
		private DropShadow dropShadow = new DropShadow();
		/// <summary>
		/// Used offline as the transition filter; a null filter yields a blank brush.
		/// </summary>
		private IFilter filter = new Grayscale();
		public IFilter Filter { get { return filter; } set { filter = value; } }

		/// <summary>
		/// List3 is an index into this array; its default is Grayscale's position.
		/// </summary>
		private EffectType[] et = LP.BrushEffectTypes();

		public override void Init()
		{
			effectType = EffectType.FadeToEffect;
			// List1 is not read; List2 is the edge shape, List3 the effect faded to (online).
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_FadeToEffectSize, 40, 1, 100, LanguageItem.Size, "%"),
				new IntParameter(LanguageItem.DESC_Angle, 0, 0, 359, LanguageItem.Angle, "°"),
				new IntParameter(LanguageItem.DESC_ShadowBlur, 80, 5, 200, LanguageItem.ShadowBlur),
				new BoolParameter(LanguageItem.DESC_FillTransparent, false, LanguageItem.Transparent),
				new ListParameter[] { null,
					new ListParameter(LanguageItem.DESC_GWEdge, 0, LanguageItem.Edge, "", false, LanguageItem.StraightLine,
						LanguageItem.BendOutside, LanguageItem.BendInside, LanguageItem.Lines, LanguageItem.Curve),
					new ListParameter(LanguageItem.DESC_TransitionEffect, Array.IndexOf(et, EffectType.Grayscale), LanguageItem.Effect, "", et) });
		}

		public FadeToEffect()
		{
			Init();
		}

		public override IFilter Clone()
		{
			return base.Clone(new FadeToEffect());
		}

		public override int GetParamCount()
		{
			return 40;
		}
		
		public override int GetParamMainIndex()
		{
			return 32;
		}
		
		/// <summary>
		/// Presets combine 8 angles with 5 edge shapes, which matches the count of 40. Index 13
		/// gives angle 45*5=225 with List2 1, and the main index 32 gives angle 0 with List2 4.
		/// </summary>
		public override void SetParam(int index)
		{
			info.Int1 = 40;
			info.Int2 = 45 * (index % 8);
			info.Int3 = 80;
			info.Bool1 = false;
			info.List2 = index / 8;
		}
		
		public override string GetParamName(int language, int index)
		{
			// Overwrites the current settings with the preset before building its label.
			SetParam(index);
			return info.TextInt1(language, 2);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			if (isOnline)
			{
				FilterCollection fc = new FilterCollection();
				this.filter = fc.GetFilter(et[info.List3]);
				// With no filter for the chosen type, the caller gets a plain copy with no fade.
				if (this.filter == null)
					return (Bitmap)srcImg.Clone();
				filter.IsOnline(true);
				filter.ServerPath(serverPath);
			}

			Bitmap brush;

			if (info.Bool1 || this.filter == null)
				brush = MyImage.NewImage(srcImg);
			else
				brush = this.filter.Apply(srcImg);

			// The mask and ApplyBrush both need the brush at the source size, so a filter that
			// changes the size is scaled back.
			if (brush.Width != srcImg.Width || brush.Height != srcImg.Height)
				new Resize(srcImg.Width, srcImg.Height, InterpolationMode.Bicubic).Apply(ref brush);
 			
			Bitmap bm = MyImage.NewImage(brush, Color.White);
			int w = brush.Width;
			int h = brush.Height;
			// Shortest side, floored at 1, scales the shadow blur and offset further down.
			int w_h = Math.Max(1, Math.Min(w, h));
			// A square this wide, centred on the image, still covers it at any rotation.
			float wh = MyMath.Pythagoras(w, h);

			Graphics g = Graphics.FromImage(bm);
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// Matrix calls take degrees, while the trigonometry below uses radians; Int2 90 gives
			// angle -90 and a = -π/2.
			int angle = -info.Int2;
			double a = (angle * Math.PI) / 180.0;
			Matrix m = new Matrix();
			if (info.List2 < 3)
			{
				m.RotateAt(angle, new PointF(w / 2, h / 2));
				g.Transform = m;
				// For shaped edges the rotated black rectangle stops exactly at the center line,
				// giving a half-plane. For the straight band its depth is Int1 percent of the
				// diagonal, so Int1 40 on a 1000 px diagonal paints a 400 px band.
				float dw = (info.List2 > 0 ? (wh / 2) : ((info.Int1 * wh) / 100));
				g.FillRectangle(Brushes.Black, (w - wh) / 2, (h - wh) / 2, wh, dw);
			}

			if (info.List2 > 0)
			{
				// Exceptions while shaping the edge are swallowed, and the mask stays as drawn up
				// to that point.
				try
				{
					RectangleF rf = new RectangleF(0, 0, w, h);
					PointF center = new PointF(w / 2f, h / 2f);
					// A point one diagonal away along the edge direction guarantees the line
					// through the center crosses the image bounds at the two points list holds.
					PointF edge = new PointF(center.X + (wh) * (float)Math.Cos(a), center.Y + (wh) * (float)Math.Sin(a));
					PointF[] list = MyMath.LineIntercept(rf, center, edge);
					if (list != null)
					{
						g.ResetTransform();
						float dh = MyMath.Pythagoras(list[0].X - list[1].X, list[0].Y - list[1].Y);
						float tdw = (info.Int1 * dh) / (2 * 100);
						// eh is the diameter of the circle through both crossing points whose arc
						// bulges tdw from the chord. With dh 800 and Int1 40, tdw is 160 and eh =
						// 160 + 640000/640 = 1160.
						float eh = tdw + dh * dh / (4 * tdw);
						
						if (info.List2 == 1 || info.List2 == 2)
						{
							m.Reset();
							m.Translate(center.X, center.Y);
							m.Rotate(angle);
							g.Transform = m;

							// In the frame rotated about the center, the white circle reaches tdw
							// into the black half. The black circle of BendInside reaches tdw into
							// the white half instead.
							if (info.List2 == 1)
								g.FillEllipse(Brushes.White, -eh / 2, -tdw, eh, eh);
							else
								g.FillEllipse(Brushes.Black, -eh / 2, tdw - eh, eh, eh);
						}
						else if (info.List2 == 3 || info.List2 == 4)
						{
							tdw = tdw / 2;
							// Offsets the two half-chord midpoints to opposite sides of the edge;
							// dh 800 with Int1 40 shifts each by 80 px.
							float dy = -tdw * (float)Math.Sin(a);
							float dx = +tdw * (float)Math.Cos(a);
							PointF[] pl = new PointF[4];
							pl[0] = list[0];
							pl[1] = new PointF((center.X + list[0].X) / 2 + dy, (center.Y + list[0].Y) / 2 + dx);
							pl[2] = new PointF((center.X + list[1].X) / 2 - dy, (center.Y + list[1].Y) / 2 - dx);
							pl[3] = list[1];

							Pen p = new Pen(Color.Black, 3);
							p.StartCap = p.EndCap = LineCap.Round;
							if (info.List2 == 3)
								g.DrawLines(p, pl);
							else
								g.DrawCurve(p, pl, 0.5f);
							p.Dispose();
							p = null;

							// Only an outline was drawn, so a black flood fill is seeded 5 px from
							// the center, perpendicular to the edge line.
							PaintBucket pb = new PaintBucket(new Point((int)((center.X + 5 * Math.Sin(a))), (int)((center.Y - 5 * Math.Cos(a)))), Color.Black, FloodModeType.Global, 254, false, true);
							pb.Apply(ref bm);
						}
					}
				}
				catch { }
			}

			MyImage.MakeTransparent(srcImg, bm);

			g.Dispose();
			g = null;

			// Blur grows with image size and the offset grows with the blur. Int3 80 on 800x600
			// gives fd 80+30=110 and ff 3+5+3=11 by integer division, so angle 0 shifts the shadow
			// by (0, 11).
			int fd = info.Int3 + w_h / 20;
			float ff = 3 + fd / 20 + w_h / 200;
			dropShadow.info.Int1 = (int)(-ff * Math.Sin(a));
			dropShadow.info.Int2 = (int)(+ff * Math.Cos(a));
			dropShadow.info.Int3 = fd;
			// Drawing the shadow at the negated OrgImagePosition offset aligns it under bm.
			Point offset = dropShadow.OrgImagePosition(bm);
			Bitmap bm2 = dropShadow.Apply(bm);

			g = Graphics.FromImage(brush);
			g.DrawImage(bm2, -offset.X, -offset.Y);
			// The mask is drawn after its shadow so it sits on top.
			g.DrawImage(bm, 0, 0);
			g.Dispose();
			g = null;

			Utility.DisposeImage(ref bm);
			Utility.DisposeImage(ref bm2);

			return base.ApplyBrush(srcImg, brush);
		}
	}
}
