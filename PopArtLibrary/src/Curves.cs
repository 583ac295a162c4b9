using System.Collections.Generic;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
	/// <summary>
	/// Tone curves: the control points of each channel (input level to output level, [0] red,
	/// [1] green, [2] blue) are joined by a natural cubic spline into a lookup table.
	/// </summary>
	public class Curves : Filter
	{
		public SortedList<int, int>[] controlPointsRgb;

		public override void Init()
		{
			effectType = EffectType.Curves;
			info.Initialize(effectType, false, false, true);
			controlPointsRgb = new SortedList<int, int>[3];
			for (int c = 0; c < 3; c++)
			{
				controlPointsRgb[c] = new SortedList<int, int>();
				controlPointsRgb[c].Add(0, 0);
				controlPointsRgb[c].Add(255, 255);
			}
		}

		public override IFilter Clone()
		{
			Curves curves = (Curves)Clone(new Curves());
			for (int c = 0; c < 3; c++) curves.controlPointsRgb[c] = new SortedList<int, int>(controlPointsRgb[c]);
			return curves;
		}

		public Curves()
		{
			Init();
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			byte[] red = Table(controlPointsRgb[0]), green = Table(controlPointsRgb[1]), blue = Table(controlPointsRgb[2]);
			byte[] p = PixelBuffer.Read(srcImg);
			for (int i = 0; i < p.Length; i += 4)
			{
				p[i] = blue[p[i]];
				p[i + 1] = green[p[i + 1]];
				p[i + 2] = red[p[i + 2]];
			}
			return ApplyBrush(srcImg, PixelBuffer.Write(p, srcImg));
		}

		/// <summary>
		/// Fewer than two points leave the channel unchanged.
		/// </summary>
		private static byte[] Table(SortedList<int, int> points)
		{
			byte[] table = new byte[256];
			SplineInterpolator spline = new SplineInterpolator(true);
			foreach (KeyValuePair<int, int> point in points) spline.Add(point.Key, point.Value);
			for (int v = 0; v < 256; v++)
				table[v] = points.Count < 2 ? (byte)v : Utility.ClampToByte(spline.Interpolate(v) + 0.5);
			return table;
		}
	}
}
