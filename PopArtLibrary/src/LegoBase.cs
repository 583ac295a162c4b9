/*
 * Holds the cell grid shared by brick filters. Init(srcImg) pixelates with cell size Int1 and
 * sizes colors and done. GetX and MatchColors query that grid, and done marks claimed cells.
 */
using System.Drawing;
using ColorSpace;
using RenleZa;

namespace PopArtLibrary
{
	public class LegoBase : Filter
	{
		protected int cx, cy, s;
		protected Color[,] colors;
		protected bool[,] done;

		public override void Init() { }

		public override IFilter Clone()
		{
			return base.Clone(new LegoBase());
		}

		protected Bitmap Init(Bitmap srcImg)
		{
			s = info.Int1;
			pixelate.info.Int1 = s;
			Bitmap result = pixelate.Apply(srcImg);
			int myWidth = result.Width;
			int myHeight = result.Height;

			// Counts round up: width 105 with s 20 gives 5 whole cells plus a partial one, so cx
			// is 6.
			cx = myWidth / s;
			cy = myHeight / s;
			if (myWidth % s > 0)
				cx++;
			if (myHeight % s > 0)
				cy++;

			colors = new Color[cx, cy];
			done = new bool[cx, cy];
			for (int i = 0; i < cx; i++)
			{
				for (int j = 0; j < cy; j++)
				{
					done[i, j] = false;
				}
			}
			return result;
		}

		protected void Done(int i, int j)
		{
			if (i < 0 || i >= cx ||
				j < 0 || j >= cy)
				return;

			done[i, j] = true;
		}

		protected int GetX(int i, int j, int max)
		{
			int sx = 1;

			for (int i2 = i + 1; i2 < i + max; i2++)
			{
				if (!MatchColors(i, j, i2, j))
					break;

				sx++;
			}
			return sx;
		}

		protected bool MatchColors(int x1, int y1, int x2, int y2)
		{
			// Out-of-grid and already claimed targets never match; the comparison is against the
			// origin cell's color, not the neighbour's.
			if (x1 < 0 || y1 < 0 || x2 < 0 || y2 < 0 ||
				x1 >= cx || y1 >= cy || x2 >= cx || y2 >= cy)
				return false;

			if (done[x2, y2])
				return false;

			return MyColor.IsEqual(colors[x1, y1], colors[x2, y2]);
		}

		protected Pixelate pixelate = new Pixelate();
		protected Posterize posterize = new Posterize();
	}
}
