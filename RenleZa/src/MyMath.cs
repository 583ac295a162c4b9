/*
 * Provides 2D and 3D rotation helpers, point-to-curve distance searches, rotated bounds and
 * shuffling for drawing code. Angles given to RotX, RotY, RotZ and Rotate are in radians, while
 * RotatePoints, RotateGraphics, GetUpperLeftCorner and Bounds take degrees. RotatePoints goes
 * through Center and RotZ. RotateGraphics uses GetUpperLeftCorner, which relies on Center and
 * Pythagoras. Failures in the graphics and path helpers are passed to MyMsgBox.ErrorBoxDev instead
 * of being thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa {
	public class MyMath {
		public static void RotX(double angle, ref double y, ref double z) {
			// The new coordinate is held in a temporary because z must still be computed from the
			// old y.
			double dTemp = y*Math.Cos(angle) - z*Math.Sin(angle);
			z = y*Math.Sin(angle) + z*Math.Cos(angle);
			y = dTemp;
		}

		public static PointF RotX(double angle, double y, double z) {
			double newy = y*Math.Cos(angle) - z*Math.Sin(angle);
			double newz = y*Math.Sin(angle) + z*Math.Cos(angle);
			return new PointF((float)newy, (float)newz);
		}

		public static void RotY(double angle, ref double x, ref double z) {
			double dTemp = x*Math.Cos(angle) - z*Math.Sin(angle);
			z = x*Math.Sin(angle) + z*Math.Cos(angle);
			x = dTemp;
		}

		public static PointF RotY(double angle, double x, double z) {
			double newx = x*Math.Cos(angle) - z*Math.Sin(angle);
			double newz = x*Math.Sin(angle) + z*Math.Cos(angle);
			return new PointF((float)newx, (float)newz);
		}

		public static void RotZ(double angle, ref double x, ref double y) {
			double dTemp = x*Math.Cos(angle) - y*Math.Sin(angle);
			y = x*Math.Sin(angle) + y*Math.Cos(angle);
			x = dTemp;
		}

		public static PointF RotZ(double angle, double x, double y) {
			float dTemp = (float) (x*Math.Cos(angle) - y*Math.Sin(angle));
			float y1 = (float) (x*Math.Sin(angle) + y*Math.Cos(angle));
			return new PointF(dTemp, y1);
		}

		public static PointF Rotate(double angle, PointF p) {
			float x = (float) (p.X*Math.Cos(angle) - p.Y*Math.Sin(angle));
			float y = (float) (p.X*Math.Sin(angle) + p.Y*Math.Cos(angle));
			return new PointF(x, y);
		}

		public static PointF Center(Rectangle rect) {
			// Dividing by 2f keeps the half-pixel, so a width of 5 at X 0 gives a center X of 2.5
			// rather than 2.
			return new PointF(rect.X + rect.Width/2f, rect.Y + rect.Height/2f);
		}

		public static PointF Center(RectangleF rect) {
			return new PointF(rect.X + rect.Width/2, rect.Y + rect.Height/2);
		}

		public static void RotatePoints(RectangleF rect, ref PointF[] p, double angle) {
			RotatePoints(Center(rect), ref p, angle);
		}

		/// <summary>
		/// Rotate a group of points on a 2-d plane.
		/// </summary>
		public static void RotatePoints(PointF m, ref PointF[] p, double angle) {
			// Each point is moved to the pivot's frame, rotated after converting degrees to
			// radians, then moved back; rotating (2,1) about (1,1) by 90 gives offset (1,0), then
			// (0,1), then (1,2).
			for(int i=0; i<p.Length; i++) {
				float tx = p[i].X - m.X;
				float ty = p[i].Y - m.Y;
				PointF rp = RotZ(angle*Math.PI/180, tx, ty);
				p[i].X = m.X + rp.X;
				p[i].Y = m.Y + rp.Y;
			}	
		}

		/// <summary>
		/// Rotate a graphics object along a center point
		/// </summary>
		public static void RotateGraphics(Graphics g, RectangleF rect, float angle) {
			try {
				var pt = GetUpperLeftCorner(rect, angle);
				// Translate is applied before RotateTransform, which prepends, so local drawing is
				// rotated first and then shifted, putting the local origin at the rotated corner.
				g.TranslateTransform(pt.X, pt.Y);
				g.RotateTransform(angle);
			} catch(Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		}

		/// <summary>
		/// Get the upper corner, that when it is rotated with all the rest of the 
		/// graphics objects, will come out to the upper left corner.. hopefully
		/// </summary>
		public static PointF GetUpperLeftCorner(RectangleF rect, float angle) {
			var m = Center(rect);
			// Theta is the corner's polar angle around the center plus the rotation; for rect
			// (0,0,2,2) at 90 degrees, theta is pi/2 - 3pi/4 = -pi/4, h is sqrt 2, and the result
			// is (2,0).
			double theta = angle*Math.PI/180 + Math.Atan2(rect.Y-m.Y, rect.X-m.X);
			double h = Pythagoras(rect.X-m.X, rect.Y-m.Y);
			return new PointF(m.X+(float)(h*Math.Cos(theta)), m.Y+(float)(h*Math.Sin(theta)));
		}

		/// <summary>
		/// Bisects the curve toward the point by recursing into the half whose midpoint is nearer,
		/// and returns a squared distance, not a root.
		/// </summary>
		public static float DistanceToLine(float x, float y, PointF point1, PointF point2, PointF pm, int maxDepth, int depth) {
			// bounds check
			if (depth > maxDepth) {
				// line size cannot be reduced to size 0, we assume it is a point
				float dx = x - pm.X;
				float dy = y - pm.Y;
				// Once depth passes maxDepth, the current middle point stands for the whole piece.
				return dx*dx + dy*dy;
			}
			// left segment
			PointF p12 = new PointF((point1.X+pm.X)/2, (point1.Y+pm.Y)/2);
			float dx1 = x - p12.X;
			float dy1 = y - p12.Y;

			// right segment
			PointF p23 = new PointF((pm.X+point2.X)/2, (pm.Y+point2.Y)/2);
			float dx2 = x - p23.X;
			float dy2 = y - p23.Y;

			// decide: left or right segment
			if(dx1*dx1 + dy1*dy1 < dx2*dx2 + dy2*dy2) 
				return DistanceToLine(x, y, point1, pm, p12, maxDepth, depth + 1);
			else
				return DistanceToLine(x, y, pm, point2, p23, maxDepth, depth + 1);
		}

		/// <summary>
		/// Gets the distance to a bezier by flattening it first
		/// </summary>
		public static float DistanceToBezier(float x, float y, PointF pt1, PointF pt2, PointF pt3, PointF pt4) {
			// Starts at float.MaxValue, so an exception before any point is checked leaves that
			// value as the result.
			float result = float.MaxValue;
			try {
				using(var p = new GraphicsPath()) {
					p.AddBezier(pt1, pt2, pt3, pt4);
					// Flattening turns the curve into line points, so the answer is the squared
					// distance to the nearest vertex rather than the true distance to the curve.
					p.Flatten();
					var points = p.PathPoints;
					for(int i=0; i<points.Length; i++) {
						float dx = x - points[i].X;
						float dy = y - points[i].Y;
						float dd = dx*dx + dy*dy;
						if(dd < result) result = dd;
					}
				}
			} catch(Exception ex) { 
				MyMsgBox.ErrorBoxDev(ex);
			}
			return result;
		}

		public static RectangleF Bounds(RectangleF rect, float angle) {
			using(var p = new GraphicsPath()) {
				p.AddRectangle(rect);
				using(Matrix matrix = new Matrix()) {
					// Gives the axis-aligned box of the rectangle turned about its own center; a
					// 2x2 square at 45 degrees yields a box about 2.83 wide.
					matrix.RotateAt(angle, Center(rect));
					return (p.GetBounds(matrix));
				}
			}
		}

		public static PointF[] LineIntercept(RectangleF bounds, PointF a, PointF b) {
			try {
				PointF[] p = new PointF[2];
				PointF pi = new PointF(-1, -1);
				int n = 0;
				// Horizontal lines skip the top and bottom edges and vertical lines skip the left
				// and right edges, and n stops the search after two accepted hits.
				if(n < 2 && a.Y != b.Y) pi = Utility.LineIntercept(bounds, Utility.RectangleEdge.Top, a, b);
				if(n < 2 && pi.X >= bounds.X && pi.X <= bounds.Right) { p[n] = pi; n++; }
				if(n < 2 && a.Y != b.Y) pi = Utility.LineIntercept(bounds, Utility.RectangleEdge.Bottom, a, b);
				if(n < 2 && pi.X >= bounds.X && pi.X <= bounds.Right) { p[n] = pi; n++; }
				if(n < 2 && a.X != b.X) pi = Utility.LineIntercept(bounds, Utility.RectangleEdge.Left, a, b);
				if(n < 2 && pi.Y >= bounds.Y && pi.Y <= bounds.Bottom) { p[n] = pi; n++; }
				if(n < 2 && a.X != b.X) pi = Utility.LineIntercept(bounds, Utility.RectangleEdge.Right, a, b);
				if(n < 2 && pi.Y >= bounds.Y && pi.Y <= bounds.Bottom) { p[n] = pi; n++; }
				// Only a pair of edge hits inside the bounds is returned; any other outcome gives
				// null.
				if(n == 2) return p;
			} catch(Exception ex) { 
				MyMsgBox.ErrorBoxDev(ex);
			}
			return null;
		}

		public static byte Pythagoras(byte x, byte y) {
			// The bytes are promoted to int before squaring, so 3 and 4 give 5 without byte
			// overflow in the products.
			return (byte) Math.Sqrt(x*x + y*y);
		}

		public static float Pythagoras(int x, int y) {
			return (float) Math.Sqrt(x*x + y*y);
		}

		public static float Pythagoras(float x, float y) {
			return (float) Math.Sqrt(x*x + y*y);
		}

		public static double Pythagoras(double x, double y) {
			return Math.Sqrt(x*x + y*y);
		}

		public static void Shuffle(Point[] row, Random rand) {
			// Walks from the end, swapping each slot with an index drawn by Utility.Rand over the
			// first i entries, so the array is permuted in place.
			for(int i = row.Length; i > 1; i--) {
				int j = Utility.Rand(rand, i);
				Point f = row[i-1];
				row[i-1] = row[j];
				row[j] = f;
			}
		}

		public static void Shuffle(int[] row, Random rand) {
			for(int i = row.Length; i > 1; i--) {
				int j = Utility.Rand(rand, i);
				int f = row[i-1];
				row[i-1] = row[j];
				row[j] = f;
			}
		}

		public static int[] Shuffle(int count, Random rand) {
			// Builds the identity map 0..count-1 and shuffles it into a random permutation.
			int[] map = new int[count];
			for(int i = 0; i < count; i++)
				map[i] = i;
			Shuffle(map, rand);
			return map;
		}
	}
}
