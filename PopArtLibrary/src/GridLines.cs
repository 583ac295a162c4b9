/*
 * Draws a grid of horizontal and/or vertical lines, either onto a copy of an image through Apply
 * or onto any Graphics through Draw. Init registers a line width, a cell size, four toggles, four
 * colours and an opacity, and RandomValues, SetParam and the width/colour constructor each fill
 * them in their own way. ScaleFilter and ScaleBack must run as a pair, because the unscaled width
 * and size wait in two fields between the calls. Draw writes the opacity into the alpha of the
 * four stored colours for the duration of the drawing, then sets that alpha back to 255.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RenleZa;
using ColorSpace;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
	/// <summary>
	/// Summary description for GridLines.
	/// </summary>
	public class GridLines:Filter
	{
		/// <summary>
		/// Hold the width and size saved by ScaleFilter so ScaleBack can put them back; they mean
		/// nothing until ScaleFilter has run.
		/// </summary>
		private int orgSize;
		private int orgWidth;

		// init
		public override void Init()
		{
			effectType=EffectType.GRID_LINES;

			info.Initialize(effectType,true,false,true,
				// int
				new IntParameter[]{
				new IntParameter(LanguageItem.WIDTH,1,1,100,LanguageItem.COLON,"px"),
				new IntParameter(LanguageItem.SIZE,20,1,500,LanguageItem.COLON,"px")},

				new BoolParameter[]{
				new BoolParameter(LanguageItem.STILL_1,false,LanguageItem.IGNORING_GAPS),
				new BoolParameter(LanguageItem.STILL_2,true,LanguageItem.HORIZONTAL_LINES),
				new BoolParameter(LanguageItem.STILL_3,true,LanguageItem.VERTICAL_LINES),
				new BoolParameter(LanguageItem.TOGGLE_COLOURS,false,LanguageItem.CHECKERBOARD_EFFECT)},

				new ColorParameter[]{
				new ColorParameter(Color.FromArgb(0,0,0),LanguageItem.COLOUR_ONE_COLON),
				new ColorParameter(Color.FromArgb(0,0,0),LanguageItem.COLOUR_TWO_COLON),
				new ColorParameter(Color.FromArgb(0,0,0),LanguageItem.COLOUR_THREE_COLON),
				new ColorParameter(Color.FromArgb(0,0,0),LanguageItem.COLOUR_FOUR_COLON)},
				 
				new ListParameter[]{
				new ListParameter(LanguageItem.OPACITY,100,0,100,LanguageItem.COLON,"%")});
		}

		public override void RandomValues()
		{
			info.Int1=Utility.Rand(rand,1,5);
			info.Int2=Utility.Rand(rand,2,19);

			info.Bool1=(Utility.Rand(rand,100)>50);
			info.Bool2=true;
			info.Bool3=true;
			// At most one direction is switched off, so a random grid always keeps lines in at
			// least one direction.
			if (Utility.Rand(rand,100)>75)
				info.Bool2=false;
			else if (Utility.Rand(rand,100)>75)
				info.Bool3=false;
			// With the checkerboard toggle on, all four colours share one random colour; otherwise
			// each gets its own.
			info.Bool4=(Utility.Rand(rand,100)>75);
			if (info.Bool4)
				info.Color1=info.Color2=info.Color3=info.Color4=PMS.RandomColor(rand,false);
			else
			{
				info.Color1=PMS.RandomColor(rand,false);
				info.Color2=PMS.RandomColor(rand,false);
				info.Color3=PMS.RandomColor(rand,false);
				info.Color4=PMS.RandomColor(rand,false);
			}
		}

		public override IFilter Clone() 
		{
			return (IFilter)new GridLines(this);
		}

		// get param count
		public override int GetParamCount()
		{
			// Sixty presets, which SetParam splits into three bands of twenty.
			return 60;
		}

		// set param
		public override void SetParam(int index)
		{
			// The band picks the directions and the position in the band picks the width, from 1
			// to 4. Example: index 27 is in the second band, so width is 1+(27-20)/5=2 with only
			// Bool2 lines; size is always 20.
			info.Int2=20;
			if (index<20)
			{
				info.Int1=1+index/5;
				info.Bool2=true;
				info.Bool3=true;
			}
			else if (index<40)
			{
				info.Int1=1+(index-20)/5;
				info.Bool2=true;
				info.Bool3=false;
			}
			else
			{
				info.Int1=1+(index-40)/5;
				info.Bool2=false;
				info.Bool3=true;
			}

			info.Color1=PMS.RandomColor(rand,false);
			info.Color2=PMS.RandomColor(rand,false);
			info.Color3=PMS.RandomColor(rand,false);
			info.Color4=PMS.RandomColor(rand,false);
		}

		// get param name
		public override string GetParamName(int language,int index)
		{
			// Building a name runs SetParam, so asking for a name overwrites the current width,
			// size, directions and colours.
			SetParam(index);
			return info.TextInt12(language);
		}

		// scale filter
		public override void ScaleFilter(float aScale,int par1)
		{
			orgWidth=info.Int1;
			orgSize=info.Int2;
			// Scales by a percentage and never goes below 1. Example: width 3 at aScale 50 gives
			// 1.5, which truncates to 1.
			info.Int1=(int)Math.Max(1,info.Int1*aScale/100f);
			info.Int2=(int)Math.Max(1,info.Int2*aScale/100f);
		}
		  
		// scale back
		public override void ScaleBack()
		{
			info.Int2=orgSize;
			info.Int1=orgWidth;
		}

		//constructor
		public GridLines()
		{
			Init();
		}

		// clone
		public GridLines(GridLines gridLines)
		{
			Init();
			// Init builds the parameter set before the source filter's Clone overload is handed
			// this instance.
			gridLines.Clone(this);
		}

		// constructor
		public GridLines(int width,Color color) 
		{
			Init();
			info.Int1=Math.Max(1,width);
			// The size is three times the width (width 5 gives 15-pixel cells), with only Bool2
			// lines and one colour for all four.
			info.Int2=3*info.Int1;

			info.Bool1=false;
			info.Bool2=true;
			info.Bool3=false;
			info.Color1=info.Color2=info.Color3=info.Color4=color;
		}

		// opacity
		public int Opacity
		{
			get
			{
				// With no info the getter reports full opacity; the setter ignores values outside
				// 0..100.
				if (info==null)
					return 100;
				return info.List1;
			}
			set
			{
				if (info!=null && value>=0 && value<=100)
					info.List1=value;
			}
		}

		// apply
		public override Bitmap Apply(Bitmap srcImg) 
		{
			Bitmap copy=(Bitmap)srcImg.Clone();

			Graphics g=Graphics.FromImage(copy);
			// Drawing over the whole copy with rotation 0 means SmoothingMode.None below.
			Draw(g,new RectangleF(0,0,copy.Width,copy.Height),null,0);
			g.Dispose();
			g=null;

			return copy;
		}

		// draw
		public override void Draw(Graphics g,RectangleF layoutRectangle,GraphicsPath layoutGraphicsPath,float rotationAngle) 
		{
			bool start=info.Bool1;
			int width=info.Int1;
			int size=info.Int2;
			// Opacity 0 draws nothing at all.
			if (info.List1!=0)
			{
				if (info.List1!=100)
				{
					info.Color1=Color.FromArgb(MyGraphics.GetAlpha(Opacity),info.Color1.R,info.Color1.G,info.Color1.B);
					info.Color2=Color.FromArgb(MyGraphics.GetAlpha(Opacity),info.Color2.R,info.Color2.G,info.Color2.B);
					info.Color3=Color.FromArgb(MyGraphics.GetAlpha(Opacity),info.Color3.R,info.Color3.G,info.Color3.B);
					info.Color4=Color.FromArgb(MyGraphics.GetAlpha(Opacity),info.Color4.R,info.Color4.G,info.Color4.B);
				}

				// Antialiasing is used only when the rotation is not a multiple of 90 degrees.
				g.SmoothingMode=(rotationAngle%90==0 ? SmoothingMode.None : SmoothingMode.AntiAlias);

				Pen p=new Pen(Color1,(float)width);

				int X=(int)layoutRectangle.X;
				int Y=(int)layoutRectangle.Y;
				int w=(int)layoutRectangle.Width;
				int h=(int)layoutRectangle.Height;

				int widthHalf=width/2;

				// With Bool1 set, lines start at offset widthHalf from index 0, so the first line
				// sits fully inside the edge. With it clear, the loop starts at index 1 and offset
				// -widthHalf. Example, width 4 and size 20: set gives 2, 22, 42…; clear gives 18,
				// 38, ….
				int start1=(start ? 0 : 1);
				int start2=(start ? widthHalf : -widthHalf);
				int i=0;
				if (info.Bool2)
				{
					int N=h/size;
					for (i=start1;i<N+1;i++)
					{
						// Colours alternate per line, and the first drawn line always takes
						// Color1.
						p.Color=(i%2==start1 ? Color1 : Color2);
						int Y1=i*size+start2;
						// With Bool1 set, the line at i==N is drawn only if a full width still
						// fits below it.
						if (i!=N || !start || h-Y1-widthHalf>=width)
							g.DrawLine(p,X,Y+Y1,X+w,Y+Y1);
					}
				}
				// Closes the bottom edge at h-widthHalf, coloured from i after the loop. Example:
				// h=100, size 20, width 4 gives N=5 and lines at 2..82; the line at 102 fails the
				// fit test; the edge line at 98 gets i=6, so Color1.
				if (start && info.Bool2)
				{
					p.Color=(i%2==start1 ? Color1 : Color2);
					int Y1=h-start2;
					g.DrawLine(p,X,Y+Y1,X+w,Y+Y1);
				}

				if (info.Bool3)
				{
					// Same scheme for vertical lines, using Color3 and Color4 and the width w.
					int N=w/size;
					for (i=start1;i<N+1;i++)
					{
						p.Color=(i%2==start1 ? Color3 : Color4);
						int X1=i*size+start2;
						if (i!=N || !start || w-X1-widthHalf>=width)
							g.DrawLine(p,X+X1,Y,X+X1,Y+h);
					}
				}
				if (start && info.Bool3)
				{
					p.Color=(i%2==start1 ? Color3 : Color4);
					int X1=w-start2;
					g.DrawLine(p,X+X1,Y,X+X1,Y+h);
				}

				p.Dispose();
				p=null;

				// Alpha is reset to 255 rather than to the earlier value.
				if (info.List1!=100)
				{
					info.Color1=Color.FromArgb(255,info.Color1.R,info.Color1.G,info.Color1.B);
					info.Color2=Color.FromArgb(255,info.Color2.R,info.Color2.G,info.Color2.B);
					info.Color3=Color.FromArgb(255,info.Color3.R,info.Color3.G,info.Color3.B);
					info.Color4=Color.FromArgb(255,info.Color4.R,info.Color4.G,info.Color4.B);
				}
			}
		}
	}
}
