using System;
using System.Drawing;

namespace RenleZa
{
	/// <summary>
	/// Edge-preserving smoothing (a self-guided filter per channel): inside a window of the given
	/// radius, areas whose standard deviation is well below the threshold are flattened to their
	/// mean, while edges with a larger spread keep their values. The cost does not grow with the
	/// radius.
	/// </summary>
	public class EdgePreservingBlur : Filter
	{
		public override void Init()
		{
			effectType = EffectType.EdgePreservingBlur;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.DESC_BlurRadius, 5, 1, 100, LanguageItem.Radius, "px"),
				new IntParameter(LanguageItem.DESC_BlurThreshold, 25, 1, 255, LanguageItem.Threshold2, ""));
		}

		public override IFilter Clone()
		{
			return Clone(new EdgePreservingBlur());
		}

		public override int GetParamCount()
		{
			return 10;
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

		public EdgePreservingBlur()
		{
			Init();
		}

		public EdgePreservingBlur(int radius, int threshold)
		{
			Init();
			info.Int1 = radius;
			info.Int2 = threshold;
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height, n = w * h, r = info.Int1;
			double eps = info.Int2 * info.Int2;
			byte[] p = PixelBuffer.Read(srcImg);
			double[] v = new double[n], v2 = new double[n];
			for (int c = 0; c < 3; c++)
			{
				for (int i = 0; i < n; i++)
				{
					v[i] = p[i * 4 + c];
					v2[i] = v[i] * v[i];
				}
				double[] mean = PixelBuffer.BoxMean(v, w, h, r), mean2 = PixelBuffer.BoxMean(v2, w, h, r);
				// Per window: out = a * v + b, with a near 0 in flat windows and near 1 across edges.
				for (int i = 0; i < n; i++)
				{
					double variance = Math.Max(0, mean2[i] - mean[i] * mean[i]);
					double a = variance / (variance + eps);
					mean2[i] = a;
					mean[i] -= a * mean[i];
				}
				double[] meanA = PixelBuffer.BoxMean(mean2, w, h, r), meanB = PixelBuffer.BoxMean(mean, w, h, r);
				for (int i = 0; i < n; i++)
					p[i * 4 + c] = Utility.ClampToByte(meanA[i] * v[i] + meanB[i] + 0.5);
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
