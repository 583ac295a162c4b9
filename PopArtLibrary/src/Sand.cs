using ColorSpace;
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	/// <summary>
	/// Three blending parameters exist only for the 砂絵 effect type; every other type has just size
	/// and colour.
	/// </summary>
	public class Sand : Filter
	{
		public override void Init()
		{
			// effectType must already be set here, which Sand(EffectType) does before calling
			// Init.
			if (base.effectType == EffectType.砂絵)
			{
				base.info.Initialize(base.effectType, false, false, true, new IntParameter[]
				{
					new IntParameter(LanguageItem.サイズ, 1, 1, 10, LanguageItem.小さく, ""),
					new IntParameter(LanguageItem.筋, 160, 0, 255, LanguageItem.強く, ""),
					new IntParameter(LanguageItem.筋入り, 60, 0, 100, LanguageItem.少ない, "")
				}, new BoolParameter[]
				{
					new BoolParameter(LanguageItem.強調, false, LanguageItem.色相)
				}, new ColorParameter[]
				{
					new ColorParameter(LanguageItem.色, Color.FromArgb(204, 180, 140), LanguageItem.砂絵の調整)
				}, (ListParameter[])null);
				return;
			}
			base.info.Initialize(base.effectType, false, false, true, new IntParameter[]
			{
				new IntParameter(LanguageItem.サイズ, 1, 1, 10, LanguageItem.小さく, "")
			}, new ColorParameter[]
			{
				new ColorParameter(LanguageItem.色, Color.FromArgb(204, 180, 140), LanguageItem.砂絵の調整)
			});
		}
		public override void RandomValues()
		{
			// The base randomisation runs first, then Int1 is overwritten with a small random
			// size.
			base.info.RandomValues(this.rand);
			base.info.Int1 = Utility.Rand(this.rand, 1, 3);
			if (base.effectType == EffectType.砂絵)
			{
				// Random hue and saturation offsets around the fixed default sand colour, applied
				// only for 砂絵.
				ColorSpace.HSL hSL = ColorSpaceConverter.RGB2HSL(Color.FromArgb(204, 180, 140));
				hSL.H = hSL.H - 4.0 + (double)Utility.Rand(this.rand, 9);
				hSL.S = (hSL.S * 100.0 - 4.0 + (double)Utility.Rand(this.rand, 9)) / 100.0;
				base.info.Color1 = ColorSpaceConverter.HSL2Color(hSL);
			}
		}
		public override IFilter Clone()
		{
			return base.Clone(new Sand(base.effectType));
		}
		public override int GetParamCount()
		{
			return 10;
		}
		public override int GetParamMainIndex()
		{
			if (base.effectType == EffectType.砂絵)
			{
				return 4;
			}
			return 0;
		}
		public override void SetParam(int index)
		{
			// For 砂絵 the ten presets keep size 1 and step the mask threshold 60 + 20 * index, from
			// 60 to 240 (main index 4 gives 140). Other types step the size from 1 to 10, with
			// main index 0 meaning size 1.
			if (base.effectType == EffectType.砂絵)
			{
				base.info.Int1 = 1;
				base.info.Int2 = 60 + 20 * index;
				return;
			}
			base.info.Int1 = 1 + index;
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			if (base.effectType == EffectType.砂絵)
			{
				return base.info.TextInt1(language, 2);
			}
			return base.info.TextInt1(language, 1);
		}
		/// <summary>
		/// Shared by all Apply calls on this instance; Apply overwrites their settings before each
		/// use.
		/// </summary>
		private GaussianBlur gaussianBlur = new GaussianBlur();
		private Sharpen sharpen = new Sharpen();
		public Sand(EffectType effectType)
		{
			base.effectType = effectType;
			this.Init();
		}
		/// <summary>
		/// Init runs with whatever effectType the instance already has, then the given colour
		/// replaces the default.
		/// </summary>
		public Sand(Color color)
		{
			this.Init();
			base.info.Color1 = color;
		}
		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap dstImg;
			// At size 1 the grains are written over a copy of the source, keeping its alpha and
			// its dimensions.
			if (base.info.Int1 == 1)
			{
				dstImg = this.ApplySand(srcImg);
			}
			else
			{
				// Grains are generated on a canvas shrunk by the size, never below 1x1. For
				// example, 640x480 at size 3 gives 213x160.
				Bitmap bitmap = MyImage.NewImage(srcImg, Math.Max(1, srcImg.Width / base.info.Int1), Math.Max(1, srcImg.Height / base.info.Int1), Color.White);
				Bitmap sandImg = this.ApplySand(bitmap);
				// Nearest-neighbour enlargement turns each grain into a hard-edged block of about
				// size x size pixels.
				new Resize(srcImg.Width, srcImg.Height, InterpolationMode.NearestNeighbor).Apply(ref sandImg);
				dstImg = this.ApplyNoise(sandImg);
				// Total noise passes are 1 + Int1 / 2, e.g. three at size 5. Each pass returns a
				// new bitmap and the previous one is disposed.
				for (int i = 0; i < base.info.Int1 / 2; i++)
				{
					Bitmap noisyImg = this.ApplyNoise(dstImg);
					Utility.DisposeImage(ref dstImg);
					dstImg = noisyImg;
				}
				this.gaussianBlur.info.Int1 = 8;
				this.gaussianBlur.Apply(ref dstImg);
				this.sharpen.Apply(ref dstImg);
				Utility.DisposeImage(ref bitmap);
				Utility.DisposeImage(ref sandImg);
			}
			if (base.effectType == EffectType.砂絵)
			{
				// A blurred threshold of the source becomes a soft per-channel mask, and a blurred
				// emboss of the source supplies relief.
				Bitmap maskImg = new Threshold(base.info.Int2).Apply(srcImg);
				this.gaussianBlur.info.Int1 = 10;
				this.gaussianBlur.Apply(ref maskImg);
				Bitmap embossImg = new Emboss().Apply(srcImg);
				this.gaussianBlur.info.Int1 = 15;
				this.gaussianBlur.Apply(ref embossImg);
				int width = dstImg.Width;
				int height = dstImg.Height;
				// Both branches leave dstImg at the source size, so all four buffers are locked at
				// that size. They share the padding taken from the source.
				BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
				BitmapData maskData = maskImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				BitmapData embossData = embossImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				BitmapData dstData = Utility.LockBits(dstImg, width, height);
				int rowPadding = srcData.Stride - width * 4;
				byte* srcPtr = (byte*)((void*)srcData.Scan0);
				byte* maskPtr = (byte*)((void*)maskData.Scan0);
				byte* embossPtr = (byte*)((void*)embossData.Scan0);
				byte* dstPtr = (byte*)((void*)dstData.Scan0);
				for (int j = 0; j < height; j++)
				{
					for (int k = 0; k < width; k++)
					{
						ColorSpace.HSL hSL = ColorSpaceConverter.RGB2HSL(dstPtr[2], dstPtr[1], *dstPtr);
						// Lightness is scaled by (100 - Int3 + Int3 * E / 255) / 75, where E is
						// the emboss red value. With Int3 60 this gives factors of about 0.53 at E
						// 0, 0.94 at E 128 and 1.33 at E 255.
						hSL.L = (hSL.L * (double)(100 - base.info.Int3) + hSL.L * (double)base.info.Int3 * (double)embossPtr[2] / 255.0) / 75.0;
						RenleZa.RGB rGB = ColorSpaceConverter.HSL2RGB(hSL);
						// Bool1 flips the mask: when set, bright mask areas take the sand colour;
						// when clear, they keep the source pixel. Each channel uses its own mask
						// channel.
						if (base.info.Bool1)
						{
							dstPtr[2] = (byte)(((255 - (int)maskPtr[2]) * (int)srcPtr[2] + (int)maskPtr[2] * (int)rGB.Red) / 255);
							dstPtr[1] = (byte)(((255 - (int)maskPtr[1]) * (int)srcPtr[1] + (int)maskPtr[1] * (int)rGB.Green) / 255);
							*dstPtr = (byte)(((255 - (int)(*maskPtr)) * (int)(*srcPtr) + (int)(*maskPtr) * (int)rGB.Blue) / 255);
						}
						else
						{
							dstPtr[2] = (byte)(((int)maskPtr[2] * (int)srcPtr[2] + (255 - (int)maskPtr[2]) * (int)rGB.Red) / 255);
							dstPtr[1] = (byte)(((int)maskPtr[1] * (int)srcPtr[1] + (255 - (int)maskPtr[1]) * (int)rGB.Green) / 255);
							*dstPtr = (byte)(((int)(*maskPtr) * (int)(*srcPtr) + (255 - (int)(*maskPtr)) * (int)rGB.Blue) / 255);
						}
						srcPtr += 4;
						maskPtr += 4;
						embossPtr += 4;
						dstPtr += 4;
					}
					srcPtr += rowPadding;
					maskPtr += rowPadding;
					embossPtr += rowPadding;
					dstPtr += rowPadding;
				}
				Utility.UnlockBits(srcImg, srcData);
				maskImg.UnlockBits(maskData);
				embossImg.UnlockBits(embossData);
				Utility.UnlockBits(dstImg, dstData);
				Utility.DisposeImage(ref maskImg);
				Utility.DisposeImage(ref embossImg);
			}
			return base.ApplyBrush(srcImg, dstImg);
		}
		/// <summary>
		/// Every pixel is overwritten, so the result depends only on Color1 and the random
		/// generator, plus the input's size and alpha.
		/// </summary>
		private unsafe Bitmap ApplySand(Bitmap srcImg)
		{
			Bitmap bitmap = (Bitmap)srcImg.Clone();
			int width = bitmap.Width;
			int height = bitmap.Height;
			BitmapData bitmapData = Utility.LockBits(bitmap, width, height);
			int rowPadding = bitmapData.Stride - width * 4;
			ColorSpace.HSL hSL = ColorSpaceConverter.RGB2HSL(base.info.Color1);
			ColorSpace.HSL grainHsl = new ColorSpace.HSL();
			RenleZa.RGB rGB = new RenleZa.RGB();
			byte* ptr = (byte*)((void*)bitmapData.Scan0);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					// The hue and saturation of each grain are jittered by a few units around
					// Color1.
					grainHsl.H = hSL.H - 5.0 + (double)Utility.Rand(this.rand, 11);
					grainHsl.S = (hSL.S * 100.0 - 6.0 + (double)Utility.Rand(this.rand, 13)) / 100.0;
					// The two lowest roll values brighten and the next two darken by up to half
					// the base lightness, e.g. a bound of 34 for L 0.68, making rare specks. Rolls
					// below 100 get a small lightness jitter and the rest a wider one.
					int roll = Utility.Rand(this.rand, 200);
					if (roll < 2)
					{
						grainHsl.L = (hSL.L * 100.0 + (double)Utility.Rand(this.rand, (int)(hSL.L * 50.0))) / 100.0;
					}
					else
					{
						if (roll < 4)
						{
							grainHsl.L = (hSL.L * 100.0 - (double)Utility.Rand(this.rand, (int)(hSL.L * 50.0))) / 100.0;
						}
						else
						{
							if (roll < 100)
							{
								grainHsl.L = (hSL.L * 100.0 - 5.0 + (double)Utility.Rand(this.rand, 9)) / 100.0;
							}
							else
							{
								grainHsl.L = (hSL.L * 100.0 - 11.0 + (double)Utility.Rand(this.rand, 19)) / 100.0;
							}
						}
					}
					// Converts into the one reused RGB object; only colour bytes are written, so
					// alpha is left as it was.
					ColorSpaceConverter.HSL2RGB(grainHsl, rGB);
					ptr[2] = rGB.Red;
					ptr[1] = rGB.Green;
					*ptr = rGB.Blue;
					ptr += 4;
				}
				ptr += rowPadding;
			}
			Utility.UnlockBits(bitmap, bitmapData);
			return bitmap;
		}
		/// <summary>
		/// Works in place on a clone, row by row. A pixel may copy from the row above, which this
		/// pass has already changed, or from the row below or the pixel to its right, which it has
		/// not yet reached. Changes can therefore ripple downward within one pass.
		/// </summary>
		private unsafe Bitmap ApplyNoise(Bitmap srcImg)
		{
			int amount = base.info.Int1;
			Bitmap bitmap = (Bitmap)srcImg.Clone();
			int width = bitmap.Width;
			int height = bitmap.Height;
			BitmapData bitmapData = Utility.LockBits(bitmap, width, height);
			int rowPadding = bitmapData.Stride - width * 4;
			byte* ptr = (byte*)((void*)bitmapData.Scan0);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					// The guards on i and j keep neighbour reads inside the bitmap at the top,
					// bottom and right edges.
					if (Utility.Rand(this.rand, 100) > 50 && i > 0)
					{
						byte* abovePtr = ptr - bitmapData.Stride;
						ptr[2] = abovePtr[2];
						ptr[1] = abovePtr[1];
						*ptr = *abovePtr;
					}
					else
					{
						if (Utility.Rand(this.rand, 100) > 50 && i < height - 1)
						{
							byte* belowPtr = ptr + bitmapData.Stride;
							ptr[2] = belowPtr[2];
							ptr[1] = belowPtr[1];
							*ptr = *belowPtr;
						}
					}
					if (Utility.Rand(this.rand, 100) > 50 && j < width - 1)
					{
						byte* rightPtr = ptr + 4;
						ptr[2] = rightPtr[2];
						ptr[1] = rightPtr[1];
						*ptr = *rightPtr;
					}
					if (Utility.Rand(this.rand, 100) > 30)
					{
						ColorSpace.HSL hSL = ColorSpaceConverter.RGB2HSL(ptr[2], ptr[1], *ptr);
						hSL.H = hSL.H - 4.0 + (double)Utility.Rand(this.rand, 9);
						hSL.S = (hSL.S * 100.0 - 6.0 + (double)Utility.Rand(this.rand, 13)) / 100.0;
						// Very light pixels, above 90% lightness, are only darkened, by a random
						// amount bounded by 2 * Int1. Others shift around -8 - Int1, e.g. Int1 3
						// adds a random amount bounded by 23 to an offset of -11.
						if (hSL.L * 100.0 > 90.0)
						{
							hSL.L = (hSL.L * 100.0 - (double)Utility.Rand(this.rand, 2 * amount)) / 100.0;
						}
						else
						{
							hSL.L = (hSL.L * 100.0 - 8.0 - (double)amount + (double)Utility.Rand(this.rand, 2 * amount + 17)) / 100.0;
						}
						RenleZa.RGB rGB = ColorSpaceConverter.HSL2RGB(hSL);
						ptr[2] = rGB.Red;
						ptr[1] = rGB.Green;
						*ptr = rGB.Blue;
					}
					ptr += 4;
				}
				ptr += rowPadding;
			}
			Utility.UnlockBits(bitmap, bitmapData);
			return bitmap;
		}
	}
}
