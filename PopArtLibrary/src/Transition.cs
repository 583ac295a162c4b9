/*
 * Combines two images into one frame of a transition from the first to the second, with par1/par2
 * as the progress fraction. Stretch effects draw the second image scaled over a copy of the first
 * through GDI+. The other effects walk both images in locked 32-bit buffers and take each pixel
 * from the first image, the second, or a shifted position in either. Any effect without its own
 * case cross-fades the two images. A null input returns a copy of the other image.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PopArtLibrary
{
	public class Transition : Filter
	{
		/// <summary>
		/// Selects which branch Apply and Stretch take; it is the only state a clone carries over.
		/// </summary>
		TransitionEffect effect; public TransitionEffect TransitionEffect { get { return effect; } set { effect = value; } }

		public override void Init()
		{
			// Only the effect type is set; no parameters are registered, since progress arrives as
			// Apply's par1 and par2.
			effectType = EffectType.PA_Transition;
        }

		public override IFilter Clone()
		{
			// Builds a fresh instance from the effect alone instead of going through base.Clone.
			return new Transition(effect);
		}

		/// <summary>
		/// Leaves effect at its enum default until the property is set.
		/// </summary>
		protected Transition()
		{
			Init();
		}

		public Transition(TransitionEffect transitionEffect)
		{
			Init();
			TransitionEffect = transitionEffect;
		}

		/// <summary>
		/// Draws srcImg2 scaled into a centered band over a copy of srcImg1, so the band grows with
		/// par1/par2. HStretch example: height 400, par1 1 and par2 4 give h 100, drawn full width
		/// from y 150; VStretch does the same across the width.
		/// </summary>
		private Bitmap Stretch(Bitmap srcImg1, Bitmap srcImg2, int par1, int par2)
		{
			Bitmap bmpTmp = MyImage.Clone(srcImg1);
			try
			{
				Graphics g = Graphics.FromImage(bmpTmp);
				
				g.InterpolationMode = InterpolationMode.HighQualityBilinear;
				g.PixelOffsetMode = PixelOffsetMode.Half;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				
				if (effect == TransitionEffect.HStretch)
				{
					int h = (par1 * bmpTmp.Height) / par2;
					g.DrawImage(srcImg2, new Rectangle(0, (bmpTmp.Height - h) / 2, bmpTmp.Width, h), new Rectangle(0, 0, srcImg2.Width, srcImg2.Height), GraphicsUnit.Pixel);
				}
				else if (effect == TransitionEffect.VStretch)
				{
					int w = (par1 * bmpTmp.Width) / par2;
					g.DrawImage(srcImg2, new Rectangle((bmpTmp.Width - w) / 2, 0, w, bmpTmp.Height), new Rectangle(0, 0, srcImg2.Width, srcImg2.Height), GraphicsUnit.Pixel);
				}

				g.Dispose();
				g = null;
			}
			catch (Exception ex)
			{
				// On a drawing failure the error is reported, and the copy of the first image,
				// possibly partly drawn, is still returned.
				MyMsgBox.ErrorBoxDev(ex);
			}
			return bmpTmp;
		}

		public override Bitmap Apply(Bitmap srcImg1, Bitmap srcImg2, int par1, int par2)
		{
            // A missing image yields a copy of the other, and null is returned only when both are
            // missing.
            if (srcImg1 == null && srcImg2 == null)
            {
                return null;
            }
			else if (srcImg1 == null)
			{
                return MyImage.Clone(srcImg2);
            }
			else if (srcImg2 == null)
			{
                return MyImage.Clone(srcImg1);
            }
			else if (effect == TransitionEffect.HStretch || effect == TransitionEffect.VStretch)
			{
				return Stretch(srcImg1, srcImg2, par1, par2);
			}

			// Works on the overlap only: a larger image is cut to the top-left region it shares
			// with the other.
			int width = Math.Min(srcImg1.Width, srcImg2.Width);
			int height = Math.Min(srcImg1.Height, srcImg2.Height);

			// Progress in pixels: width 200 with par1 3 and par2 10 gives w 60. par2 must not be
			// zero. hw sets the diagonal boundary for DStripes.
			int w = (par1 * width) / par2;
			int h = (par1 * height) / par2;
			int hw = w + h;

			Bitmap dstImg = MyImage.NewImage(srcImg1, width, height);

			// All three buffers are locked as 32-bit ARGB, so each pixel is 4 bytes in blue,
			// green, red, alpha order; the sources are locked read-only.
			BitmapData destData = Utility.LockBits(dstImg, width, height, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			BitmapData srcData1 = Utility.LockBits(srcImg1, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData srcData2 = Utility.LockBits(srcImg2, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

			// Only dst walks sequentially and needs this padding skip; source pixels are addressed
			// through their own strides.
			int offset = destData.Stride - width * 4;

			unsafe
			{
				byte* src1 = (byte*)srcData1.Scan0.ToPointer();
				byte* src2 = (byte*)srcData2.Scan0.ToPointer();
				byte* dst = (byte*)destData.Scan0.ToPointer();

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++, dst += 4)
					{
						// r is the first image's pixel and s the second image's pixel at the same
						// position; the cases below choose between them.
						byte* r = src1 + y * srcData1.Stride + 4 * x;
						byte* s = src2 + y * srcData2.Stride + 4 * x;
						byte* t;
						switch (effect)
						{
							// Columns 0 through w come from the second image: with w 60, column 60
							// is from the second and 61 from the first. At par1 0, column 0 still
							// shows the second image.
							case TransitionEffect.LStripes:
								if (x > w)
								{
									dst[3] = r[3];
									dst[2] = r[2];
									dst[1] = r[1];
									dst[0] = r[0];
								}
								else
								{
									dst[3] = s[3];
									dst[2] = s[2];
									dst[1] = s[1];
									dst[0] = s[0];
								}
								break;
							// The rightmost w columns come from the second image.
							case TransitionEffect.RStripes:
								if (x < width - w)
								{
									dst[3] = r[3];
									dst[2] = r[2];
									dst[1] = r[1];
									dst[0] = r[0];
								}
								else
								{
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
								break;
							// Rows 0 through h come from the second image, growing from the top.
							case TransitionEffect.TStripes:
								if (y > h)
								{
									dst[3] = r[3];
									dst[2] = r[2];
									dst[1] = r[1];
									dst[0] = r[0];
								}
								else
								{
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
								break;
							// The bottom h rows come from the second image.
							case TransitionEffect.BStripes:
								if (y < height - h)
								{
									dst[3] = r[3];
									dst[2] = r[2];
									dst[1] = r[1];
									dst[0] = r[0];
								}
								else
								{
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
								break;
							// The second image fills pixels where x + y is at most w + h, a
							// diagonal edge moving away from the top-left corner. Width 200,
							// height 100 and progress 1/2 give hw 150, so (100,50) is from the
							// second image and (100,51) from the first.
							case TransitionEffect.DStripes:
								if (y > hw - x)
								{
									dst[3] = r[3];
									dst[2] = r[2];
									dst[1] = r[1];
									dst[0] = r[0];
								}
								else
								{
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
								break;


                            // A centered vertical band about w wide shows the second image: width
                            // 200 and w 60 give columns 70 to 130.
                            case TransitionEffect.VLine:
                                if (2 * x < width - w || 2 * x > width + w)
                                {
                                    dst[3] = r[3];
                                    dst[2] = r[2];
                                    dst[1] = r[1];
                                    dst[0] = r[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // Like VLine, but with rows: a centered horizontal band about h tall
                            // shows the second image.
                            case TransitionEffect.HLine:
                                if (2 * y < height - h || 2 * y > height + h)
                                {
                                    dst[3] = r[3];
                                    dst[2] = r[2];
                                    dst[1] = r[1];
                                    dst[0] = r[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // The second image fills a centered rectangle about w by h that grows
                            // from the middle.
                            case TransitionEffect.Box:
                                if (2 * x < width - w || 2 * x > width + w || 2 * y < height - h || 2 * y > height + h)
                                {
                                    dst[3] = r[3];
                                    dst[2] = r[2];
                                    dst[1] = r[1];
                                    dst[0] = r[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // The first image stays only where a pixel lies outside both bands, so
                            // the second fills the union of the VLine and HLine bands, a plus
                            // shape.
                            case TransitionEffect.Cross:
                                if ((2 * x < width - w || 2 * x > width + w) && (2 * y < height - h || 2 * y > height + h))
                                {
                                    dst[3] = r[3];
                                    dst[2] = r[2];
                                    dst[1] = r[1];
                                    dst[0] = r[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // The first image stays only where x > w and y > h, so the second
                            // covers an L along the left and top edges.
                            case TransitionEffect.Corner:
                                if (x > w && y > h)
                                {
                                    dst[3] = r[3];
                                    dst[2] = r[2];
                                    dst[1] = r[1];
                                    dst[0] = r[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;


                            // The first image is drawn shifted w pixels right, and the uncovered
                            // left w columns show the second unshifted; the first image's
                            // rightmost w columns fall off.
                            case TransitionEffect.SlideLeft:
                                if (x >= w)
                                {
                                    t = src1 + y * srcData1.Stride + 4 * (x - w);
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // The first image moves w pixels left, and the freed right strip shows
                            // the second unshifted.
                            case TransitionEffect.SlideRight:
                                if (x < width - w)
                                {
                                    t = src1 + y * srcData1.Stride + 4 * (x + w);
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // The first image moves h rows down, and the top h rows show the
                            // second.
                            case TransitionEffect.SlideTop:
                                if (y >= h)
                                {
                                    t = src1 + (y - h) * srcData1.Stride + 4 * x;
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // The first image moves h rows up, and the bottom h rows show the
                            // second.
                            case TransitionEffect.SlideBottom:
                                if (y < height - h)
                                {
                                    t = src1 + (y + h) * srcData1.Stride + 4 * x;
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    dst[3] = s[3];
                                    dst[2] = s[2];
                                    dst[1] = s[1];
                                    dst[0] = s[0];
                                }
                                break;
                            // Both images move right together: the left w columns show the second
                            // image's rightmost w columns. Width 200, w 60: x 0 reads second
                            // column 140, x 59 reads column 199, and x 60 reads first column 0.
                            case TransitionEffect.PushLeft:
                                if (x < w)
                                {
                                    t = src2 + y * srcData2.Stride + 4 * (width - (w - x));
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    t = src1 + y * srcData1.Stride + 4 * (x - w);
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                break;
                            // Both images move left: the first shifts w left, and the right strip
                            // shows the second image's leftmost columns, at x minus (width - w).
                            case TransitionEffect.PushRight:
                                if (x < width - w)
                                {
                                    t = src1 + y * srcData1.Stride + 4 * (x + w);
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    t = src2 + y * srcData2.Stride + 4 * (x - (width - w));
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                break;
                            // Both images move down: the top h rows show the second image's bottom
                            // h rows, and the first shifts h down.
                            case TransitionEffect.PushTop:
                                if (y < h)
                                {
                                    t = src2 + (height - (h - y)) * srcData2.Stride + 4 * x;
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    t = src1 + (y - h) * srcData1.Stride + 4 * x;
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                break;
                            // Both images move up: the first shifts h up, and the bottom h rows
                            // show the second image's top rows.
                            case TransitionEffect.PushBottom:
                                if (y < height - h)
                                {
                                    t = src1 + (y + h) * srcData1.Stride + 4 * x;
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                else
                                {
                                    t = src2 + (y - (height - h)) * srcData2.Stride + 4 * x;
                                    dst[3] = t[3];
                                    dst[2] = t[2];
                                    dst[1] = t[1];
                                    dst[0] = t[0];
                                }
                                break;

                            default:
                                // Cross-fades all four channels, weighting the second image by
                                // par1/par2; par1 between 0 and par2 keeps results within 0..255.
                                // Example: par1 1, par2 4, s 200 and r 100 give (200 + 300) / 4 =
                                // 125.
                                dst[3] = (byte)((par1 * s[3] + (par2 - par1) * r[3]) / par2);
                                dst[2] = (byte)((par1 * s[2] + (par2 - par1) * r[2]) / par2);
                                dst[1] = (byte)((par1 * s[1] + (par2 - par1) * r[1]) / par2);
                                dst[0] = (byte)((par1 * s[0] + (par2 - par1) * r[0]) / par2);
                                break;
                        }
                    }
                    dst += offset;
                }
            }

			// All three buffers are released before the new frame is returned.
			Utility.UnlockBits(dstImg, destData);
			Utility.UnlockBits(srcImg1, srcData1);
			srcImg2.UnlockBits(srcData2);

			return dstImg;
		}
	}
}
