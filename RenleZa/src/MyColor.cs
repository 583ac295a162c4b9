/*
 * Provides static RGB color helpers: scaling a color, picking the nearest palette entry by RGB
 * distance, and finding which 24-bit colors a bitmap uses. ColorMap and ColorMapCount lock the
 * bitmap as 32bpp ARGB and walk its pixels to fill a 256×256×256 table indexed by red, green and
 * blue. ColorCount(Bitmap) builds the boolean table and then counts its set entries. Alpha is
 * ignored by every comparison and count. The bitmap routines report exceptions through
 * MyMsgBox.ErrorBoxDev and return 0 or null instead.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{

	public class MyColor
	{
		
		/// <summary>
		/// Scales each channel by mul/div using integer math, so (90,60,30) with mul 1 and div 3
		/// becomes (30,20,10); alpha is not passed on, so the result is opaque.
		/// </summary>
		public static Color MultiplyColor( Color color, int mul, int div )
		{
			return Color.FromArgb( Utility.ClampToByte( color.R * mul / div ), Utility.ClampToByte( color.G * mul / div ), Utility.ClampToByte( color.B * mul / div ) );
		}
		

		public static Color GetNearestColor( Color[] baseColors, Color color )
		{
			if( baseColors == null || baseColors.Length == 0 )
				return color;

			int gnc_index = 0;
			double min = double.MaxValue;
			for( int i = 0;i < baseColors.Length;i++ )
			{
				double d = StdDev( color, baseColors[i] );
				// A strict less-than keeps the first of several equally close entries.
				if( d < min )
				{
					min = d;
					gnc_index = i;
				}
			}
			return baseColors[gnc_index];
		}

		
		/// <summary>
		/// Computes the Euclidean distance between the colors in RGB space; black to white gives
		/// sqrt(3·255²) ≈ 441.7.
		/// </summary>
		public static double StdDev( Color color1, Color color2 )
		{
			return Math.Sqrt( ( color1.R - color2.R ) * ( color1.R - color2.R ) + ( color1.G - color2.G ) * ( color1.G - color2.G ) + ( color1.B - color2.B ) * ( color1.B - color2.B ) );
		}

		public static bool IsBlack( Color color )
		{
			return color.R == 0 && color.G == 0 && color.B == 0;
		}
		public static bool IsWhite( Color color )
		{
			return color.R == 255 && color.G == 255 && color.B == 255;
		}

		public static int ColorCount( Bitmap srcImg )
		{
			try
			{
				if( srcImg == null ) return 0;
				bool[,,] colorMap = ColorMap( srcImg );
				if( colorMap != null )
					return ColorCount( colorMap );
			}
			catch( Exception ex )
			{
				MyMsgBox.ErrorBoxDev( ex );
			}
			return 0;
		}

		public static int ColorCount( bool[,,] colorMap )
		{
			try
			{
				if( colorMap != null )
				{
					int count = 0;
					// Visits all 16,777,216 entries whatever the image size.
					for( int r = 0;r < 256;r++ )
						for( int g = 0;g < 256;g++ )
							for( int b = 0;b < 256;b++ )
							{
								if( colorMap[r,g,b] )
									count++;
							}
					return count;
				}
			}
			catch( Exception ex )
			{
				MyMsgBox.ErrorBoxDev( ex );
			}
			return 0;
		}

		public unsafe static bool[,,] ColorMap( Bitmap srcImg )
		{
			try
			{
				if( srcImg == null ) return null;
				bool[,,] colorMap = new bool[256,256,256];
				int width = srcImg.Width, height = srcImg.Height;
				BitmapData srcData = srcImg.LockBits( new Rectangle( 0,0,width,height ), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb );
				// Padding bytes at the end of each row; zero when the stride is exactly width*4.
				int srcOffset = srcData.Stride - width * 4;
				byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
				int y, x;
				for( y = 0;y < height;y++ )
				{
					for( x = 0;x < width;x++,srcPtr += 4 )
						colorMap[srcPtr[2], srcPtr[1], srcPtr[0]] = true;
					srcPtr += srcOffset;
				}
				srcImg.UnlockBits( srcData );
				return colorMap;
			}
			catch( Exception ex )
			{
				MyMsgBox.ErrorBoxDev( ex );
			}
			return null;
		}

		public unsafe static int[,,] ColorMapCount( Bitmap srcImg )
		{
			try
			{
				if( srcImg == null ) return null;
				int[,,] colorMap = new int[256,256,256];
				int r, g, b;
				for( r = 0;r < 256;r++ )
					for( g = 0;g < 256;g++ )
						for( b = 0;b < 256;b++ )
							colorMap[r,g,b] = 0;

				int width = srcImg.Width, height = srcImg.Height;
				BitmapData srcData = srcImg.LockBits( new Rectangle( 0,0,width,height ), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb );
				int srcOffset = srcData.Stride - width * 4;
				byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
				int y, x;
				for( y = 0;y < height;y++ )
				{
					for( x = 0;x < width;x++,srcPtr += 4 )
						colorMap[srcPtr[2], srcPtr[1], srcPtr[0]]++;

					srcPtr += srcOffset;
				}
				srcImg.UnlockBits( srcData );
				return colorMap;
			}
			catch( Exception ex )
			{
				MyMsgBox.ErrorBoxDev( ex );
			}
			return null;
		}
	}
}
