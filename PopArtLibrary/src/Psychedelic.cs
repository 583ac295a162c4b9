/*
 * Remaps colour values through a sine-shaped curve for a psychedelic look. Apply first rebuilds a
 * 256-entry lookup table from Amount (Int1) and Frequency (Int2). Each channel is then replaced by
 * its table entry. With Bool1 set, only the lightness of the mapped colour is used, and the source
 * hue and saturation are kept.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
public class Psychedelic : Filter
	{
		public override void Init()
		{
			effectType = EffectType.PSYCHEDELIC;
			
			info.Initialize(effectType, false, false, true, 
			                new IntParameter(LanguageItem.AMOUNT, 50, 0, 100, LanguageItem.AMOUNT_HINT, ""),
			                new IntParameter(LanguageItem.VALUE, 20, 0, 40, LanguageItem.FREQUENCY_HINT, ""),
			                null, null,
			                new BoolParameter(LanguageItem.LUMINANCE_ONLY, false, LanguageItem.LUMINANCE_ONLY_HINT, false)
			               );
		}
		
		public override RenleZa.IFilter Clone()
		{
			return base.Clone(new Psychedelic());
		}
		
		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Amount cycles 25, 50, 75 with the index, and frequency rises by 5 every three
			// indexes: index 0 gives (25,10) and index 19 gives (50,40).
			info.Int1 = ((index % 3) + 1)*25;
			info.Int2 = 5 + ((index/3) + 1)*5;
		}
		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}
		
		
		public Psychedelic() {Init();}
		/// <summary>
		/// Each of these constructors runs Init first, so fields not passed keep their Init
		/// defaults.
		/// </summary>
		public Psychedelic(int amount, int frequency) {Init(); info.Int1 = amount; info.Int2 = frequency;}
		public Psychedelic(int amount, int frequency, bool luminanceOnly)
		{
			Init(); info.Int1 = amount; info.Int2 = frequency; info.Bool1 = luminanceOnly;
		}
		
		/// <summary>
		/// Lookup table shared by UpdateLevels and Apply. It is rebuilt on every Apply, so it
		/// always reflects the current parameters.
		/// </summary>
		byte[] lvs = new byte[256];
		
		// Update levels vector
		// создание вектора линий на основе синуса
		private void UpdateLevels()
		{
			// Frequency/10 is the number of sine cycles over 0..255. A positive sine moves i
			// toward 255 scaled by the headroom 255-i, and a negative sine moves it toward 0
			// scaled by i. For Int2=10, Int1=50 and i=64, sin is about 1, giving 64 + 191*0.5 ≈
			// 160.
			for (int i = 0; i < 256; i++)
				lvs[i]=Utility.Byte((double)i + (Math.Sin((double)i / 255 * 2 * Math.PI * (double)info.Int2 / 10) < 0 ? (double)i : (double)(255-i)) * Math.Sin((double)i / 255 * 2 * Math.PI * (double)info.Int2 / 10) * info.Int1 / 100);
		}
		
		public override Bitmap Apply(Bitmap srcImg)
		{
			// The table must be built before the pixel loop reads it.
			UpdateLevels();
			
			var srcWidth = srcImg.Width;
			var srcHeight = srcImg.Height;

			// The result is a clone, so the alpha bytes that the loop never writes keep their
			// source values.
			Bitmap resultImg = (Bitmap) srcImg.Clone();
			
			BitmapData dstData = Utility.LockBits(resultImg, srcWidth, srcHeight);
			BitmapData srcData = Utility.LockBits(srcImg, srcWidth, srcHeight, ImageLockMode.ReadOnly);

			int srcOffset = srcData.Stride - srcWidth * 4;
			
			unsafe
			{
				byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
				byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
				
				for (int y = 0; y < srcHeight; y++)
				{
					for (var x = 0; x < srcWidth; x++)
					{
						if(info.Bool1) {
							HSL srcHSL = ColorSpace.ColorSpaceConverter.RGB2HSL(*(srcPtr+2), *(srcPtr+1), *srcPtr); // src HSL
							HSL lvsHSL = ColorSpace.ColorSpaceConverter.RGB2HSL(lvs[*(srcPtr+2)], lvs[*(srcPtr+1)], lvs[*(srcPtr)]); // Lvs HSL
							lvsHSL.H = srcHSL.H; // Original hue
							lvsHSL.S = srcHSL.S; // Original saturation
							RGB rgb = ColorSpace.ColorSpaceConverter.HSL2RGB(lvsHSL);
							*(dstPtr+2) = rgb.Red;
							*(dstPtr+1) = rgb.Green;
							*(dstPtr)   = rgb.Blue;
						} else {
							*(dstPtr+2) = lvs[*(srcPtr+2)];
							*(dstPtr+1) = lvs[*(srcPtr+1)];
							*(dstPtr)   = lvs[*(srcPtr)  ];
						}
						
						srcPtr += 4;
						dstPtr += 4;
					}
					srcPtr += srcOffset;
					dstPtr += srcOffset;
				}
			}
			Utility.UnlockBits(resultImg, dstData);
			Utility.UnlockBits(srcImg, srcData);

			return ApplyBrush(srcImg, resultImg);
		}
	}
}
