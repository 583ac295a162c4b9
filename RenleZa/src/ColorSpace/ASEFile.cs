using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using RenleZa;

namespace ColorSpace {
	/// <summary>
	/// Adobe Swatch Exchange (.ase) files: "ASEF", version 1.0, a block count, then blocks of a type
	/// (0xC001 group start, 0xC002 group end, 0x0001 colour) and a length. Numbers are big-endian,
	/// names UTF-16BE with a trailing zero, colour values 32-bit floats.
	/// </summary>
	public static class ASEFile {
		private const int GROUP_START	= 0xC001;
		private const int GROUP_END		= 0xC002;
		private const int COLOR			= 0x0001;

		/// <summary>
		/// Reads the RGB, CMYK and Gray swatches of a file into one palette, named after the first
		/// group or else the file. Lab swatches are skipped. Null when the file is no swatch file or
		/// holds no colours.
		/// </summary>
		public static MyPalette Open( string file, StaticVariables staticVariables ) {
			byte[]	data = File.ReadAllBytes( file );
			if ( data.Length < 12 || Encoding.ASCII.GetString( data, 0, 4 ) != "ASEF" ) {
				return null;
			}
			List<Color>		colors = new List<Color>();
			List<string>	names = new List<string>();
			string			groupname = null;
			int				blocks = ReadInt( data, 8 );
			int				pos = 12;
			for ( int i = 0; i < blocks && pos + 6 <= data.Length; ++i ) {
				int	type = ReadShort( data, pos );
				int	next = pos + 6 + ReadInt( data, pos + 2 );
				pos += 6;
				if ( type == GROUP_START && groupname == null ) {
					groupname = ReadName( data, ref pos );
				}
				else if ( type == COLOR ) {
					string	name = ReadName( data, ref pos );
					string	model = Encoding.ASCII.GetString( data, pos, 4 );
					pos += 4;
					Color	color;
					if ( model == "RGB " ) {
						color = Color.FromArgb( ToByte( ReadFloat( data, pos ) ), ToByte( ReadFloat( data, pos + 4 ) ), ToByte( ReadFloat( data, pos + 8 ) ) );
					}
					else if ( model == "CMYK" ) {
						color = ColorSpaceConverter.CMYK2RGB( new CMYK( ReadFloat( data, pos ), ReadFloat( data, pos + 4 ), ReadFloat( data, pos + 8 ), ReadFloat( data, pos + 12 ) ) );
					}
					else if ( model == "Gray" ) {
						int	gray = ToByte( ReadFloat( data, pos ) );
						color = Color.FromArgb( gray, gray, gray );
					}
					else {
						pos = next;
						continue;
					}
					colors.Add( color );
					names.Add( name );
				}
				pos = next;
			}
			if ( colors.Count == 0 ) {
				return null;
			}
			return new MyPalette( colors.ToArray(), names.ToArray(), groupname ?? MyPalette.DefaultPaletteName( Path.GetFileNameWithoutExtension( file ) ) );
		}

		/// <summary>
		/// Writes the palette's visible colours as one group of RGB swatches.
		/// </summary>
		public static void Save( string file, MyPalette palette, StaticVariables staticVariables ) {
			using ( MemoryStream stream = new MemoryStream() ) {
				Write( stream, Encoding.ASCII.GetBytes( "ASEF" ) );
				WriteShort( stream, 1 );
				WriteShort( stream, 0 );
				WriteInt( stream, palette.Count + 2 );

				byte[]	group = Name( palette.Groupname ?? "" );
				WriteShort( stream, GROUP_START );
				WriteInt( stream, group.Length );
				Write( stream, group );
				for ( int i = 0; i < palette.Count; ++i ) {
					Color	color = palette.AllColors[i];
					string	colorname = palette.GetColorName( i );
					byte[]	name = Name( colorname.Length > 0 ? colorname : "#" + ColorSpaceConverter.Color2HEX( color ) );
					WriteShort( stream, COLOR );
					WriteInt( stream, name.Length + 4 + 12 + 2 );
					Write( stream, name );
					Write( stream, Encoding.ASCII.GetBytes( "RGB " ) );
					WriteFloat( stream, color.R / 255f );
					WriteFloat( stream, color.G / 255f );
					WriteFloat( stream, color.B / 255f );
					WriteShort( stream, 2 );	// colour type: normal
				}
				WriteShort( stream, GROUP_END );
				WriteInt( stream, 0 );
				File.WriteAllBytes( file, stream.ToArray() );
			}
		}

		// A name is its length in UTF-16 units, the zero included, then the UTF-16BE text and zero.
		private static byte[] Name( string name ) {
			byte[]	text = Encoding.BigEndianUnicode.GetBytes( name + "\0" );
			byte[]	result = new byte[ 2 + text.Length ];
			result[0] = (byte)( ( name.Length + 1 ) >> 8 );
			result[1] = (byte)( name.Length + 1 );
			Array.Copy( text, 0, result, 2, text.Length );
			return result;
		}

		private static string ReadName( byte[] data, ref int pos ) {
			int		units = ReadShort( data, pos );
			string	name = Encoding.BigEndianUnicode.GetString( data, pos + 2, 2 * units ).TrimEnd( '\0' );
			pos += 2 + 2 * units;
			return name;
		}

		private static int ReadShort( byte[] data, int pos ) {
			return ( data[pos] << 8 ) | data[pos + 1];
		}

		private static int ReadInt( byte[] data, int pos ) {
			return ( data[pos] << 24 ) | ( data[pos + 1] << 16 ) | ( data[pos + 2] << 8 ) | data[pos + 3];
		}

		private static float ReadFloat( byte[] data, int pos ) {
			return BitConverter.ToSingle( BitConverter.GetBytes( ReadInt( data, pos ) ), 0 );
		}

		private static int ToByte( float value ) {
			return (int)Math.Round( Math.Max( 0, Math.Min( 1, value ) ) * 255 );
		}

		private static void Write( Stream stream, byte[] bytes ) {
			stream.Write( bytes, 0, bytes.Length );
		}

		private static void WriteShort( Stream stream, int value ) {
			Write( stream, new byte[] { (byte)( value >> 8 ), (byte)value } );
		}

		private static void WriteInt( Stream stream, int value ) {
			Write( stream, new byte[] { (byte)( value >> 24 ), (byte)( value >> 16 ), (byte)( value >> 8 ), (byte)value } );
		}

		private static void WriteFloat( Stream stream, float value ) {
			WriteInt( stream, BitConverter.ToInt32( BitConverter.GetBytes( value ), 0 ) );
		}
	}
}
