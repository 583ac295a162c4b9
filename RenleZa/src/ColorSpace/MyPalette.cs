/*
 * Keeps an editable list of up to MAX_COLORS colors with a parallel list of names and a group
 * name, and can extract such a list from a bitmap. The colors array, the count of colors in use
 * and the names array are shared state. AllColors and Count set both count and the array, while
 * SetColor can grow the array without touching count. Every names accessor first calls
 * UpdateNames, which pads names to at least the colors length. GetPallette shrinks a large bitmap
 * and quantizes it, then retries with more colors or trims entries until the palette size fits the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using RenleZa;

namespace ColorSpace {
	public class MyPalette {
		//------------------------------------------------------------------------
		// Static
		//
		public static int	MAX_COLORS = 100;
		/// <summary>
		/// The name is built from the local clock down to the second, so two calls within the same
		/// second return the same name.
		/// </summary>
		public static string DefaultPaletteName() {
			return "Palette_" + DateTime.Now.ToString( "yyyyMMdd_HHmmss" );
		}
		/// <summary>
		/// The file name is prefixed unchanged, so "sunset.png" gives "Palette_sunset.png".
		/// </summary>
		public static string DefaultPaletteName( string filename ) {
			return "Palette_" + filename;
		}

		//------------------------------------------------------------------------
		// Member variables
		//
		private int			count		= 0;

		/// <summary>
		/// Backing store for the colors. It can be longer than count after SetColor or after Count
		/// is lowered, and it stays null until a non-null array is assigned or SetColor creates
		/// one.
		/// </summary>
		private Color[]		colors		= null;
		/// <summary>
		/// Names are matched to colors by index. The array is created lazily by UpdateNames and is
		/// never shorter than colors once that method has run.
		/// </summary>
		private string[]	names		= null;

		//------------------------------------------------------------------------
		// Constructors
		//
		public MyPalette( Color[] c, string[] n, string groupname ) {
			AllColors	= c;
			Names		= n;
			Groupname	= groupname;
		}

		/// <summary>
		/// Leaves names null; the first names accessor then creates one empty name per color.
		/// </summary>
		public MyPalette( Color[] c, string groupname = "Palette" ) {
			this.AllColors	= c;
			this.Groupname	= groupname;
		}

		//------------------------------------------------------------------------
		// Methods
		//
		public MyPalette Clone() {
			// Passes the full backing arrays rather than Colors, so entries beyond count are kept,
			// truncated only at MAX_COLORS. The setters copy both arrays, so the clone does not
			// share them with this palette.
			return new MyPalette( colors, names, Groupname );
		}

		//------------------------------------------------------------------------
		// Properties
		//
		// Colors ( Declended )
		public Color[] Colors {
			get {
				// When count covers the whole array, the internal array itself is returned and
				// writes into the result change the palette. Otherwise the first count entries are
				// copied. colors must be non-null here.
				if ( count >= colors.Length ) {
					return colors;
				}

				Color[]	result = new Color[ count ];
				for ( int i = 0; i < count; ++i ) {
					result[i] = colors[i];
				}
				return result;
			}
		}

		// Colors ( Guaranteed )
		public Color[] AllColors {
			get {
				return colors;
			}
			set {
				if( value != null ) {
					// Example: a 150-color input with MAX_COLORS at 100 keeps the first 100 and
					// sets count to 100. A null value leaves both colors and count unchanged.
					count	= Math.Min( MAX_COLORS, value.Length );
					colors	= new Color[ count ];
					for ( int i = 0; i < count; ++i ) {
						colors[i] = value[i];
					}
				}
			}
		}

		/// <summary>
		/// Grows the array to index + 1 when needed, fills the new slots with White, then stores
		/// the color. Example: with 3 colors, SetColor(5, c) gives length 6 with slots 3 and 4
		/// White. count is not changed, so Colors does not show the new slots until Count is
		/// raised. A negative index on an existing array writes nothing.
		/// </summary>
		public void SetColor( int index, Color color ) {
			if ( colors == null ) {
				colors = new Color[ index + 1 ];
				for ( int i = 0; i < colors.Length; ++i ) {
					colors[i] = Color.White;
				}
			}
			else if ( index >= colors.Length ) {
				Color[]	buf = new Color[ index + 1 ];
				for ( int i = 0; i < colors.Length; ++i ) {
					buf[i] = colors[i];
				}
				for ( int i = colors.Length; i < buf.Length; ++i ) {
					buf[i] = Color.White;
				}
				colors = buf;
			}
			if ( index >= 0 && index < colors.Length ) {
				colors[index] = color;
			}
		}

		#region
		// Names ( Guaranteed )
		public string[] Names {
			get {
				UpdateNames();
				return names;
			}
			set {
				// A null value keeps the current names; otherwise the array is copied. UpdateNames
				// then pads it with empty strings up to the colors length, and a longer name array
				// is kept as it is.
				if ( value != null ) {
					names = new string[ value.Length ];
					for ( int i = 0; i < names.Length; ++i ) {
						names[i] = value[i];
					}
				}
				UpdateNames();
			}
		}

		public string GetColorName( int index ) {
			UpdateNames();
			// An index out of range returns an empty string rather than throwing.
			if ( names != null && index >= 0 && index < names.Length ) {
				return names[index];
			}
			return "";
		}

		public void SetColorName( int index, string colorname ) {
			UpdateNames();
			// Writes to an index out of range are ignored.
			if ( names != null && index >= 0 && index < names.Length ) {
				names[index] = colorname;
			}
		}

		// Guarantee that number of names is same as the one of colors.
		private void UpdateNames() {
			// Create
			if ( names == null ) {
				// With no colors, a single empty name is created, so names is never null once this
				// method has run.
				if ( colors == null ) {
					names = new string[] { "" };
				}
				else {
					names = new string[ colors.Length ];
					for ( int i = 0; i < names.Length; ++i ) {
						names[i] = "";
					}
				}
			}
			// Increase number of names
			if ( colors != null && names.Length < colors.Length ) {
				// Padding only grows the array and never shrinks it. Example: 2 names and 5 colors
				// give 5 names, the last 3 of them empty.
				string[]	buf = new string[ colors.Length ];
				for ( int i = 0; i < names.Length; ++i ) {
					buf[i] = names[i];
				}
				for ( int i = names.Length; i < buf.Length; ++i ) {
					buf[i] = "";
				}
				names = buf;
			}
		}
		#endregion

		#region
		// Groupname
		public string Groupname {
			get;
			set;
		}
		#endregion

		#region
		// Count
		public int Count {
			get {
				// Reports 0 while there are no colors, even if count was set earlier.
				if ( colors == null ) { return 0; }
				return count;
			}
			set {
				// A smaller value only lowers count and keeps the array, so Colors then returns a
				// truncated copy. A larger value pads the array with White. colors must be
				// non-null for this setter.
				count	= Math.Min( MAX_COLORS, value );
				// Increase allocated size of colors array
				if ( count > colors.Length ) {
					Color[] temp = new Color[ count ];
					for ( int i = 0; i < colors.Length; ++i ) {
						temp[i] = colors[i];
					}
					for ( int i = colors.Length; i < count; ++i ) {
						temp[i] = Color.White;
					}
					colors	= temp;
				}
				UpdateNames();
			}
		}
		#endregion

		/// <summary>
		/// Get palette entries.
		/// </summary>
		/// <param name="entries"></param>
		/// <returns></returns>
		private static List<Color> GetPaletteEntries( Color[] entries ) {
			List<Color>	result = new List<Color>();
			// Stops at the first entry after index 0 whose A, R, G and B are all zero, while entry
			// 0 is kept even when it is zero. Example: red, blue, transparent black, green gives
			// red and blue.
			for ( int i = 0; i < entries.Length; ++i ) {
				Color	color = entries[i];

				// from second color, check color discontinuation here
				if ( i > 0 && color.A == 0 && color.R == 0 && color.G == 0 && color.B == 0 ) {
					break;
				}
				result.Add( color );
			}
			return result;
		}

		/// <summary>
		/// Get palette colors from bitmap.
		/// </summary>
		/// <param name="bm">Bitmap.</param>
		/// <param name="maxColors">Limit of number of colors</param>
		/// <returns>Color palette.</returns>
		public static Color[] GetPallette( Bitmap bm, int maxColors ) {
			try {
				int			maxSize	= 100;
				Bitmap		temp	= null;
				bool		resized	= false;
				// Shrinks the image only when both sides exceed 100. The shorter side becomes 100
				// and the longer scales with integer division, so 400 by 200 becomes 200 by 100,
				// while 50 by 300 is used as is.
				if ( bm.Width > maxSize && bm.Height > maxSize ) {
					Size	size;
					if ( bm.Width < bm.Height ) {
						size	= new Size( maxSize, maxSize * bm.Height / bm.Width );
					}
					else {
						size	= new Size( maxSize * bm.Width / bm.Height, maxSize );
					}
					// Nearest-neighbor sampling copies existing pixels, so no blended colors are
					// added before quantizing.
					temp	= new Resize( size, InterpolationMode.NearestNeighbor ).Apply( bm );
					resized	= true;
				}
				else {
					temp	= bm;
				}

				// Requests outside 1..255 are clamped, so a request of 0 or below yields the
				// one-color result.
				maxColors = Utility.Clamp( maxColors, 1, 255 );

				// one color
				if ( maxColors < 2 ) {
					return new Color[] { MyColor.TopOneColor( temp ) };
				}

				// try making palette
				Quantize.OctreeQuantizer	quantizer	= new Quantize.OctreeQuantizer( maxColors, 8 );
				Bitmap						quantized		= quantizer.Quantize( temp );
				List<Color>					result		= GetPaletteEntries( quantized.Palette.Entries );

				// increase number of colors
				if ( result.Count < maxColors ) {
					// The retry loop stops at whichever comes first: maxColors, or the value
					// MyColor.ColorCount returns for the sampled image.
					int	tempColors	= MyColor.ColorCount( temp );
					if ( result.Count < tempColors ) {
						int	tryColors			= maxColors;
						while ( result.Count < maxColors && result.Count < tempColors ) {
							// Each attempt disposes the previous quantized bitmap before
							// quantizing again with one more color.
							Utility.DisposeImage( ref quantized );
							++tryColors;
							Quantize.OctreeQuantizer	quantizer2	= new Quantize.OctreeQuantizer( tryColors, 8 );
							quantized		= quantizer2.Quantize( temp );
							result	= GetPaletteEntries( quantized.Palette.Entries );
						}
					}
				}

				// decrease number of colors
				if ( result.Count > maxColors  ) {
					int	excess	= result.Count - maxColors;
					for ( int i = 0; i < excess; ++i ) {
						// Removes the entry at three quarters of the current length each time.
						// Example: 10 entries with maxColors 8 removes index 7, then index 6 of
						// the 9 that are left.
						result.RemoveAt( 3 * result.Count / 4 );
					}
				}
				
				Utility.DisposeImage( ref quantized );
				// resized is set only for the shrunk copy, so the caller's bitmap is never
				// disposed here.
				if ( resized ) { Utility.DisposeImage( ref temp ); }
				return result.ToArray();
			}
			catch {}
			// Any exception while sampling or quantizing yields a single black color instead of
			// propagating.
			return new Color[] { Color.Black };
		}
	}
}
