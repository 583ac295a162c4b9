/*
 * Keeps up to four colors in a fixed four-slot array, with Count saying how many were given.
 * Constructors pad unused slots with white, the copy constructor takes all four slots and Count,
 * and ToArray returns only the first Count colors.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PopArtLibrary
{
	public class WarholColors
	{
		public int Count { get; set; } = 0;
		public Color[] Colors = new Color[4];

		public WarholColors(byte R1, byte G1, byte B1)
		{
			// FromArgb with three components gives fully opaque colors.
			Colors[0] = Color.FromArgb(R1, G1, B1);
			Colors[1] = Color.White;
			Colors[2] = Color.White;
			Colors[3] = Color.White;
			Count = 1;
		}

		public WarholColors(byte R1, byte G1, byte B1, byte R2, byte G2, byte B2)
		{
			Colors[0] = Color.FromArgb(R1, G1, B1);
			Colors[1] = Color.FromArgb(R2, G2, B2);
			Colors[2] = Color.White;
			Colors[3] = Color.White;
			Count = 2;
		}

		public WarholColors(byte R1, byte G1, byte B1, byte R2, byte G2, byte B2, byte R3, byte G3, byte B3)
		{
			Colors[0] = Color.FromArgb(R1, G1, B1);
			Colors[1] = Color.FromArgb(R2, G2, B2);
			Colors[2] = Color.FromArgb(R3, G3, B3);
			Colors[3] = Color.White;
			Count = 3;
		}

		public WarholColors(byte R1, byte G1, byte B1, byte R2, byte G2, byte B2, byte R3, byte G3, byte B3, byte R4, byte G4, byte B4)
		{
			Colors[0] = Color.FromArgb(R1, G1, B1);
			Colors[1] = Color.FromArgb(R2, G2, B2);
			Colors[2] = Color.FromArgb(R3, G3, B3);
			Colors[3] = Color.FromArgb(R4, G4, B4);
			Count = 4;
		}

		public WarholColors(WarholColors myColors)
		{
			// Colors is a new array for each instance and Color is a struct, so the copy shares no
			// storage with its source.
			Colors[0] = myColors.Colors[0];
			Colors[1] = myColors.Colors[1];
			Colors[2] = myColors.Colors[2];
			Colors[3] = myColors.Colors[3];
			Count = myColors.Count;
		}

		public Color[] ToArray()
		{
			// Count 2 gives a two-element array, leaving out the white padding.
			Color[] tmpColors = new Color[Count];
			for (int i = 0; i < Count; i++)
			{
				tmpColors[i] = Colors[i];
			}

			return tmpColors;
		}
	}
}
