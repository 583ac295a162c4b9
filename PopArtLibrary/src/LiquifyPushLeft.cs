/*
 * Pushes a window of the deformation map in the direction radAngle, using the same
 * cubic-exponential falloff as LiquifyMove but with a fixed magnitude of strength/10. Strength 0
 * returns a clone and leaves defmap untouched.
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
	/// Summary description for LiquifyPushLeft.
	/// </summary>
	public class LiquifyPushLeft:Filter
	{
		/// <summary>
		/// Direction in radians, assigned by the caller; Init leaves it at 0, which points along
		/// +X.
		/// </summary>
		public double radAngle;

		// init
		public override void Init()
		{
			effectType=EffectType.LIQUIFY_PUSH_LEFT;
		
			info.Initialize(effectType,false,false,true,
				// int
				new IntParameter(LanguageItem.STRENGTH,20,0,100,LanguageItem.COLON,""));
		}

		public override IFilter Clone() 
		{
			return Clone((IFilter)new LiquifyPushLeft());
		}

		public override EffectBrushType GetEffectBrushType()
		{
			return EffectBrushType.BLACK_PLUS;
		}

		// constructor
		public LiquifyPushLeft()
		{
			Init();
		}



		// push
		public Bitmap Move(Bitmap srcImg,Bitmap orgImg,double[,,] defmap,int X,int Y)
		{
			if (info.Int1==0)
				return (Bitmap)srcImg.Clone();

			int width=srcImg.Width;
			int height=srcImg.Height;

			double[,,] map=new double[width,height,2];

			double xD,yD;
			// center of deform
			double cdX=width/2.0;
			double cdY=height/2.0;

			double rMax=Math.Min(cdX,cdY);
			// Strength 20 gives 2 pixels; with radAngle 0 that is dX=2 and dY=0.
			double scale=info.Int1/10.0;
			double dX=scale*Math.Cos(radAngle);
			double dY=scale*Math.Sin(radAngle);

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
					double Y1=2.0*(MyMath.Pythagoras(X1,y-cdY))/rMax;
					// Unlike LiquifyMove, strength is not applied here; it is already in dX and
					// dY.
					double f=Math.Exp(-Math.Abs(Y1*Y1*Y1));

					double[] xy=Deform.ClampBilinear(X+x-dX*f,Y+y-dY*f,defmap,defmapWidth,defmapHeight);
					xD=xy[0];
					yD=xy[1];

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
