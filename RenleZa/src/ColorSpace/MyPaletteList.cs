using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using RenleZa;

namespace ColorSpace {
	/// <summary>
	/// An ordered list of palettes, kept as XML files and reloaded from the built-in defaults.
	/// </summary>
	public class MyPaletteList {
		// Each entry is "name|RRGGBB,RRGGBB,...".
		private static readonly string[] DEFAULTS = {
			"Pop Art|000000,FFFFFF,E4002B,FFD100,0085CA,00A651,FF6A13,E10098",
			"Primary|FF0000,FFFF00,0000FF,000000,FFFFFF",
			"Pastel|FFB1BB,F3DD6D,ADDC91,99D6EA,D7C6E6,EFDBB2",
			"Neon|FF00FF,00FFFF,FFFF00,39FF14,FF6EC7,FF5F1F",
			"Earth|4E3629,8C6E4A,C7A66B,6B8E23,556B2F,D2B48C",
			"Sea|002F5D,005F8C,0085CA,00AEC7,99D6EA,F0EAD6",
			"Fifties|EF3340,F4A6B8,FDC00D,C8DA29,A23B1A,1B998B",
			"Grayscale|000000,404040,808080,C0C0C0,FFFFFF",
		};
		// The first two entries are the dark and the light colour; Vectorize relies on that order.
		private const string POP_ART_COLORS = "Pop Art Colors|000000,FFFFFF,E4002B,FF6A13,FFD100,97D700,00A651,00B2A9,0085CA,10069F,BB29BB,E10098,FF00FF,00FFFF,FFFF00,FF0000";

		private List<MyPalette>	palettes = new List<MyPalette>();

		public int Count {
			get { return palettes.Count; }
		}

		/// <summary>
		/// Null for an index outside the list.
		/// </summary>
		public MyPalette GetPalette( int index ) {
			return index >= 0 && index < palettes.Count ? palettes[index] : null;
		}

		// New palettes go to the top of the list.
		public void InsertPalette( MyPalette palette ) {
			palettes.Insert( 0, palette );
		}

		public void InsertPalette( Color[] colors, string name ) {
			InsertPalette( new MyPalette( colors, name ) );
		}

		public void RemoveAt( int index ) {
			palettes.RemoveAt( index );
		}

		public void Swap( int a, int b ) {
			MyPalette	temp = palettes[a];
			palettes[a]	= palettes[b];
			palettes[b]	= temp;
		}

		/// <summary>
		/// Replaces the palettes with copies of another list's, so later edits of either list leave
		/// the other alone.
		/// </summary>
		public void Populate( MyPaletteList list ) {
			palettes.Clear();
			foreach ( MyPalette palette in list.palettes ) {
				palettes.Add( CopyOf( palette ) );
			}
		}

		public void Reload() {
			palettes.Clear();
			foreach ( string entry in DEFAULTS ) {
				palettes.Add( Parse( entry ) );
			}
		}

		public void OpenPopArtColors() {
			palettes.Clear();
			palettes.Add( Parse( POP_ART_COLORS ) );
		}

		/// <summary>
		/// count colours of a random default palette, shuffled, repeating when it has fewer.
		/// </summary>
		public static Color[] RandomPalette( Random rand, int count ) {
			Color[]	colors = Parse( DEFAULTS[ rand.Next( DEFAULTS.Length ) ] ).AllColors;
			for ( int i = colors.Length - 1; i > 0; --i ) {
				int		j = rand.Next( i + 1 );
				Color	temp = colors[i];
				colors[i] = colors[j];
				colors[j] = temp;
			}
			Color[]	result = new Color[ count ];
			for ( int i = 0; i < count; ++i ) {
				result[i] = colors[ i % colors.Length ];
			}
			return result;
		}

		/// <summary>
		/// Replaces the list with the palettes of a file written by SaveXML.
		/// </summary>
		public void OpenXML( string file, StaticVariables staticVariables ) {
			XmlDocument	doc = new XmlDocument();
			doc.Load( file );
			palettes.Clear();
			foreach ( XmlElement node in doc.DocumentElement.SelectNodes( "Palette" ) ) {
				XmlNodeList	colorNodes = node.SelectNodes( "Color" );
				Color[]		colors = new Color[ colorNodes.Count ];
				string[]	names = new string[ colorNodes.Count ];
				for ( int i = 0; i < colors.Length; ++i ) {
					colors[i]	= ColorSpaceConverter.HEX2Color( colorNodes[i].InnerText );
					names[i]	= ( (XmlElement)colorNodes[i] ).GetAttribute( "Name" );
				}
				palettes.Add( new MyPalette( colors, names, node.GetAttribute( "Name" ) ) );
			}
		}

		/// <summary>
		/// Writes each palette's visible colours (the first Count) with their names.
		/// </summary>
		public void SaveXML( string file, StaticVariables staticVariables ) {
			XmlDocument	doc = new XmlDocument();
			doc.AppendChild( doc.CreateXmlDeclaration( "1.0", "utf-8", null ) );
			XmlElement	root = doc.CreateElement( "Palettes" );
			doc.AppendChild( root );
			foreach ( MyPalette palette in palettes ) {
				XmlElement	node = doc.CreateElement( "Palette" );
				node.SetAttribute( "Name", palette.Groupname );
				root.AppendChild( node );
				for ( int i = 0; i < palette.Count; ++i ) {
					XmlElement	colorNode = doc.CreateElement( "Color" );
					colorNode.SetAttribute( "Name", palette.GetColorName( i ) );
					colorNode.InnerText = "#" + ColorSpaceConverter.Color2HEX( palette.AllColors[i] );
					node.AppendChild( colorNode );
				}
			}
			doc.Save( file );
		}

		// Clone copies the whole colour array but resets Count, so the visible count is restored.
		private static MyPalette CopyOf( MyPalette palette ) {
			MyPalette	copy = palette.Clone();
			copy.Count	= palette.Count;
			return copy;
		}

		private static MyPalette Parse( string entry ) {
			string[]	parts = entry.Split( '|' );
			string[]	hex = parts[1].Split( ',' );
			return new MyPalette( Array.ConvertAll( hex, ColorSpaceConverter.HEX2Color ), parts[0] );
		}
	}
}
