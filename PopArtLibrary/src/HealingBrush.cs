/*
 * Pulls pixel colours toward a colour taken from MyGraphics.Mean, strongest at the image centre
 * and fading to nothing at distance radius, then raises saturation by the same weight. Strength 0
 * returns an unchanged clone.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
	/// <summary>
	/// Summary description for HealingBrush.
	/// </summary>
	public class HealingBrush:Filter
	{
		// init
		public override void Init()
		{
			effectType=EffectType.HEALING_BRUSH;

			info.Initialize(effectType,false,false,true,
				// int
				new IntParameter(LanguageItem.STRENGTH,50,0,100,LanguageItem.COLON,""));
		}

		public override IFilter Clone() 
		{
			return Clone((IFilter)new HealingBrush());
		}

		// constructor
		public HealingBrush()
		{
			Init();
		}

		// apply
		public unsafe override Bitmap Apply(Bitmap srcImg) 
		{
			if (info.Int1==0)
				return (Bitmap)srcImg.Clone();

			// The first three values are compared with each pixel; the last three are the colour
			// the pixel is blended toward.
			double[] I=MyGraphics.Mean(srcImg);
			double aR=I[0];
			double aG=I[1];
			double aB=I[2];
			double bR=I[3];
			double bG=I[4];
			double bB=I[5];

			Bitmap copy=(Bitmap)srcImg.Clone();
			int width=copy.Width;
			int height=copy.Height;

			BitmapData copyData=Utility.LockBits(copy,width,height);

			// Rows are 4 bytes per pixel in B,G,R,A order; offset skips the stride padding after
			// each row.
			int offset=copyData.Stride-width*4;

			byte* dst=(byte*)copyData.Scan0.ToPointer();
		  
			double centerx=width/2.0;
			double centery=height/2.0;
			// Radius is half the longer side, and Math.Max clamps the weight at 0 beyond it, such
			// as in far corners.
			double radius=Math.Max(centerx,centery);

			for (int y=0;y<height;++y) 
			{
				double dy=(double)(y-centery);

				for (int x=0;x<width;++x) 
				{
					double dx=(double)(x-centerx);
					double distance=MyMath.Pythagoras(dx,dy);
					
					double weight=Math.Max(0,1.0-distance/radius);

					// f is the square root of the mean channel difference; pixels within 16 on
					// every channel get a fourth root instead. Example: a mean difference of 81
					// gives f=9, while 16 gives 2.
					double f=Math.Sqrt((Math.Abs(dst[2]-aR)+Math.Abs(dst[1]-aG)+Math.Abs(dst[0]-aB))/3.0);
					if (Math.Abs(dst[2]-aR)<=16 && Math.Abs(dst[1]-aG)<=16 && Math.Abs(dst[0]-aB)<=16)
						f=Math.Sqrt(f);
					// Strength 50 doubles the weight, so the centre weight is 2.
					weight=weight*info.Int1/25;
					double m=weight*f;
					double s=1+m;

					// Weighted average (c+b·m)/(1+m): m=0 keeps the pixel, and a large m
					// approaches the target colour.
					dst[2]=(byte)((dst[2]+bR*m)/s);
					dst[1]=(byte)((dst[1]+bG*m)/s);
					dst[0]=(byte)((dst[0]+bB*m)/s);

					// saturation
					HSB hsb=ColorSpaceConverter.RGB2HSB(dst[2],dst[1],dst[0]);
					// Saturation scales by 1+0.01·weight, for example 1.04 at the centre with
					// strength 100.
					hsb.S=hsb.S*(1+0.01*weight);
					Color col=ColorSpaceConverter.HSB2RGB(hsb);

					dst[2]=col.R;
					dst[1]=col.G;
					dst[0]=col.B;

					dst+=4;
				}
				dst+=offset;
			}

			Utility.UnlockBits(copy,copyData);

			return copy;
		}
	}
}
