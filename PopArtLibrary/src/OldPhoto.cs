/*
 * Ages a photo in steps: adds noise of strength Int1, converts to grayscale so the grain loses its
 * color, and tints by the Int2–Int4 red, green and blue percentages. It can then scatter dust
 * specks. Finally it blurs the result and hands it with the source to base.ApplyBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
	//OldPhoto
	//---------------------------------------------------------------
	/// <summary>
	/// OldPhoto class
	/// </summary>
	public class OldPhoto : Filter
	{
		public OldPhoto()
		{
			Init();
		}

		public override void Init()
		{
			this.effectType = EffectType.OldPhoto;
			
			this.info.Initialize(effectType, false, false, true,
			                     new IntParameter(LP.SmoothLevel, 50, 0, 400, LP.Noise, "%"),		//NOISE LEVEL
			                     new IntParameter(LP.Hue, 15, -100, 100, LP.Red, "%"),		//RED LEVEL
			                     new IntParameter(LP.Hue, -10, -100, 100, LP.Green, "%"),	    //GREEN LEVEL
			                     new IntParameter(LP.Hue, -50, -100, 100, LP.Blue, "%"), 	//BLUE LEVEL
			                     new BoolParameter(LP.RandomDust, true, LP.RandomDust_Help),	//RANDOM DUST 
			                     null,
			                     null,
			                     null,
			                     null,
			                     null,
			                     null,
			                     null,
			                     null);

		}

		/// <summary>
		/// Randomizes only the noise and tint, leaving the dust switch as it is.
		/// </summary>
		public override void RandomValues()
		{
			info.Int1 = Utility.Rand(rand, 20, 61);
			info.Int2 = Utility.Rand(rand, 5, 16);
			info.Int3 = -15 + Utility.Rand(rand, 11);
			info.Int4 = -60 + Utility.Rand(rand, 21);
		}

		public override IFilter Clone()
		{
			return base.Clone(new OldPhoto());
		}

		public override int GetParamCount()
		{
			return 12;
		}

		public override int GetParamMainIndex()
		{
			return 4;
		}

		public override void SetParam(int index)
		{
			// Presets step the noise by 5 from 30, so main index 4 gives 50, the default level,
			// and the last index 11 gives 85.
			info.Int1 = 30 + 5 * index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bm = new AddNoise(info.Int1, false).Apply(srcImg);
			new Grayscale().Apply(ref bm);
			new RedGreenBlue(info.Int2, info.Int3, info.Int4).Apply(ref bm);
						
			if (info.Bool1)
			{
				int w = srcImg.Width;
				int h = srcImg.Height;
				Graphics g = Graphics.FromImage(bm);
				g.SmoothingMode = SmoothingMode.AntiAlias;

				// Two dust clusters per 100x100 pixels, at least one; 800x600 gets 2*480000/10000
				// = 96.
				int n = Math.Max(1, 2 * w * h / 100 / 100);
				// Larger images allow a larger d, which widens the speck size range below.
				int d = Utility.Rand(rand, Math.Max(1, (w + h) / 2000));
				
				SolidBrush b = new SolidBrush(Color.White);
				for (int i = 0; i < n; i++)
				{
					// Each cluster copies the color of a random pixel of the tinted image, with
					// alpha from 128 up, so the dust follows the photo's palette.
					Color color = bm.GetPixel(Utility.Rand(rand, w), Utility.Rand(rand, h));
					b.Color = Color.FromArgb(128 + Utility.Rand(rand, 128), color.R, color.G, color.B);
					
					int x = Utility.Rand(rand, w);
					int y = Utility.Rand(rand, h);
					int speckCount = Utility.Rand(rand, 1, 6);
					// Specks of one cluster land within a few pixels of (x, y).
					for (int j = 0; j < speckCount; j++)
						g.FillEllipse(b, x - 3 + Utility.Rand(rand, 7), y - 3 + Utility.Rand(rand, 7), 1 + Utility.Rand(rand, 3 + d), 1 + Utility.Rand(rand, 3 + d));
				}

				b.Dispose();
				b = null;

				g.Dispose();
				g = null;
			}
			
			// Softens noise, tint and dust together before blending.
			new GaussianBlur(10).Apply(ref bm);
			return base.ApplyBrush(srcImg, bm);
		}
	}
}
