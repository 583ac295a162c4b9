/*
 * Pairs a name with an opaque RGB color built from three channels.
 */
namespace ColorSpace
{
    public class PMSColor
    {
        public string name;

        public System.Drawing.Color color;

        public PMSColor(string name, int r, int g, int b)
        {
            this.name = name;
            // Alpha is fixed at 255; channels outside 0-255 throw ArgumentException.
            this.color = System.Drawing.Color.FromArgb(r, g, b);
        }
    }
}
