using System;
using System.Drawing;
using System.Drawing.Drawing2D;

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

        /// <summary>Draws a rectangle with corners rounded by radius, turned by angle degrees about its centre.</summary>
        public static void DrawRoundedRectangle(this Graphics g, Pen pen, float x, float y, float width, float height, float radius, double angle)
        {
            float d = Math.Min(2 * radius, Math.Min(width, height));
            using (GraphicsPath gp = new GraphicsPath())
            using (Matrix m = new Matrix())
            {
                if (d > 0)
                {
                    gp.AddArc(x, y, d, d, 180, 90);
                    gp.AddArc(x + width - d, y, d, d, 270, 90);
                    gp.AddArc(x + width - d, y + height - d, d, d, 0, 90);
                    gp.AddArc(x, y + height - d, d, d, 90, 90);
                    gp.CloseFigure();
                }
                else
                    gp.AddRectangle(new RectangleF(x, y, width, height));
                m.RotateAt((float)angle, new PointF(x + width / 2, y + height / 2));
                gp.Transform(m);
                g.DrawPath(pen, gp);
            }
        }
    }
}
