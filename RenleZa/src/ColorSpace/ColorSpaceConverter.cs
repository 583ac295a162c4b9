/*
 * Converts between RGB and the HSL, HSB and CMYK models and hex strings. HSL and HSB both take
 * their hue from the shared Hue helper, HSL in degrees and HSB as a fraction of a turn. Results
 * going back to RGB pass through ToByte, which clamps before scaling, so out-of-range values
 * saturate instead of wrapping.
 */
using System;
using System.Drawing;
using System.Globalization;

using RenleZa;

namespace ColorSpace
{
	/// <summary>
	/// Conversions between RGB and the HSL (hue in degrees), HSB and CMYK (all in [ 0, 1 ]) models,
	/// and hex strings.
	/// </summary>
	public static class ColorSpaceConverter
	{
		#region HSL
		public static HSL RGB2HSL( int red, int green, int blue )
		{
			HSL	hsl = new HSL();
			double	r = red / 255.0, g = green / 255.0, b = blue / 255.0;
			double	max = Math.Max( r, Math.Max( g, b ) ), min = Math.Min( r, Math.Min( g, b ) );
			double	delta = max - min;
			hsl.L = ( max + min ) / 2;
			if ( delta > 0 )
			{
				// For (255, 128, 0): L 0.5, S 1 / (1 + 0) = 1, H 60 × 0.502 = 30.1. A grey (delta
				// 0) leaves S and H as a new HSL has them.
				hsl.S = delta / ( hsl.L <= 0.5 ? max + min : 2 - max - min );
				hsl.H = 60 * Hue( r, g, b, max, delta );
			}
			return hsl;
		}

		public static HSL RGB2HSL( Color color )
		{
			return RGB2HSL( color.R, color.G, color.B );
		}

		public static HSL RGB2HSL( RGB rgb )
		{
			return RGB2HSL( rgb.Red, rgb.Green, rgb.Blue );
		}

		public static void RGB2HSL( RGB rgb, HSL hsl )
		{
			HSL	result = RGB2HSL( rgb );
			hsl.H	= result.H;
			hsl.S	= result.S;
			hsl.L	= result.L;
		}

		public static void HSL2RGB( HSL hsl, RGB rgb )
		{
			// q and p are the highest and lowest channel values; L 0.5 and S 1 give q 1, p 0.
			double	q = hsl.L < 0.5 ? hsl.L * ( 1 + hsl.S ) : hsl.L + hsl.S - hsl.L * hsl.S;
			double	p = 2 * hsl.L - q;
			double	h = hsl.H / 360;
			// Red samples a third of a turn ahead of the hue, blue a third behind.
			rgb.Red		= ToByte( HueToRGB( p, q, h + 1 / 3.0 ) );
			rgb.Green	= ToByte( HueToRGB( p, q, h ) );
			rgb.Blue	= ToByte( HueToRGB( p, q, h - 1 / 3.0 ) );
		}

		public static RGB HSL2RGB( HSL hsl )
		{
			RGB	rgb = new RGB( 255, 0, 0, 0 );
			HSL2RGB( hsl, rgb );
			return rgb;
		}

		public static Color HSL2Color( HSL hsl )
		{
			return HSL2RGB( hsl ).Color;
		}

		private static double HueToRGB( double p, double q, double t )
		{
			// Wraps t into [0, 1], rises over the first sixth, holds q until half, falls until two
			// thirds, then stays p. Hue 30°: red t 0.417 gives q, green t 0.083 gives 0.5, blue t
			// -0.25 wraps to 0.75 and gives p.
			if ( t < 0 ) t += 1;
			if ( t > 1 ) t -= 1;
			if ( t < 1 / 6.0 ) return p + ( q - p ) * 6 * t;
			if ( t < 0.5 ) return q;
			if ( t < 2 / 3.0 ) return p + ( q - p ) * ( 2 / 3.0 - t ) * 6;
			return p;
		}
		#endregion

		#region HSB
		public static HSB RGB2HSB( int red, int green, int blue )
		{
			double	r = red / 255.0, g = green / 255.0, b = blue / 255.0;
			double	max = Math.Max( r, Math.Max( g, b ) ), min = Math.Min( r, Math.Min( g, b ) );
			double	delta = max - min;
			if ( delta == 0 )
			{
				// Grey has no hue, so hue and saturation are 0.
				return new HSB( 0, 0, max );
			}
			return new HSB( Hue( r, g, b, max, delta ) / 6, delta / max, max );
		}

