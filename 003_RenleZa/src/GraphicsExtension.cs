using System.Drawing;

namespace RenleZa
{
    public static class GraphicsExtension
    {
        /// <summary>Draws a 7 x 7 handle square centred on (x, y): filled with brush, outlined in black.</summary>
        public static void DrawSquare(this Graphics g, float x, float y, Brush brush)
        {
            g.FillRectangle(brush, x - 3, y - 3, 6, 6);
            g.DrawRectangle(Pens.Black, x - 3, y - 3, 6, 6);
        }
    }
}
