/*
 * Bulges or pinches a width×height window of a larger deformation map at (X,Y) and passes the new
 * coordinates to Deform.UpdateMapAndDeform. Inside the circle inscribed in the window, each point
 * samples defmap nearer to or farther from the window centre; outside it, defmap is copied
 * unchanged. Init registers an intensity and a grow/shrink toggle.
 */
using System;
using System.Windows.Forms;
using RenleZa;
using ColorSpace;
using System.Drawing;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	/// <summary>
	/// Summary description for LiquifyGrow.
	/// </summary>
	public class LiquifyGrow:Filter
	{
		// init
		public override void Init()
		{
			effectType=EffectType.LIQUIFY_GROW;
		
			info.Initialize(effectType,false,false,true,
				// int
				new IntParameter[]{
				new IntParameter(LanguageItem.INTENSITY,10,0,100,LanguageItem.COLON,"")},
				
				new BoolParameter[]{
				new BoolParameter(LanguageItem.GROW,true,LanguageItem.SHRINK)});
		}

		public override IFilter Clone() 
		{
			return Clone((IFilter)new LiquifyGrow());
		}

		public override EffectBrushType GetEffectBrushType()
		{
			return EffectBrushType.BLACK_PLUS;
		}

		// constructor
		public LiquifyGrow()
		{
			Init();
		}



		// bulge
		public Bitmap Bulge(Bitmap srcImg,Bitmap orgImg,double[,,] defmap,int X,int Y)
		{
			int width=srcImg.Width;
			int height=srcImg.Height;

			double[,,] map=new double[width,height,2];

			double xD,yD;
			// center of deform
			double cdX=width/2.0;
			double cdY=height/2.0;

			double rMax=Math.Min(cdX,cdY);
			// Bool1 makes k negative; intensity 10 gives k of ±0.1.
			double k=(info.Bool1 ? -info.Int1/100.0 : info.Int1/100.0);

			int defmapWidth=defmap.GetLength(0);
			int defmapHeight=defmap.GetLength(1);

			// Negative window offsets are moved to 0.
			if (X<0)
				X=0;
			if (Y<0)
				Y=0;

			for (int x=0;x<width;++x)
			{
				double dX=x-cdX;
				for (int y=0;y<height;++y)
				{
					double dY=y-cdY;

					double r=MyMath.Pythagoras(dX,dY);

					double f=1-r/rMax;
					if (f>0)
					{
						// k1 = 1-k·f², which is 0.9 at the centre for k=0.1 (sampling 10% nearer
						// the centre) and rises to 1 at the rim.
						double k1=1-k*f*f;
						double[] xy=Deform.ClampBilinear(X+cdX+dX*k1,Y+cdY+dY*k1,defmap,defmapWidth,defmapHeight);
						xD=xy[0];
						yD=xy[1];
					}
					else
					{
						xD=defmap[X+x,Y+y,0];
						yD=defmap[X+x,Y+y,1];
					}

					// Sampled coordinates are clamped into defmap before storing.
					if (xD<0) 
						xD=0;
					if (yD<0) 
						yD=0;
					if (xD>=defmapWidth) 
						xD=defmapWidth-1;
					if (yD>=defmapHeight) 
						yD=defmapHeight-1;

					map[x,y,0]=xD;
					map[x,y,1]=yD;
				}
			}

			return Deform.UpdateMapAndDeform(srcImg,orgImg,defmap,X,Y,map);
		}
	}
}
