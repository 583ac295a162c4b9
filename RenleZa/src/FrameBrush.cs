/*
 * Blends one of 37 mask bitmaps over an image to draw a frame. Apply first loads and caches the
 * selected mask, then builds a fill layer from a solid colour, a tiled texture or another filter's
 * output. It then mixes that layer with the source pixel by pixel, using the mask as weights. It
 * can pad the result with a coloured border before handing it to ApplyBrush. Open and Save
 * serialize only the index and Color1, and Clone copies by passing through them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RenleZa
{
	/// <summary>
	/// Ram in Bitmap lai ke trong giong nhu 1 frame ghep tren anh
	/// </summary>
	public class FrameBrush : Filter
	{
		#region Variables
		private int index;
		private Bitmap image;
		private IFilter filter = null;
		/// <summary>
		/// This is a per-index mask cache. Apply fills each slot the first time it is needed, and
		/// Dispose frees every slot.
		/// </summary>
		private Bitmap[] mask = new Bitmap[37];
		#endregion

		#region Constructors, Destructors, etc.
		public override void Init()
		{
			effectType = EffectType.FrameBrush;
			// The integer parameter (0 to 2) becomes info.Int1, which Apply reads to pick the
			// fill. A value of 2 uses the Filter output, 1 tiles Image, and anything else clears
			// to Color1.
			info = new FilterInfo(effectType, false, true, true,
				new IntParameter(LanguageItem.Null, 0, 0, 2, LanguageItem.Method, "", true), null,
				new ColorParameter(Color.White, LanguageItem.Color1));
			frameWidth = 0;
			frameHeight = 0;
		}
		public override IFilter Clone()
		{
			FrameBrush fb = new FrameBrush();
			string s = Save();
			fb.Open(s);
			return fb;
		}

		public override int Open(string file)
		{
			// The text holds the index on the first line and the colour on the next. If the index
			// is out of range, the Index setter ignores it.
			string[] line = filterIO.Split(file);
			int lineNumber = 0;
			Index = int.Parse(line[lineNumber++]);
			info.Color1 = FilterIO.StringToColor(line[lineNumber++]);
			return 1;
		}

		public override string Save()
		{
			return filterIO.SaveInt1Color1(Index, info.Color1);
		}

		public override int GetParamCount()
		{
			return 37;
		}

		public override void SetParam(int index)
		{
			this.index = index;
		}

		public override void Dispose()
		{
			// Dispose cac mask
			if (mask != null)
			{
				for (int i = 0; i < mask.Length; i++)
					Utility.DisposeImage(ref mask[i]);
			}
		}
		#endregion

		#region Accessors
		public FrameBrush()
		{
			Init();
		}
		public FrameBrush(int ix)
		{
			Init();
			Index = ix;
		}
		public int Index
		{
			get { return index; }
			set
			{
				// An out-of-range value is dropped and the previous index stays. For example,
				// setting Index = 40 changes nothing.
				if (value >= 0 && value < 37)
					index = value;
			}
		}
		public IFilter Filter
		{
			get { return filter; }
			set { filter = value; }
		}
		public Bitmap Image
		{
			get { return image; }
			set
			{
				try
				{
					// The bitmap held before is disposed whenever a new one is assigned.
					Utility.DisposeImage(ref image);
					image = value;
				}
				catch (System.Exception e)
				{
					MyMsgBox.ErrorBoxDev(e);
				}
			}
		}
		#endregion

		#region Methods
		public override Bitmap Apply(Bitmap srcImg)
		{
			if (mask[index] == null)
				mask[index] = Settings.GetMaskFile(index);
			// If no mask can be loaded for this index, the result is an unchanged copy of the
			// source.
			if (mask[index] == null)
				return MyImage.Clone(srcImg);
			int width = srcImg.Width, height = srcImg.Height;
			Bitmap dstImg = null;
			// When the mode is 2 but no filter is set, control falls through to the else branch,
			// which clears to Color1.
			if (info.Int1 == 2 && filter != null)
			{
				dstImg = filter.Apply(srcImg);
				// Neu anh dau ra co kich thuoc khac voi anh dau vao thi phai resize anh dau ra thanh anh dau vao
				if (dstImg != null && (dstImg.Width != width || dstImg.Height != height))
				{
					Bitmap img = new Resize(width, height).Apply(dstImg);
					Utility.DisposeImage(ref dstImg);
					dstImg = img;
				}
			}
			else // Normal, Texture
			{
				dstImg = (Bitmap)srcImg.Clone();
				Graphics g = Graphics.FromImage(dstImg);
				if (info.Int1 == 1 && image != null)
				{
					TextureBrush b = new TextureBrush(this.image);
					g.FillRectangle(b, 0, 0, width, height);
					b.Dispose();
				}
				else
				{
					g.Clear(info.Color1);
				}
				g.Dispose();
				g = null;
			}
			// The mask is scaled to the source size so that its pixels line up one-to-one with the
			// source and fill pixels.
			Bitmap maskImg = new Resize(width, height).Apply(mask[index]);
			BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData maskData = maskImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			// This is the padding at the end of each row. It is reused for all three buffers,
			// which are all locked as 32bpp at the same width.
			int stride = srcData.Stride - width * 4;
			unsafe
			{
				byte* pSrc = (byte*)(void*)srcData.Scan0;
				byte* pDst = (byte*)(void*)dstData.Scan0;
				byte* pMask = (byte*)maskData.Scan0.ToPointer();
				for (int j = 0; j < height; ++j)
				{
					for (int i = 0; i < width; i++)
					{
						// A mask value of 0 keeps the source and 255 keeps the fill. For example,
						// with a mask of 128, a source of 200 and a fill of 0: (127·200 + 128·0) /
						// 255 = 99.
						pDst[2] = (byte)(((255 - pMask[2]) * pSrc[2] + pMask[2] * pDst[2]) / 255);
						pDst[1] = (byte)(((255 - pMask[1]) * pSrc[1] + pMask[1] * pDst[1]) / 255);
						pDst[0] = (byte)(((255 - pMask[0]) * pSrc[0] + pMask[0] * pDst[0]) / 255);
						// The output alpha is the largest of the source alpha and the three mask
						// channels, so any pixel the mask touches becomes at least as opaque as
						// the mask.
						pDst[3] = Math.Max(pSrc[3], Math.Max(pMask[2], Math.Max(pMask[1], pMask[0])));
						pSrc += 4; pDst += 4; pMask += 4;
					}
					pSrc += stride;
					pDst += stride;
					pMask += stride;
				}
			}
			dstImg.UnlockBits(dstData);
			srcImg.UnlockBits(srcData);
			maskImg.UnlockBits(maskData);
			Utility.DisposeImage(ref maskImg);
			// Neu frameWidth hoac frameHeight khac 0 thuc hien ham nay
			if (frameWidth != 0 || frameHeight != 0)
			{
				// When either frame size is nonzero, the result is drawn centred on a canvas that
				// is larger by 2·frameWidth by 2·frameHeight and filled with Color1.
				Bitmap im = MyImage.NewImage(srcImg, srcImg.Width + 2 * frameWidth, srcImg.Height + 2 * frameHeight, info.Color1);
				Graphics gg = Graphics.FromImage(im);
				gg.DrawImage(dstImg, frameWidth, frameHeight, dstImg.Width, dstImg.Height);
				gg.Dispose();
				gg = null;
				Utility.DisposeImage(ref dstImg);
				dstImg = im;
			}
			return ApplyBrush(srcImg, dstImg);
		}
		#endregion
	}
}
