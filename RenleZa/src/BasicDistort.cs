/*
 * Keeps the control points of a distortion filter in column 0 of info.points, clamped to 0..Max on
 * each axis, and scales a stored point to pixel coordinates for a given image size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
    public abstract class BasicDistort : Filter
    {
        public static int Max = 10000;

        public virtual void InitPoints()
        {
        }

        public BasicDistort()
        {
        }

        public PointF GetPointF(int i)
        {
            return info.points[i, 0];
        }

        public void SetPointF(int i, PointF point)
        {
            SetPointF(i, point.X, point.Y);
        }

        public void SetPointF(int i, float x, float y)
        {
            // Each axis is clamped on its own, so x = -5 stores 0 and x = 12000 stores 10000.
            info.points[i, 0].X = Math.Max(0, Math.Min(x, Max));
            info.points[i, 0].Y = Math.Max(0, Math.Min(y, Max));
        }

        public MCGradient MCGradient
        {
            get { return (MCGradient)info.filter1; }
            set { info.filter1 = value; }
        }

        protected PointF CalculatePoint(PointF[,] points, int i, int width, int height)
        {
            // A stored X of 5000 on a 640-pixel-wide image maps to 5000 * 640 / 10000 = 320.
            return new PointF(points[i, 0].X * width / Max, points[i, 0].Y * height / Max);
        }
    }
}
