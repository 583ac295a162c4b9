using RenleZa;

namespace ColorSpace
{
	/// <summary>
	/// Class for translating between RGB colors and HSL representation.
	/// </summary>
	public class HSL
	{
		/// <summary>
		/// Fields are assigned only through the properties, so a value read back is always the
		/// wrapped or clamped one.
		/// </summary>
		private double	h = 0.0;
		private double	s = 0.0;
		private double	l = 0.0;

		/// <summary>
		/// Constructor
		/// </summary>
		public HSL()
		{
		}

		public HSL( double h, double s, double l )
		{
			H	= h;
			S	= s;
			L	= l;
		}

		// Hue ( in the range [ 0, 360 ] )
		public double H
		{
			get
			{
				return h;
			}
			set
			{
				h = value;

				// Hue wraps by whole turns: -30 becomes 330 and 725 becomes 5, while 360 itself is
				// kept. NaN passes through unchanged.
				while ( h < 0 )
				{
					h += 360;
				}
				while ( h > 360 )
				{
					h -= 360;
				}
			}
		}

		// Saturation ( in the range [ 0, 1 ] )
		public double S
		{
			get
			{
				return s;
			}
			set
			{
				s = Utility.Clamp( value, 0, 1 );
			}
		}

		// Lightness ( in the range [ 0, 1 ] )
		public double L
		{
			get
			{
				return l;
			}
			set
			{
				l = Utility.Clamp( value, 0, 1 );
			}
		}
	}
}
