using System.Drawing;

namespace RenleZa
{
	/// <summary>
	/// 2-D correlation with an n x n kernel (n odd) centred on each pixel; the border is extended.
	/// Each channel is divided by the kernel sum, or by 1 where the kernel sums to 0 (edge
	/// kernels), and clamped to 0..255. Alpha is kept.
	/// </summary>
	public class Correlation : Filter
	{
		protected int[,] kernel = new int[,] {
			{ 1, 2, 1 },
			{ 2, 4, 2 },
			{ 1, 2, 1 }
		};

		public override void Init()
		{
			info.Initialize(effectType, false, false, true);
		}

		public override IFilter Clone()
		{
			return Clone(new Correlation(effectType, (int[,])kernel.Clone()));
		}

		public Correlation()
		{
			effectType = EffectType.Correlation;
			Init();
		}

		public Correlation(EffectType effectType)
		{
			this.effectType = effectType;
			Init();
		}

		public Correlation(EffectType effectType, int[,] kernel)
		{
			this.effectType = effectType;
			this.kernel = kernel;
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, h = srcImg.Height;
			int n = kernel.GetLength(0), half = n / 2;
			int sum = 0;
			foreach (int k in kernel) sum += k;
			if (sum == 0) sum = 1;

			byte[] src = PixelBuffer.Read(srcImg);
			byte[] dst = new byte[src.Length];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int b = 0, g = 0, r = 0;
					for (int i = 0; i < n; i++)
					{
						int row = Utility.Clamp(y + i - half, 0, h - 1) * w;
						for (int j = 0; j < n; j++)
						{
							int k = kernel[i, j];
							int o = (row + Utility.Clamp(x + j - half, 0, w - 1)) * 4;
							b += k * src[o];
							g += k * src[o + 1];
							r += k * src[o + 2];
						}
					}
					int d = (y * w + x) * 4;
					dst[d] = Utility.ClampToByte(b / sum);
					dst[d + 1] = Utility.ClampToByte(g / sum);
					dst[d + 2] = Utility.ClampToByte(r / sum);
					dst[d + 3] = src[d + 3];
				}
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(dst, srcImg));
		}
	}
}
