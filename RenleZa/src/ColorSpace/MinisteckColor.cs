/*
 * Stores one Ministeck palette entry: English and Dutch names, a catalogue number kept as text,
 * and an opaque color built from red, green and blue values.
 */
using System.Drawing;

namespace ColorSpace
{
    public class MinisteckColor
    {
        public string name;
        public string name_nl;
        public string number;
        public Color color;

        public MinisteckColor(string name, string name_nl, string number, int r, int g, int b)
        {
            this.name = name;
            this.name_nl = name_nl;
            this.number = number;
            this.color = Color.FromArgb(r, g, b);
        }
    }
}
