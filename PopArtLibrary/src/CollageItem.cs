/*
 * Pairs a rectangle with an integer index, both set by the constructor.
 */
using System.Drawing;

namespace PopArtLibrary
{
	public class CollageItem
	{
		public Rectangle rect;
		public int index = - 1;

		public CollageItem(int index, Rectangle rect)
		{
			this.index = index;
			this.rect = rect;
		}
	}
}
