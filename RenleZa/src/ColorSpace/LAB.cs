/*
 * Holds one CIE L*a*b* color and clamps each component as it is stored, so L stays in [0, 100] and
 * a and b stay in [-128, 127]. The parameterized constructor assigns through the properties, so
 * its values are clamped too.
 */
namespace ColorSpace
{
	/// <summary>
	/// LAB ( CIE L*a*b* ) color space representation class
	/// </summary>
	public class LAB
	{
		private double	l = 0.0;
		private double	a = 0.0;
		private double	b = 0.0;

		/// <summary>
		/// Constructor
		/// </summary>
		public LAB()
		{
		}

		public LAB( double l, double a, double b )
		{
			this.L	= l;
			this.A	= a;
			this.B	= b;
		}

		public double L
		{
			get
			{
				return l;
			}
			set
			{
				l = ( value > 100 ) ? 100 : ( ( value < 0 ) ? 0 : value );
			}
		}

		public double A
		{
			get
			{
				return a;
			}
			set
			{
				// Example: 200 is stored as 127 and -300 as -128.
				a = ( value > +127 ) ?  +127 : ( ( value < -128 ) ? -128 : value );
			}
		}

		public double B
		{
			get
			{
				return b;
			}
			set
			{
				b = ( value > +127 ) ?  +127 : ( ( value < -128 ) ? -128 : value );
			}
		}
	}
}
