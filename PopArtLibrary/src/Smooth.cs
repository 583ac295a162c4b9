using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Painterly smoothing (Kuwahara): of the four squares of radius Int1 that touch a pixel at a
	/// corner, the pixel takes the mean colour of the one with the smallest colour variance, so
	/// areas flatten while edges stay sharp.
	/// </summary>
	public class Smooth : Filter
	{
		public override void Init()
		{
			effectType = EffectType.Smooth;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_BlurRadius, 3, 1, 20, LanguageItem.Radius, "px"));
		}

		public override IFilter Clone()
		{
			return Clone(new Smooth());
		}

		public override int GetParamCount()
		{
			return 10;
		}

		public override void SetParam(int index)
		{
			info.Int1 = 1 + index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public Smooth()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, n = w * h, r = info.Int1;
			byte[] p = PixelBuffer.Read(srcImg);
			double[][] mean = new double[3][];
			double[] variance = new double[n], v = new double[n], v2 = new double[n];
			for (int c = 0; c < 3; c++)
			{
				for (int i = 0; i < n; i++)
				{
					v[i] = p[i * 4 + c];
					v2[i] = v[i] * v[i];
				}
				mean[c] = PixelBuffer.BoxMean(v, w, h, r);
				double[] mean2 = PixelBuffer.BoxMean(v2, w, h, r);
				for (int i = 0; i < n; i++) variance[i] += mean2[i] - mean[c][i] * mean[c][i];
			}
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					// Squares centred r pixels away diagonally have the pixel at a corner.
					int best = -1;
					for (int q = 0; q < 4; q++)
					{
						int qx = Utility.Clamp(x + (q % 2 == 0 ? -r : r), 0, w - 1);
						int qy = Utility.Clamp(y + (q < 2 ? -r : r), 0, h - 1);
						int k = qy * w + qx;
						if (best < 0 || variance[k] < variance[best]) best = k;
					}
					int o = (y * w + x) * 4;
					for (int c = 0; c < 3; c++) p[o + c] = Utility.ClampToByte(mean[c][best] + 0.5);
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
