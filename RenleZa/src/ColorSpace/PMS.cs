using System;
using System.Collections.Generic;
using System.Drawing;

namespace ColorSpace
{
	/// <summary>
	/// A table of Pantone (PMS) solid colours, as sRGB approximations, to draw random colours from.
	/// </summary>
	public static class PMS
	{
		private static readonly PMSColor[] colors = new PMSColor[] {
			new PMSColor( "Yellow C", 254, 221, 0 ),		new PMSColor( "012 C", 255, 215, 0 ),
			new PMSColor( "123 C", 255, 199, 44 ),			new PMSColor( "151 C", 255, 130, 0 ),
			new PMSColor( "165 C", 255, 103, 31 ),			new PMSColor( "Orange 021 C", 254, 80, 0 ),
			new PMSColor( "Warm Red C", 249, 66, 58 ),		new PMSColor( "485 C", 218, 41, 28 ),
			new PMSColor( "185 C", 228, 0, 43 ),			new PMSColor( "199 C", 213, 0, 50 ),
			new PMSColor( "Rubine Red C", 206, 0, 88 ),		new PMSColor( "213 C", 227, 28, 121 ),
			new PMSColor( "Rhodamine Red C", 225, 0, 152 ),	new PMSColor( "232 C", 233, 60, 172 ),
			new PMSColor( "Purple C", 187, 41, 187 ),		new PMSColor( "2592 C", 151, 0, 185 ),
			new PMSColor( "Violet C", 68, 0, 153 ),			new PMSColor( "Reflex Blue C", 16, 6, 159 ),
			new PMSColor( "286 C", 0, 51, 160 ),			new PMSColor( "2728 C", 0, 71, 187 ),
			new PMSColor( "Process Blue C", 0, 133, 202 ),	new PMSColor( "299 C", 0, 163, 224 ),
			new PMSColor( "3125 C", 0, 174, 199 ),			new PMSColor( "326 C", 0, 178, 169 ),
			new PMSColor( "Green C", 0, 171, 132 ),			new PMSColor( "354 C", 0, 177, 64 ),
			new PMSColor( "361 C", 67, 176, 42 ),			new PMSColor( "375 C", 151, 215, 0 ),
			new PMSColor( "382 C", 196, 214, 0 ),			new PMSColor( "127 C", 243, 221, 109 ),
			new PMSColor( "7506 C", 239, 219, 178 ),		new PMSColor( "176 C", 255, 177, 187 ),
			new PMSColor( "263 C", 215, 198, 230 ),			new PMSColor( "2975 C", 153, 214, 234 ),
			new PMSColor( "358 C", 173, 220, 145 ),			new PMSColor( "9224 C", 240, 234, 214 ),
			new PMSColor( "Cool Gray 1 C", 217, 217, 214 ),	new PMSColor( "7541 C", 217, 225, 226 ),
			new PMSColor( "7427 C", 151, 27, 47 ),			new PMSColor( "7621 C", 171, 35, 40 ),
			new PMSColor( "2965 C", 0, 38, 62 ),			new PMSColor( "5535 C", 32, 55, 52 ),
			new PMSColor( "476 C", 78, 54, 41 ),			new PMSColor( "433 C", 29, 37, 45 ),
			new PMSColor( "3435 C", 21, 71, 52 ),			new PMSColor( "2617 C", 86, 0, 140 ),
			new PMSColor( "281 C", 0, 32, 91 ),				new PMSColor( "Black C", 45, 41, 38 ),
		};

		private static readonly Color[] all		= Select( c => true );
		private static readonly Color[] light	= Select( c => c.GetBrightness() >= 0.7f );
		private static readonly Color[] dark	= Select( c => c.GetBrightness() <= 0.3f );
		private static readonly Color[] vivid	= Select( c => c.GetSaturation() >= 0.9f && c.GetBrightness() >= 0.4f && c.GetBrightness() <= 0.6f );

		private static Color[] Select( Predicate<Color> match )
		{
			List<Color>	result = new List<Color>();
			foreach ( PMSColor p in colors )
			{
				if ( match( p.color ) ) { result.Add( p.color ); }
			}
			return result.ToArray();
		}

		/// <summary>
		/// Any colour of the table, or with vivid set only a fully saturated one of middle lightness.
		/// </summary>
		public static Color RandomColor( Random rand, bool vivid = false )
		{
			Color[]	list = vivid ? PMS.vivid : all;
			return list[ rand.Next( list.Length ) ];
		}

		public static Color GetLightColor( Random rand )
		{
			return light[ rand.Next( light.Length ) ];
		}

		public static Color GetDarkColor( Random rand )
		{
			return dark[ rand.Next( dark.Length ) ];
		}
	}
}