		public static HSB RGB2HSB( Color color )
		{
			return RGB2HSB( color.R, color.G, color.B );
		}

		public static Color HSB2RGB( HSB hsb )
		{
			return HSB2RGB( hsb.H, hsb.S, hsb.B );
		}

		/// <summary>
		/// Saturation and brightness are clamped into [ 0, 1 ] and the hue wraps, so callers may
		/// scale them freely.
		/// </summary>
		public static Color HSB2RGB( double h, double s, double b )
		{
			s = Math.Max( 0, Math.Min( 1, s ) );
			b = Math.Max( 0, Math.Min( 1, b ) );
			// Keeps only the fraction, so 1.25 becomes 0.25 and -0.25 becomes 0.75, then scales to
			// sectors. For 0.25: h 1.5, sector 1, f 0.5, and with s and b of 1 the result is (128,
			// 255, 0).
			h = ( h - Math.Floor( h ) ) * 6;
			int		sector = (int)h % 6;
			double	f = h - Math.Floor( h );
			double	p = b * ( 1 - s ), q = b * ( 1 - s * f ), t = b * ( 1 - s * ( 1 - f ) );
			switch ( sector )
			{
				case 0:		return FromRGB( b, t, p );
				case 1:		return FromRGB( q, b, p );
				case 2:		return FromRGB( p, b, t );
				case 3:		return FromRGB( p, q, b );
				case 4:		return FromRGB( t, p, b );
				default:	return FromRGB( b, p, q );
			}
		}
		#endregion

		#region CMYK
		public static CMYK RGB2CMYK( int red, int green, int blue )
		{
			double	k = 1 - Math.Max( red, Math.Max( green, blue ) ) / 255.0;
			// Black would make 1 - k zero below, so it is pure key.
			if ( k >= 1 )
			{
				return new CMYK( 0, 0, 0, 1 );
			}
			// For (255, 128, 0): k 0, C 0, M 0.498, Y 1.
			return new CMYK( ( 1 - red / 255.0 - k ) / ( 1 - k ), ( 1 - green / 255.0 - k ) / ( 1 - k ), ( 1 - blue / 255.0 - k ) / ( 1 - k ), k );
		}

		public static CMYK RGB2CMYK( Color color )
		{
			return RGB2CMYK( color.R, color.G, color.B );
		}

		public static Color CMYK2RGB( CMYK cmyk )
		{
			return FromRGB( ( 1 - cmyk.C ) * ( 1 - cmyk.K ), ( 1 - cmyk.M ) * ( 1 - cmyk.K ), ( 1 - cmyk.Y ) * ( 1 - cmyk.K ) );
		}
		#endregion

		#region HEX
		/// <summary>
		/// Six hex digits without a leading '#', for example "FF8000".
		/// </summary>
		public static string Color2HEX( Color color )
		{
			return color.R.ToString( "X2" ) + color.G.ToString( "X2" ) + color.B.ToString( "X2" );
		}

		/// <summary>
		/// Reads up to six hex digits, with or without '#'. Text that is not hex gives black.
		/// </summary>
		public static Color HEX2Color( string hex )
		{
			int	value;
			if ( int.TryParse( hex.Trim().TrimStart( '#' ), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value ) )
			{
				// The mask keeps only the last six digits of longer text, and alpha 255 makes the
				// colour opaque.
				return Color.FromArgb( 255, Color.FromArgb( value & 0xFFFFFF ) );
			}
			return Color.Black;
		}
		#endregion

		/// <summary>
		/// Hue in sixths of a turn, [ 0, 6 ).
		/// </summary>
		private static double Hue( double r, double g, double b, double max, double delta )
		{
			double	h;
			// The channel equal to max picks the sector; a red maximum with blue above green goes
			// negative and is moved up by 6, so (255, 0, 128) gives 5.50, 329.9° in HSL.
			if ( max == r )			h = ( g - b ) / delta;
			else if ( max == g )	h = 2 + ( b - r ) / delta;
			else					h = 4 + ( r - g ) / delta;
			return h < 0 ? h + 6 : h;
		}

		private static byte ToByte( double v )
		{
			// Math.Round rounds halves to even, so 0.5 gives 127.5 and then 128.
			return (byte)Math.Round( Math.Max( 0, Math.Min( 1, v ) ) * 255 );
		}

		private static Color FromRGB( double r, double g, double b )
		{
			return Color.FromArgb( ToByte( r ), ToByte( g ), ToByte( b ) );
		}
	}
}
