using System;
using System.Drawing;

namespace RenleZa
{
	/// <summary>
	/// Gaussian blur with standard deviation radius / 3, approximated by three box blurs in each
	/// direction, so the cost does not grow with the radius. Colours are blurred premultiplied by
	/// alpha, so transparent pixels do not bleed their colour into the result.
	/// </summary>
	public class GaussianBlur : Filter
	{
		public override void Init()
		{
			effectType = EffectType.GaussianBlur;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_BlurRadius, 10, 0, 200, LanguageItem.Radius, "px"));
		}

		public override IFilter Clone()
		{
			return Clone(new GaussianBlur());
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 2 + 2 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public GaussianBlur()
		{
			Init();
		}

		public GaussianBlur(int radius)
		{
			Init();
			info.Int1 = radius;
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, n = w * h;
			byte[] p = PixelBuffer.Read(srcImg);
			if (info.Int1 > 0)
			{
				double[][] planes = new double[4][];
				for (int c = 0; c < 4; c++) planes[c] = new double[n];
				for (int i = 0; i < n; i++)
				{
					double a = p[i * 4 + 3];
					planes[3][i] = a;
					for (int c = 0; c < 3; c++) planes[c][i] = p[i * 4 + c] * a / 255;
				}
				int[] radii = BoxRadii(info.Int1 / 3.0);
				for (int c = 0; c < 4; c++)
					foreach (int r in radii) planes[c] = PixelBuffer.BoxMean(planes[c], w, h, r);
				for (int i = 0; i < n; i++)
				{
					double a = planes[3][i];
					p[i * 4 + 3] = Utility.ClampToByte(a + 0.5);
					for (int c = 0; c < 3; c++)
						p[i * 4 + c] = a > 0 ? Utility.ClampToByte(planes[c][i] * 255 / a + 0.5) : (byte)0;
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}

		/// <summary>
		/// Radii of three boxes whose summed variances (width² - 1) / 12 come closest to sigma².
		/// </summary>
		private static int[] BoxRadii(double sigma)
		{
			int wl = (int)Math.Sqrt(4 * sigma * sigma + 1);
			if (wl % 2 == 0) wl--;
			int m = (int)Math.Round((12 * sigma * sigma - 3 * wl * wl - 12 * wl - 9) / (-4.0 * wl - 4));
			int[] radii = new int[3];
			for (int i = 0; i < 3; i++) radii[i] = (i < m ? wl : wl + 2) / 2;
			return radii;
		}
	}
}
