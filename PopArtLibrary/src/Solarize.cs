/*
 * Inverts only mid-range channel values. Each red, green and blue byte within Int1 of 128 becomes
 * 255 minus itself. Other values and alpha are left unchanged in a clone of the source.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
public class Solarize : Filter
	{
		public override void Init()
		{
			effectType = EffectType.SOLARIZE;
			
			info.Initialize(effectType, true, false, true, 
			                new IntParameter(LanguageItem.VALUE, 64, 0, 128, LanguageItem.SOLARIZE_HINT, ""));
		}
		
		public override RenleZa.IFilter Clone()
		{
			return base.Clone(new Solarize());
		}
		
		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Index 0..19 gives 14..128, and index 19 reaches the 128 maximum, which inverts every
			// value.
			info.Int1 = 14 + 6*index;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt1(language, 1);
		}

		public Solarize() {Init();}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			var min = info.Int1;
			var width = srcImg.Width;
			var height = srcImg.Height;

			Bitmap resultImg = (Bitmap)srcImg.Clone();

			BitmapData dstData = Utility.LockBits(resultImg, width, height);
			
			int dstOffset = dstData.Stride - width * 4;

			unsafe
			{
				byte* dstPtr = (byte*) dstData.Scan0.ToPointer();

				// For Int1=64 the band is 64..192: 100 becomes 155, while 200 stays 200. Int1=0
				// flips only 128 to 127.
				var max = 128 + min;
				var min2 = 128 - min;

				for (int y = 0; y < height; ++y)
				{
					for(int x = 0; x < width; ++x)
					{
						// Each channel is tested on its own, so one pixel can have some channels
						// inverted and others not.
						if (dstPtr[2] >= min2 && dstPtr[2] <= max)
							dstPtr[2] = (byte)(byte.MaxValue - dstPtr[2]);
						if (dstPtr[1] >= min2 && dstPtr[1] <= max)
							dstPtr[1] = (byte)(byte.MaxValue - dstPtr[1]);
						if (dstPtr[0] >= min2 && dstPtr[0] <= max)
							dstPtr[0] = (byte)(byte.MaxValue - dstPtr[0]);
						dstPtr += 4;
					}
					dstPtr += dstOffset;
				}
			}	// unsafe

			Utility.UnlockBits(resultImg, dstData);
			return ApplyBrush(srcImg, resultImg);
		}
	}
}
