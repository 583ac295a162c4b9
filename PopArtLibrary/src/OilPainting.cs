using RenleZa;
using System.Drawing;
using System.Drawing.Imaging;
namespace PopArtLibrary
{
	/// <summary>
	/// A classic oil filter: each output pixel takes the average colour of the most frequent
	/// luminance bucket in a (2r+1)² window.
	/// </summary>
	public class OilPainting : Filter
	{
		public override void Init()
		{
			this.effectType = EffectType.OilPainting;
			this.info.Initialize(this.effectType, false, false, true, new IntParameter(LanguageItem.BrushSize,2,1,8,LanguageItem.Pixels,""), new IntParameter(LanguageItem.Coarseness,50,3,255,LanguageItem.Units,""));
		}
		public override IFilter Clone()
		{
			return base.Clone(new OilPainting());
		}
		public override int GetParamCount()
		{
			return 8;
		}
		public override void SetParam(int index)
		{
			this.info.Int1 = 1 + index;
		}
		public override string GetParamName(int language, int index)
		{
			this.SetParam(index);
			return this.info.TextInt1(language, 1);
		}
		public OilPainting()
		{
			this.Init();
		}
		public OilPainting(int brushSize, int coarseness)
		{
			this.Init();
			this.info.Int1 = brushSize;
			this.info.Int2 = coarseness;
		}
		public unsafe override Bitmap Apply(Bitmap srcImg)
		{
			int width = srcImg.Width;
			int height = srcImg.Height;
			Bitmap bitmap = (Bitmap)srcImg.Clone();
			BitmapData bitmapData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
			BitmapData bitmapData2 = Utility.LockBits(bitmap, width, height);
			// There are Int2+1 buckets, because luminance is scaled into 0..Int2 inclusive.
			int num = 1 + this.info.Int2;
			int[] array = new int[num];
			uint[] array2 = new uint[num];
			uint[] array3 = new uint[num];
			uint[] array4 = new uint[num];
			int stride = bitmapData.Stride;
			// num2 is the row padding skipped after each row. The same stride is used for both
			// bitmaps, which assumes both are locked in the same 32bpp format.
			int num2 = stride - width * 4;
			int num3 = this.info.Int1;
			int num4 = this.info.Int1 * 2 + 1;
			byte* scan = (byte*)(void*)bitmapData.Scan0;
			byte* scan2 = (byte*)(void*)bitmapData2.Scan0;
			for (int i = 0; i < height; i++)
			{
			    for (int j = 0; j < width; j++)
			    {
			        int k = 0;
			        while (k < num)
			        {
			            array[k] = 0;
			            array2[k] = 0u;
			            array3[k] = 0u;
			            array4[k] = 0u;
			            k++;
			        }
			        int l = 0;
			        while (l < num4)
			        {
			            // Neighbour rows above the image are skipped, and the scan stops at the
			            // first row below it. The same applies to columns.
			            int num5 = l - num3;
			            int num6 = i + num5;
			            if (num6 < 0)
			            {
			                l++;
			                continue;
			            }
			            if (num6 > height - 1)
			            {
			                break;
			            }
			            for (int m = 0; m < num4; m++)
			            {
			                int num7 = m - num3;
			                int num8 = j + num7;
			                if (num8 < 0)
			                {
			                    continue;
			                }
			                if (num8 > width - 1)
			                {
			                    break;
			                }
			                // The pointer is taken relative to the current centre pixel, which is
			                // already advanced through scan.
			                byte* ptr = scan + num5 * stride + num7 * 4;
			                // Luminance uses weights 0.299, 0.587 and 0.114 scaled by 1000, then
			                // mapped to 0..Int2. For example, white gives 255000*Int2/255000 =
			                // Int2.
			                byte b = (byte)((ptr[2] * 299 + ptr[1] * 587 + *ptr * 114) * this.info.Int2 / 255000);
			                array[(int)b]++;
			                array2[(int)b] += (uint)ptr[2];
			                array3[(int)b] += (uint)ptr[1];
			                array4[(int)b] += (uint)(*ptr);
			            }
			            l++;
			        }
			        // On ties the lowest bucket wins. num9 is always at least 1, because the
			        // centre pixel is always counted, so the division is safe.
			        byte b2 = 0;
			        int num9 = 0;
			        int num10 = 0;
			        while (num10 <= this.info.Int2)
			        {
			            if (array[num10] > num9)
			            {
			                b2 = (byte)num10;
			                num9 = array[num10];
			            }
			            num10++;
			        }
			        scan2[2] = (byte)(array2[(int)b2] / (uint)num9);
			        scan2[1] = (byte)(array3[(int)b2] / (uint)num9);
			        scan2[0] = (byte)(array4[(int)b2] / (uint)num9);
			        scan += 4;
			        scan2 += 4;
			    }
			    scan += (long)num2;
			    scan2 += (long)num2;
			}
			Utility.UnlockBits(bitmap, bitmapData2);
			Utility.UnlockBits(srcImg, bitmapData);
			return base.ApplyBrush(srcImg, bitmap);
		}
	}
}
