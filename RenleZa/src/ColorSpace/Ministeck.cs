/*
 * Provides a fixed Ministeck palette and a lookup that turns an integer index into a display
 * color. The palette is a shared static array that GetColor reads by position. Indexes outside the
 * array are clamped to the first or last entry, so a bad index yields an edge color instead of an
 * exception.
 */
using System.Drawing;

namespace ColorSpace
{
    public class Ministeck
    {
        
        /// <summary>
        /// GetColor depends on the order of this array, so index 0 is Black and index 23 is Medium
        /// Blue. Each entry has English and Dutch names, a catalogue number and RGB values.
        /// </summary>
        public static MinisteckColor[] colors = new MinisteckColor[] {
        new MinisteckColor("Black","Zwart","31601",40,40,40),
        new MinisteckColor("Deep Blue","Donkerblauw","31602",36,42,127),
        new MinisteckColor("Ice Blue","Lichtblauw","31603",6,171,221),
        new MinisteckColor("Pale Green","Lichtgroen","31604",3,176,3),
        new MinisteckColor("Dark Green","Donkergroen","31605",7,79,36),
        new MinisteckColor("Red","Rood","31606",240,0,0),
        new MinisteckColor("Orange","Orange","31607",255,97,10),
        new MinisteckColor("Yellow","Geel","31608",250,250,0),
        new MinisteckColor("Beige","Beige","31609",249,244,195),
        new MinisteckColor("Pale Brown","Lichtbruin","31610",211,172,69),
        new MinisteckColor("Medium Brown","Middenbruin","31611",168,98,28),
        new MinisteckColor("Deep Brown","Donkerbruin","31612",85,34,10),
        new MinisteckColor("White","Wit","31613",240,240,240),
        new MinisteckColor("Pale Gray","Lichtgrijs","31614",210,210,210),
        new MinisteckColor("Rosé","Roze","31615",250,148,144),
        new MinisteckColor("Medium Gray","Donkergrijs","31616",150,150,150),
        new MinisteckColor("Olive Green","Olijfgroen","31617",35,47,11),
        new MinisteckColor("Gold","Goud","31618",248,211,3),
        new MinisteckColor("Flesh","Vleeskleur","31619",244,184,156),
        new MinisteckColor("Purple","Violet","31620",128,0,128),
        new MinisteckColor("Medium Warm Green","Middengroen","31621",131,183,93),
        new MinisteckColor("Corn","Maisgeel","31622",249,181,82),
        new MinisteckColor("Pink","Felroze","31623",207,16,95),
        new MinisteckColor("Medium Blue","Hemelsblauw","31624",131,173,251)
        };

        /// <summary>
        /// Clamps rather than wraps: index -3 returns Black, index 30 returns the last entry
        /// (Medium Blue), and index 5 returns Red.
        /// </summary>
        public static Color GetColor(int index)
        {
            try
            {
                if(index < 0)
                {
                    return colors[0].color;
                }
                if(index >= colors.Length)
                {
                    return colors[colors.Length - 1].color;
                }
                return colors[index].color;
            }
            catch {
            }
            // The bounds checks already cover ordinary indexes, so this is reached only when the
            // lookup throws. That happens, for example, when the array is empty (colors[-1]) or
            // when colors or an entry is null.
            return Color.Black;
        }
    }
}
