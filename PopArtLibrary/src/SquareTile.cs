/*
 * Parses a size×size string of digits, row after row, into tiles[column, row]; a string of any
 * other length leaves every cell zero.
 */
using RenleZa;

namespace PopArtLibrary
{
	public class SquareTile
	{
		public int[,] tiles;
		public int size = 4;

		public SquareTile(int size, string index)
		{
			this.size = size;
			this.tiles = new int[size, size];
			if (index.Length == size * size)
			{
				for (int i1 = 0; i1 < size; i1++)
				{
					for (int i2 = 0; i2 < size; i2++)
						this.tiles[i2, i1] = int.Parse(index.Substring(i2 + i1 * size, 1));
				}
			}
		}
	}
}
