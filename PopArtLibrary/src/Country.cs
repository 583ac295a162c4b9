/*
 * A named set of one to three colors, where Count records how many colors the chosen constructor
 * took and Horizontal is an orientation flag that the one-color constructor leaves true.
 */
using System.Drawing;

namespace PopArtLibrary
{
    public class Country
    {
        public string Name = "";
        public Color Color1;
        public Color Color2;
        public Color Color3;
        public Color Color4;
        /// <summary>
        /// The default 3 is always overwritten, since each constructor sets Count itself.
        /// </summary>
        public int Count = 3;
        public bool Horizontal = true;

        public Country(string name, Color color1)
        {
            Name = name;
            Color1 = color1;
            Count = 1;
        }

        public Country(string name, Color color1, Color color2, bool horizontal)
        {
            Name = name;
            Color1 = color1;
            Color2 = color2;
            Horizontal = horizontal;
            Count = 2;
        }

        public Country(string name, Color color1, Color color2, Color color3, bool horizontal)
        {
            Name = name;
            Color1 = color1;
            Color2 = color2;
            Color3 = color3;
            Horizontal = horizontal;
            Count = 3;
        }
    }
}
