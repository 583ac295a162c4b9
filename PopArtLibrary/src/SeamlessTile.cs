/*
 * Makes an image tile seamlessly by cross-fading a strip from its right edge into its left edge,
 * horizontally and then, after a rotation, vertically. ApplyHorizontal works on locked bitmap
 * memory, crops off the strip it used and passes the result through an Offset filter.
 */
using System.Drawing;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
	public class SeamlessTile : Filter
	{
		Offset offset = new Offset();
		
		public SeamlessTile()
		{
			Init();
		}
		
		public override void Init()
		{
			effectType = EffectType.SeamlessTile;
			info.Initialize(effectType, false, false, true,
				new IntParameter(LanguageItem.Slice, 20, 0, 50, LanguageItem.Pcs, "%"),
				new IntParameter(LanguageItem.DrawAngle, 20, 0, 50, LanguageItem.Degree, "%") 
			);
		}

		public override IFilter Clone()
		{
			SeamlessTile filter = new SeamlessTile();
			return base.Clone(filter);
		}

		public override int GetParamCount()
		{
			return 20;
		}

		public override void SetParam(int index)
		{
			// Twenty presets with equal horizontal and vertical slices from 10% to 48%, in steps
			// of 2.
			info.Int1 = info.Int2 = 10 + 2*index;
		}

		public override string GetParamName(int language, int index)
		{
			SetParam(index);
			return info.TextInt12(language);
		}

		public override Bitmap Apply(Bitmap srcImg)
		{
			Bitmap bm = ApplyHorizontal(srcImg, info.Int1);
			// A 270-degree clockwise turn makes columns into rows, so the same horizontal pass
			// blends the top and bottom edges; the 90-degree turn afterwards restores the
			// orientation.
			bm.RotateFlip(RotateFlipType.Rotate270FlipNone);
			Bitmap bm2 = ApplyHorizontal(bm, info.Int2);			
			bm2.RotateFlip(RotateFlipType.Rotate90FlipNone);
			Utility.DisposeImage(ref bm);
			
			return ApplyBrush(srcImg, bm2);
		
		}
		
		// Avoiding GetPixel and SetPixel's terrible performance in C#
		public unsafe Bitmap ApplyHorizontal(Bitmap srcImg, int slice)
		{
			// A zero slice returns a copy, so callers can dispose the result in either case.
			if (0 == slice) {
				return (Bitmap)srcImg.Clone();
			}
			
			int width = srcImg.Width;
			int height = srcImg.Height; 
			int sliceW = width * slice / 100;
			int partW = width - sliceW;
			
			Bitmap bmPart1 = MyImage.Clone(srcImg, new Rectangle(0, 0, partW, height));
			Bitmap bmPart2 = MyImage.Clone(srcImg, new Rectangle(partW, 0, sliceW, height));
			
			BitmapData bmData1 = bmPart1.LockBits(new Rectangle(0, 0, partW, height),
				   								  ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData bmData2 = bmPart2.LockBits(new Rectangle(0, 0, sliceW, height),
			                                      ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			
			byte* scan0s = (byte*)bmData2.Scan0.ToPointer();
			byte* scan0 = (byte*)bmData1.Scan0.ToPointer();
			
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < sliceW; x++)
				{
					byte* sp = scan0s + y * bmData2.Stride + x * 4;
					byte* p = scan0 + y * bmData1.Stride + x * 4;
					
					// This is a linear fade: at x = 0 the pixel comes wholly from the slice, the
					// column that sat just right of the part, so the left edge continues from the
					// right edge. With width 400 and slice 20, sliceW is 80, and at x = 20 the
					// weights are 20/80 own and 60/80 slice.
					p[3] = (byte)((x * p[3] + (sliceW - x) * sp[3]) / sliceW);
					p[2] = (byte)((x * p[2] + (sliceW - x) * sp[2]) / sliceW);
					p[1] = (byte)((x * p[1] + (sliceW - x) * sp[1]) / sliceW);
					p[0] = (byte)((x * p[0] + (sliceW - x) * sp[0]) / sliceW);
				}
			}
			Utility.UnlockBits(bmPart1, bmData1);
			bmPart2.UnlockBits(bmData2);
			
			Utility.DisposeImage(ref bmPart2);
			
			// Offset gets 100 minus half the slice, so slice 20 gives 90.
			offset.info.Int1 = (100 - (slice / 2));
			offset.Apply(ref bmPart1);
			
			return bmPart1;
		}
	}
}
