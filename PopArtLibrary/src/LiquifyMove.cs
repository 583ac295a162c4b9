/*
 * Shifts a window of the deformation map by a fixed horizontal and vertical amount. The shift is
 * strongest at the window centre and fades quickly with distance, without a hard cutoff. The
 * result goes to Deform.UpdateMapAndDeform.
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
	/// Summary description for LiquifyMove.
	/// </summary>
	public class LiquifyMove:Filter
	{
		// init
		public override void Init()
		{
			effectType=EffectType.LIQUIFY_MOVE;
		
			info.Initialize(effectType,false,false,true,
				// int
				new IntParameter[]{
				new IntParameter(LanguageItem.H,0,-1000,1000,LanguageItem.HORIZONTAL_DISPLACEMENT_COLON,""),
				new IntParameter(LanguageItem.V,0,-1000,1000,LanguageItem.VERTICAL_DISPLACEMENT_COLON,""),
				new IntParameter(LanguageItem.STRENGTH,100,0,100,LanguageItem.COLON,"")});
		}

		public override IFilter Clone() 
		{
			return Clone((IFilter)new LiquifyMove());
		}

		// constructor
		public LiquifyMove()
		{
			Init();
		}



		// move
		public Bitmap Move(Bitmap srcImg,Bitmap orgImg,double[,,] defmap,int X,int Y)
		{
			int width=srcImg.Width;
			int height=srcImg.Height;

			double[,,] map=new double[width,height,2];

			double xD,yD;
			// center of deform
			double cdX=width/2.0;
			double cdY=height/2.0;

			double rMax=Math.Min(cdX,cdY);
			double dX=info.Int1;
			double dY=info.Int2;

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
					// Distance in units of half rMax: 0 at the centre, 2 at the rim.
					double Y1=2.0*(MyMath.Pythagoras(X1,y-cdY))/rMax;
					// f = exp(-|Y1|³)·strength/100, which is 1 at the centre, about 0.37 at Y1=1
					// and about 0.0003 at the rim.
					double f=Math.Exp(-Math.Abs(Y1*Y1*Y1))*info.Int3/100.0;

					// Sampling at minus the offset moves content by plus it. Example: H=10 at the
					// centre pulls from 10 pixels to the left.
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
