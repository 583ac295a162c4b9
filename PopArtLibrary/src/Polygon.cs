using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// A vector outline read from "count|x,y|...|x,y|type|...|type": type 0 marks a Bézier control point,
    /// any other type a point the outline passes through. An anchor followed by two control points is a
    /// Bézier to the next anchor, two anchors in a row a straight line. A closed outline wraps round to its
    /// first point; curve draws a cardinal spline through all points instead; angle turns the outline round
    /// the centre of rect.
    /// </summary>
    public class Polygon
    {
        public ShapeType shapeType;
        public bool Closed;
        public bool fill;
        private RectangleF rect;
        private float angle;
        private bool curve;
        private PointF[] points = new PointF[0];
        private int[] types = new int[0];

        public Polygon(ShapeType shapeType, RectangleF rect, float angle, bool closed, bool curve, bool fill)
        {
            this.shapeType = shapeType;
            this.rect = rect;
            this.angle = angle;
            Closed = closed;
            this.curve = curve;
            this.fill = fill;
        }

        /// <summary>Reads an outline; a type left out counts as a point the outline passes through.</summary>
        public void Open(string s)
        {
            string[] parts = s.Split('|');
            int count = int.Parse(parts[0]);
            points = new PointF[count];
            types = new int[count];
            for (int i = 0; i < count; i++)
            {
                string[] xy = parts[1 + i].Split(',');
                points[i] = new PointF(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                int t;
                types[i] = 1 + count + i < parts.Length && int.TryParse(parts[1 + count + i], out t) ? t : 1;
            }
        }

        /// <summary>Mirrors the outline left to right inside 0..size.</summary>
        public void FlipXTranslate(int size)
        {
            for (int i = 0; i < points.Length; i++) points[i].X = size - points[i].X;
        }

        /// <summary>Mirrors the outline top to bottom inside 0..size.</summary>
        public void FlipYTranslate(int size)
        {
            for (int i = 0; i < points.Length; i++) points[i].Y = size - points[i].Y;
        }

        public GraphicsPath GetGraphicsPath()
        {
            GraphicsPath path = new GraphicsPath();
            int n = points.Length;
            if (n < 2) return path;
            if (curve)
            {
                if (Closed) path.AddClosedCurve(points); else path.AddCurve(points);
            }
            else
            {
                // Segments end at index last at most; index n is the first point again.
                int last = Closed ? n : n - 1;
                for (int i = 0; i < last; )
                    if (i + 3 <= last && types[(i + 1) % n] == 0 && types[(i + 2) % n] == 0)
                    {
                        path.AddBezier(points[i], points[i + 1], points[i + 2], points[(i + 3) % n]);
                        i += 3;
                    }
                    else
                    {
                        path.AddLine(points[i], points[(i + 1) % n]);
                        i++;
                    }
                if (Closed) path.CloseFigure();
            }
            if (angle != 0)
                using (Matrix m = new Matrix())
                {
                    m.RotateAt(angle, new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
                    path.Transform(m);
                }
            return path;
        }
    }
}
