using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// Scrapbook collage: the cells of a grid template, each cut to its shape, show the whole
	/// photo (the first cell) or a closer detail of it, on a background with optional borders.
	/// </summary>
	public class Collage : Filter
	{
		static readonly CollageTemplate[] templates = Templates();

		static CollageTemplate[] Templates()
		{
			CollageTemplate[] t = { new CollageTemplate(2, 2, true), new CollageTemplate(3, 3, true), new CollageTemplate(3, 2, false), new CollageTemplate(4, 3, true) };
			for (int j = 0; j < 2; j++)
				for (int i = 0; i < 2; i++)
					t[0].AddTemplateItem(i, j);
			for (int j = 0; j < 3; j++)
				for (int i = 0; i < 3; i++)
					t[1].AddTemplateItem(i, j, i == 1 && j == 1 ? ShapeType.Ellipse : ShapeType.Image);
			for (int j = 0; j < 2; j++)
				for (int i = 0; i < 3; i++)
					t[2].AddTemplateItem(i, j, ShapeType.Ellipse);
			for (int j = 0; j < 3; j++)
				for (int i = 0; i < 4; i++)
					t[3].AddTemplateItem(i, j, (i + j) % 2 == 0 ? ShapeType.RoundedRectangle2 : ShapeType.FivePointStar);
			return t;
		}

		public override void Init()
		{
			effectType = EffectType.Collage;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_Gaps, 2, 0, 10, LanguageItem.Gap, "%"),
				new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.FromArgb(250, 236, 210), LanguageItem.BackgroundColor),
				new ColorParameter(LanguageItem.DESC_BorderColor, Color.White, LanguageItem.BorderColor),
				new ListParameter(LanguageItem.DESC_PCTemplates, 0, 0, templates.Length - 1, LanguageItem.Template));
		}

		public override void RandomValues()
		{
			info.RandomValues(rand);
			info.Color1 = PMS.GetLightColor(rand);
		}

		public override IFilter Clone()
		{
			return base.Clone(new Collage());
		}

		public override int GetParamCount()
		{
			return templates.Length;
		}

		public override void SetParam(int index)
		{
			info.List1 = index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextList1(language);
		}

		public Collage() { Init(); }

		/// <summary>
		/// One item per template cell, numbered in template order, inset by gap.
		/// </summary>
		static List<CollageItem> Items(CollageTemplate t, int width, int height, int gap)
		{
			List<CollageItem> items = new List<CollageItem>();
			float cw = (width - gap) / (float)t.w, ch = (height - gap) / (float)t.h;
			for (int k = 0; k < t.Count; k++)
			{
				TemplateItem ti = t.templateItems[k];
				items.Add(new CollageItem(k, Rectangle.Round(new RectangleF(gap + ti.i * cw, gap + ti.j * ch, cw - gap, ch - gap))));
			}
			return items;
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			CollageTemplate t = templates[info.List1];
			int w = srcImg.Width, h = srcImg.Height;
			int gap = Math.Min(w, h) * info.Int1 / 100;
			Bitmap dstImg = MyImage.NewImage(srcImg, info.Color1);
			using (Graphics g = Graphics.FromImage(dstImg))
			using (Pen pen = new Pen(info.Color2, Math.Max(2, gap / 2)))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				foreach (CollageItem item in Items(t, w, h, gap))
				{
					Rectangle r = item.rect;
					if (r.Width < 1 || r.Height < 1)
						continue;
					// The part of the photo with the cell's aspect: all of it for the first cell, for
					// the others 1.4 to 2.2 times closer, centred at scattered places.
					float sw = w, sh = w * r.Height / (float)r.Width;
					if (sh > h)
					{
						sh = h;
						sw = h * r.Width / (float)r.Height;
					}
					float zoom = item.index == 0 ? 1 : 1.4f + 0.4f * (item.index % 3);
					sw /= zoom;
					sh /= zoom;
					float fx = (item.index * 0.618f) % 1, fy = (item.index * 0.382f + 0.3f) % 1;
					RectangleF part = new RectangleF((w - sw) * (item.index == 0 ? 0.5f : fx), (h - sh) * (item.index == 0 ? 0.5f : fy), sw, sh);

					using (GraphicsPath path = ShapeProvider.GetGraphicsPath(t.templateItems[item.index].shapeType, r, 0, false))
					{
						g.SetClip(path);
						g.DrawImage(srcImg, r, part, GraphicsUnit.Pixel);
						g.ResetClip();
						if (t.border)
							g.DrawPath(pen, path);
					}
				}
			}
			return ApplyBrush(srcImg, dstImg);
		}
	}
}
