/*
 * Abstract base for brushes that stamp a shape along a path of points; subclasses supply DrawShape
 * for one coordinate. Apply(Bitmap) stamps onto a copy every point lying at least Int1+spacing
 * from the last stamped one, or a generated wave when Preview is set. Apply(srcImg,orgImg) stamps
 * at most the final point onto srcImg itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary 
{ 
	/// <summary> 
	/// Summary description for MagicPen. 
	/// </summary> 
	public abstract class MagicPen: Filter 
	{ 
		private Point[] p;

		private bool preview;

		public Point[] Points
		{
			set	
			{
				p=value;
			}
		}

		public bool Preview
		{
			get	
			{
				return preview;
			}
			set	
			{
				preview=value;
			}
		}

		private int spacing=10;
		public int Spacing
		{
			get	
			{
				return spacing;
			}
			set	
			{
				spacing=value;
			}
		}

		/// <summary>
		/// With Bool2, the size is Int1/4 plus a random part up to 3/4 of Int1, never below 10.
		/// Example: Int1 40 gives 10 plus the random part.
		/// </summary>
		private int GetSize()
		{
			if (info.Bool2)
				return Math.Max(10,info.Int1/4+Utility.Rand(rand,info.Int1*3/4));
			else
				return info.Int1;
		}

		// apply 
		public override Bitmap Apply(Bitmap srcImg) 
		{ 
			Bitmap copy=(Bitmap)srcImg.Clone(); 
			Graphics g=Graphics.FromImage(copy); 

			if (preview)
			{
				// Preview replaces the points with 200 samples of a cosine wave across the width,
				// about two-thirds of a period.
				p=new Point[200];
				double deltax=srcImg.Width/200.0;
				double deltaangle=2*Math.PI/300;
				for (int k=0;k<200;++k)
					p[k]=new Point((int)(k*deltax),(int)(srcImg.Height/2-(srcImg.Height/4)*Math.Cos(deltaangle*k)));
			}

			if (p!=null && p.Length>0)
			{
				// last drawn point set
				int lastSet=0;	
				for (int i=0;i<p.Length;++i)
					if (i==0 || MyMath.Pythagoras(p[i].X-p[lastSet].X,p[i].Y-p[lastSet].Y)>=info.Int1+spacing)
					{
						DrawShape(g,i,GetSize());
						lastSet=i;
					}
			}
	    
			g.Dispose();
			g=null;

			return copy; 
		}

		public override void Apply(Bitmap srcImg,Bitmap orgImg)
		{
			// Points must be assigned before this call; an empty array draws nothing.
			if (p.Length==0)
				return;      

			int lastSet=0;	
			bool draw=true;

			int width=GetSize();
			// draw ends holding the result for the last point, so a stamp happens only if that
			// point qualifies or is the sole point.
			for (int i=0;i<p.Length;++i)
				if (i==0 || MyMath.Pythagoras(p[i].X-p[lastSet].X,p[i].Y-p[lastSet].Y)>=info.Int1+spacing)
				{
					lastSet=i;
					draw=true;
				}
				else
					draw=false;

			if (draw)
			{
				Graphics g=Graphics.FromImage(srcImg);  
				DrawShape(g,lastSet,width);  
				g.Dispose();
				g=null;
			}
		}

		private void DrawShape(Graphics g,int i,int w)
		{
			DrawShape(g,p[i].X,p[i].Y,w);
		}

		public abstract void DrawShape(Graphics g,float x,float y,int w);
	}
}
