using System.Drawing;

namespace RenleZa
{
	/// <summary>
	/// Black-and-white ordered dithering: a pixel turns white where its luminance is above the
	/// threshold matrix cell that tiles over it, else black. Alpha is kept.
	/// </summary>
	public class OrderedDithering : Filter
	{
		private byte[,] matrix;

		public override void Init()
		{
			effectType = EffectType.DitheringOrdered;
			info.Initialize(effectType, true, false, true);
		}

		public override IFilter Clone()
		{
			return Clone(new OrderedDithering(matrix));
		}

		/// <summary>
		/// The default matrix is the 8x8 Bayer pattern, cells 0, 4, ... 252.
		/// </summary>
		public OrderedDithering()
			: this(new byte[,] {
				{ 0,   128, 32,  160, 8,   136, 40,  168 },
				{ 192, 64,  224, 96,  200, 72,  232, 104 },
				{ 48,  176, 16,  144, 56,  184, 24,  152 },
				{ 240, 112, 208, 80,  248, 120, 216, 88  },
				{ 12,  140, 44,  172, 4,   132, 36,  164 },
				{ 204, 76,  236, 108, 196, 68,  228, 100 },
				{ 60,  188, 28,  156, 52,  180, 20,  148 },
				{ 252, 124, 220, 92,  244, 116, 212, 84  }})
		{
		}

		public OrderedDithering(byte[,] matrix)
		{
			this.matrix = matrix;
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			int w = srcImg.Width, rows = matrix.GetLength(0), cols = matrix.GetLength(1);
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				int x = i / 4 % w, y = i / 4 / w;
				byte v = (0.2125 * p[i + 2] + 0.7154 * p[i + 1] + 0.0721 * p[i]) > matrix[y % rows, x % cols] ? (byte)255 : (byte)0;
				p[i] = p[i + 1] = p[i + 2] = v;
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}
	}
}
