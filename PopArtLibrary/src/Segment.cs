/*
 * Holds one region: its points, bounding rectangle, indices of connected segments, circle and
 * polygon shapes each kept in two forms, a colour index and a removed flag. The copy constructor
 * gives the copy its own lists, arrays and cloned paths, so editing one doesn't change the other.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	public class Segment
	{
		public List<Point> points = new List<Point>();
		public Rectangle bounds;
		public List<int> connections = new List<int>();
		public bool circle;
		public float radius;
		public PointF center;
		public float sradius;
		public PointF scenter;
		public PointF[] polygon;
		public PointF[] spolygon;
		public GraphicsPath graphicsPath;
		public GraphicsPath sgraphicsPath;
		public int color;
		public bool removed;

		public Segment(List<Point> points, int color)
		{
			// The caller's list is kept itself, not copied, so later changes through either
			// reference are shared.
			this.points = points;
			this.color = color;
		}

		public Segment(Segment org)
		{
			// A null list in the source leaves this copy's own empty list in place rather than
			// null.
			if (org.points != null)
			{
				points = new List<Point>(org.points);
			}
			bounds = org.bounds;
			if (org.connections != null)
			{
				connections = new List<int>(org.connections);
			}
			circle = org.circle;
			radius = org.radius;
			center = org.center;
			sradius = org.sradius;
			scenter = org.scenter;
			if (org.polygon != null)
			{
				List<PointF> list = new List<PointF>(org.polygon);
				polygon = list.ToArray();
			}
			if (org.spolygon != null)
			{
				List<PointF> list2 = new List<PointF>(org.spolygon);
				spolygon = list2.ToArray();
			}
			if (org.graphicsPath != null)
			{
				graphicsPath = (GraphicsPath)org.graphicsPath.Clone();
			}
			if (org.sgraphicsPath != null)
			{
				sgraphicsPath = (GraphicsPath)org.sgraphicsPath.Clone();
			}
			color = org.color;
			removed = org.removed;
		}
	}
}
