/*
 * Twists a window of the deformation map around its centre. Inside the inscribed circle, each
 * point samples defmap at the same radius, turned by an angle that falls off as f² toward the rim;
 * outside the circle, defmap is copied unchanged. The result goes to Deform.UpdateMapAndDeform.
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
	/// Summary description for LiquifyRotate.
	/// </summary>
	public class LiquifyRotate:Filter
	{
		// init
		public override void Init()
		{
			effectType=EffectType.LIQUIFY_ROTATE;

			info.Initialize(effectType,false,false,true,
				// int
				new IntParameter[]{
				new IntParameter(LanguageItem.ANGLE,10,0,100,LanguageItem.DEGREES_COLON,"")},
				
				new BoolParameter[]{
				new BoolParameter(LanguageItem.ROTATE_CLOCKWISE,true,LanguageItem.COUNTER_CLOCKWISE)});
		}

		public override IFilter Clone() 
		{
			return Clone((IFilter)new LiquifyRotate());
		}

		public override EffectBrushType GetEffectBrushType()
		{
			return EffectBrushType.BLACK_PLUS;
		}

		// constructor
		public LiquifyRotate()
		{
			Init();
		}



		// rotate
		public Bitmap Rotate(Bitmap srcImg,Bitmap orgImg,double[,,] defmap,int X,int Y)
		{
			int width=srcImg.Width;
			int height=srcImg.Height;

			double[,,] map=new double[width,height,2];

			double xD,yD;
			// center of deform
			double cdX=width/2.0;
			double cdY=height/2.0;

			double rMax=Math.Min(cdX,cdY);
			// Despite its name, degrees holds radians; 10 becomes about 0.1745, and Bool1 negates
			// it.
			double degrees=(info.Bool1 ? -info.Int1 : info.Int1)*2*Math.PI/360;

			int defmapWidth=defmap.GetLength(0);
			int defmapHeight=defmap.GetLength(1);

			if (X<0)
				X=0;
			if (Y<0)
				Y=0;

			for (int x=0;x<width;++x)
			{
				double X1=x-cdX;
				for (int y=0;y<height;++y)
				{
					double Y1=y-cdY;
					double r=MyMath.Pythagoras(X1,Y1);
					double angle=Math.Atan2(Y1,X1);

					double f=1-r/rMax;
					if (f>0)
					{
						// The full angle applies at the centre; at half radius f=0.5, so only a
						// quarter applies.
						double angle1=degrees*f*f;
						double[] xy=Deform.ClampBilinear(X+cdX+r*Math.Cos(angle+angle1),Y+cdY+r*Math.Sin(angle+angle1),defmap,defmapWidth,defmapHeight);
						xD=xy[0];
						yD=xy[1];
					}
					else
					{
						xD=defmap[X+x,Y+y,0];
						yD=defmap[X+x,Y+y,1];
					}

					// Rotated sample coordinates are clamped into defmap.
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
