/*
 * Oil-paint effect: for each pixel, the neighbours within Int1 pixels are sorted into Int2 + 1
 * brightness buckets, and the pixel takes the average colour of the fullest bucket. It works on
 * locked pixel data of the source and a clone, writing only the blue, green and red bytes, so the
 * clone keeps its copied alpha. The result is blended with the source through ApplyBrush.
 */
using RenleZa;
using System.Drawing;
using System.Drawing.Imaging;
namespace PopArtLibrary
{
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
		/// <summary>
		/// Eight presets set the brush radius from 1 to 8 and leave coarseness unchanged.
		/// </summary>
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
		/// <summary>
		/// Sets the radius and bucket-count parameters directly, as Impressionism does with (2,
		/// 50).
		/// </summary>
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
			BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
			BitmapData dstData = Utility.LockBits(bitmap, width, height);
			// One slot per brightness level from 0 to Int2. The arrays are reused for every pixel
			// and cleared at the start of each.
			int bucketCount = 1 + this.info.Int2;
			int[] counts = new int[bucketCount];
			uint[] redSums = new uint[bucketCount];
			uint[] greenSums = new uint[bucketCount];
			uint[] blueSums = new uint[bucketCount];
			int stride = srcData.Stride;
			// rowPadding is the padding skipped after each row. The same stride is used for both
			// bitmaps, which assumes both are locked in the same 32bpp format.
			int rowPadding = stride - width * 4;
			int radius = this.info.Int1;
			// A radius of 2 gives a 5×5 window. Near the edges the window is clipped, so a corner
			// pixel sees only 3×3 = 9 pixels.
			int windowSize = this.info.Int1 * 2 + 1;
			byte* srcScan = (byte*)(void*)srcData.Scan0;
			byte* dstScan = (byte*)(void*)dstData.Scan0;
			for (int i = 0; i < height; i++)
			{
			    for (int j = 0; j < width; j++)
			    {
			        int k = 0;
			        while (k < bucketCount)
			        {
			            counts[k] = 0;
			            redSums[k] = 0u;
			            greenSums[k] = 0u;
			            blueSums[k] = 0u;
			            k++;
			        }
			        int l = 0;
			        while (l < windowSize)
			        {
			            int dy = l - radius;
			            int y = i + dy;
			            // Rows above the image are skipped, and the first row below it ends the
			            // window because every later row is further out. Columns are clipped the
			            // same way.
			            if (y < 0)
			            {
			                l++;
			                continue;
			            }
			            if (y > height - 1)
			            {
			                break;
			            }
			            for (int m = 0; m < windowSize; m++)
			            {
			                int dx = m - radius;
			                int x = j + dx;
			                if (x < 0)
			                {
			                    continue;
			                }
			                if (x > width - 1)
			                {
			                    break;
			                }
			                // The pointer is taken relative to the current centre pixel, which is
			                // already advanced through srcScan.
			                byte* ptr = srcScan + dy * stride + dx * 4;
			                // Integer luma weights summing to 1000 give 0..255000, which is scaled
			                // to 0..Int2. White with Int2 = 50 gives 255000·50/255000 = 50, the
			                // top bucket. The Int2 maximum of 255 keeps the level within a byte,
			                // and the sums stay within uint for a 17×17 window.
			                byte level = (byte)((ptr[2] * 299 + ptr[1] * 587 + *ptr * 114) * this.info.Int2 / 255000);
			                counts[(int)level]++;
			                redSums[(int)level] += (uint)ptr[2];
			                greenSums[(int)level] += (uint)ptr[1];
			                blueSums[(int)level] += (uint)(*ptr);
			            }
			            l++;
			        }
			        // On ties the lowest bucket wins. topCount is always at least 1, because the
			        // centre pixel is always counted, so the division is safe.
			        byte topBucket = 0;
			        int topCount = 0;
			        int bucket = 0;
			        while (bucket <= this.info.Int2)
			        {
			            if (counts[bucket] > topCount)
			            {
			                topBucket = (byte)bucket;
			                topCount = counts[bucket];
			            }
			            bucket++;
			        }
			        // Integer division truncates the mean of the winning bucket.
			        dstScan[2] = (byte)(redSums[(int)topBucket] / (uint)topCount);
			        dstScan[1] = (byte)(greenSums[(int)topBucket] / (uint)topCount);
			        dstScan[0] = (byte)(blueSums[(int)topBucket] / (uint)topCount);
			        srcScan += 4;
			        dstScan += 4;
			    }
			    srcScan += (long)rowPadding;
			    dstScan += (long)rowPadding;
			}
			// Both bitmaps are unlocked before ApplyBrush reads them.
			Utility.UnlockBits(bitmap, dstData);
			Utility.UnlockBits(srcImg, srcData);
			return base.ApplyBrush(srcImg, bitmap);
		}
	}
}
