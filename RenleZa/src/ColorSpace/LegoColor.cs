/*
 * Holds one catalogue entry with a number, a name, a Pantone reference and an opaque display color
 * built from red, green and blue values.
 */
using System.Drawing;

namespace ColorSpace
{
    public class LegoColor
    {
        public int no;
        public string name;
        public Color color;
        public string pantone;


        public LegoColor(int no, string name, int c, int m, int y, int k, int r, int g, int b, string pantone)
        {
            this.no = no;
            this.name = name;
            this.color = Color.FromArgb(r, g, b);
            this.pantone = pantone;
        }
    }
}
