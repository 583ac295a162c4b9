/*
 * Draws a straight BrushPen line from p1 to p2. Draw renders a live, scaled preview and shifts the
 * endpoint history through the P2 setter. The two-argument Apply first repaints, from a stored
 * image copy, the box around p1 and the previous endpoint, then draws the current line. Dispose
 * releases that copy.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

/// <summary>
/// Summary description for Line.
/// </summary>
/// 
namespace PopArtLibrary
{
	public class Line:Filter
	{ 
		private Point p1; 
		private Point p2; 
		private Point p3; 
		public BrushPen brushPen; 
		private bool antiAlias; 
		 
		/// <summary>
		/// Private copy of the image given to the constructor; Apply repaints from it.
		/// </summary>
		private Bitmap brushImg; 
	  
		// init 
		public override void Init() 
		{ 
			effectType=EffectType.STRAIGHT_LINE; 
		}

		public override IFilter Clone() 
		{ 
			return new Line(p1,p2,brushPen,antiAlias,brushImg); 
		} 
  
		// constructor 
		public Line(Point point1,Point point2,BrushPen brushPen,bool antiAlias,Bitmap orgImg) 
		{ 
			Init(); 
			this.brushPen=brushPen; 
			this.p1=point1; 
			this.p2=point2; 
			// p3 starts at p2, so the first repaint box covers p1 to p2.
			this.p3=point2; 
			this.antiAlias=antiAlias; 

			if (orgImg!=null)
				brushImg=(Bitmap)orgImg.Clone();
		}

		public Point P2
		{
			set
			{
				// p3 keeps the previous endpoint so Apply can clear where the old line was.
				p3=p2;
				p2=value;
			}
		}

		public override void Dispose()
		{
			Utility.DisposeImage(ref brushImg);
		}

		// Draw
		public void Draw(Graphics g,Point point1,Point point2,float scale)
		{
			P2=point2;
			if (brushPen!=null)
			{
				float w=brushPen.Width;
				// Pen width is scaled as a percentage (4 at scale 200 becomes 8), and both width
				// and smoothing mode are restored afterwards.
				brushPen.Width=scale*brushPen.Width/100;
				SmoothingMode sm=g.SmoothingMode;
				g.SmoothingMode=(antiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None); 
				brushPen.DrawLine(g,point1,point2); 
				g.SmoothingMode=sm;
				brushPen.Width=w;
			}
		}

		public override void Apply(Bitmap srcImg,Bitmap orgImg)
		{
			// Without a stored image nothing is drawn.
			if (brushImg==null)
				return;

			Graphics g=Graphics.FromImage(srcImg);
			// Bounding box of p1 and p3, grown by four pen widths on each side. Example: p1
			// (10,10), p3 (50,30), width 2 gives the rectangle (2,2,56,36).
			Region r=new Region(new RectangleF(Math.Min(p1.X,p3.X)-4*(brushPen.Width),Math.Min(p1.Y,p3.Y)-4*(brushPen.Width),Math.Abs(p3.X-p1.X)+8*(brushPen.Width),Math.Abs(p3.Y-p1.Y)+8*(brushPen.Width)));
			g.Clip=r;
			g.Clear(Color.FromArgb(0,0,0,0));
			g.DrawImage(brushImg,0,0);
			g.ResetClip();
			r.Dispose();

			g.SmoothingMode=(antiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None); 
			brushPen.DrawLine(g,p1,p2); 

			g.Dispose();
			g=null;
		}

		// apply 
		public override Bitmap Apply(Bitmap srcImg)
		{  
			// Draws on a clone with no repaint step.
			Bitmap copy=(Bitmap)srcImg.Clone(); 
			Graphics g=Graphics.FromImage(copy);
			g.SmoothingMode=(antiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None); 
			brushPen.DrawLine(g,p1,p2); 

			g.Dispose();
			g=null;

			return copy; 
		} 
	} 
}
