/*
 * Gives a tilt-shift look: a horizontal band stays sharp and rows above and below it are blurred
 * more strongly the farther they lie from it. Init precomputes a weight table per blur radius and
 * an S-shaped tone curve; Apply optionally passes the image through the curve, then runs a
 * separable blur, horizontally from the source into a scratch copy and vertically from that copy
 * into the result. Each blurred row's radius is computed once in the first pass and stored for the
 * second.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using RenleZa;

namespace PopArtLibrary
{
    // 536
    /// <summary>
    /// The TiltShift effect
    /// </summary>
    public class TiltShift : Filter
    {
        /// <summary>
        /// Tone curve applied before blurring when Bool1 is set; Init fills its control points.
        /// </summary>
        Curves curves = new Curves();
        /// <summary>
        /// Row b holds the weights for blur radius b, indexed by distance from the centre pixel;
        /// Apply uses radii 1 to 99.
        /// </summary>
        int[,] kernels = new int[100, 100];

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public TiltShift()
        {
            Init();
        }
        #endregion

        public override void Init()
        {
            effectType = EffectType.tiltShift;
            info.Initialize(effectType, false, false, true,
            new IntParameter(LanguageItem.position, 50, 1, 100, LanguageItem.position2, "%"),
            new IntParameter(LanguageItem.perspective, 10, 1, 100, LanguageItem.perspectiveDescrip, "%"),
            new IntParameter(LanguageItem.blurStrength, 40, 1, 100, LanguageItem.boldnessDescrip, ""),
            null,

            new BoolParameter(LanguageItem.highlights, true, LanguageItem.highlightsDescrip),
            null,
            null,
            null,

            null,
            null,
            null,
            null,
            null
            );
            // Row r gets 22.76*exp(-3.125*(x/r)^2) truncated, at least 1, because peak is
            // exp(3.125) and the exponent divides by spread = 32*r*r; row 4 gives 22, 18, 10, 3
            // for x = 0 to 3. Column r is never filled and stays 0, so the outermost taps of a
            // radius r pass carry no weight; row 0 fills nothing.
            for (int row = 0; row < kernels.GetLength(0); row++)
	        {
		        for (int i=0; i<kernels.GetLength(1); i++) {
                    kernels[row, i] = 0;
                }
		        //divide the distance by 2 to see the peak
		        double spread = 32 * row * row;
		        //*100 to make it near to 1
		        double peak = Math.Exp(100*((double)(row*row))/spread);
		        for (int x=0; x<row; x++) {
		            int kernelValue = Math.Max(1, (int)(peak*Math.Exp(-100 * x * x / spread)));
		            kernels[row, x] = kernelValue;
		        }
	        }

            try {
                int channels = 3;
                // All three channels get the same curve: 64 maps to 51 and 179 to 204, darkening
                // shadows and lifting highlights while black and white stay fixed.
                curves.controlPointsRgb = new SortedList<int, int>[channels];
                for (int i = 0; i < channels; i++)
                {
                    curves.controlPointsRgb[i] = new SortedList<int, int>();
                    curves.controlPointsRgb[i].Add(0, 0);
                    curves.controlPointsRgb[i].Add(64, 51);
                    curves.controlPointsRgb[i].Add(179, 204);
                    curves.controlPointsRgb[i].Add(255, 255);
                }
            }
            catch { }
        }

        /// <summary>
        /// Make a copy
        /// </summary>
        /// <returns>Returns the copied IFilter object</returns>
        public override IFilter Clone()
        {
            return base.Clone(new TiltShift());
        }

        /// <summary>
        /// Gets the number of parameter combinations that can be applied to the filter
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamCount()
        {
            return 12;
        }

        /// <summary>
        /// Gets the index of the main Parameter to be used for naming
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamMainIndex()
        {
            return 3;
        }

        /// <summary>
        /// Sets the parameters using values from the index
        /// </summary>
        /// <param name="index">Index to use</param>
        public override void SetParam(int index)
        {
            // Index 0 to 11 varies only blur strength, 10 to 65; position and band width keep
            // their current values.
            info.Int3 = 10 + 5 * index;
        }

        /// <summary>
        /// Helps generate the HTML content
        /// </summary>
        /// <param name="language">Language to use</param>
        /// <param name="index">Parameter combination index</param>
        /// <returns>Returns the string</returns>
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 3);
        }

        /// <summary>
        /// Applies the filter
        /// </summary>
        /// <param name="srcImg">The Bitmap object to apply the effect to</param>
        /// <returns>Returns the result Bitmap object</returns>
        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            // img becomes the curve-adjusted copy when Bool1 is set and is disposed at the end;
            // otherwise it is srcImg and left alone.
            Bitmap img = srcImg;
            bool releaseImg = false;
            if (info.Bool1) {
                img = curves.Apply(srcImg);
                releaseImg = true;
            }
            // Two copies: horizontalImg holds the horizontal pass, dstImg the vertical pass and the result;
            // rows inside the sharp band keep their cloned pixels.
            Bitmap dstImg = (Bitmap)img.Clone();
            
            Bitmap horizontalImg = (Bitmap)img.Clone();
            BitmapData horizontalData = Utility.LockBits(horizontalImg, width, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData dstData = Utility.LockBits(dstImg, width, height);
            // Pixels are read as 4 bytes in blue, green, red, alpha order.
            BitmapData srcData = Utility.LockBits(img, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                int stride = srcData.Stride;
                // The sharp band is centred at Int1 percent of the height and Int2 percent tall:
                // height 1000 with 50 and 10 gives mid 500, topBorder 450, bottomBorder 550,
                // clamped to the image.
                int mid = info.Int1 * height / 100;
                int topBorder = Math.Max(0, mid - info.Int2 * height / 200);
                int bottomBorder = Math.Min(height, mid + info.Int2 * height / 200);
                // Stores each blurred row's radius for the vertical pass; rows inside the band are
                // never read.
                int[] xs = new int[height];
                int b = 1, weight, sum, red, green, blue, alpha;
                byte* horizontalPtr = (byte*)horizontalData.Scan0.ToPointer();
                byte* srcPtr= (byte*)srcData.Scan0.ToPointer();
                byte* dstPtr = (byte*)dstData.Scan0.ToPointer();
                for (int y = 0; y < height; y++) {
                    if (y <= topBorder || y >= bottomBorder) {
                        double xValue = 1d;
                        if (y <= topBorder) {
                            if (topBorder > 0) {
                                // Radius grows with the square of the distance from the band, from
                                // 2 at the border to 2 + 0.97*Int3 at row 0: Int3 = 40 gives 40
                                // there and 11 halfway (2 + 38.8/4). A band touching row 0 leaves
                                // that row at radius 1.
                                xValue = 2d + 97d * info.Int3 * (topBorder - y) * (topBorder - y) / 100 / (topBorder * topBorder);
                            }
                        }
                        else {
                            if (bottomBorder < height) {
                                xValue = 2d + 97d * info.Int3 * (y - bottomBorder) * (y - bottomBorder) / 100 / ((height - bottomBorder) * (height - bottomBorder));
                            }
                        }
                        // Keeping the radius within 1 to 99 keeps every kernels index inside its
                        // 100 columns.
                        xValue = Utility.Clamp(xValue, 1d, 99d);

                        b = xs[y] = (int)xValue;

                        for (int x = 0; x < width; x++) {
                            red = green = blue = alpha = 0;
                            sum = 0;
                            // Taps outside the row are left out of sum, so edge pixels are
                            // averaged over fewer neighbours rather than darkened.
                            for (int i = -b; i <= b; i++) {
                                if (x + i >= 0 && x + i < width) {
                                    weight = kernels[b, i < 0 ? -i : i];
                                    sum += weight;
                                    byte* src = srcPtr + stride * y + (x + i) * 4;
                                    // A fully transparent neighbour adds its weight to sum but
                                    // nothing to the channels, pulling colour and alpha of the
                                    // average toward zero.
                                    if (src[3] > 0) {
                                        red += weight * src[2];
                                        green += weight * src[1];
                                        blue += weight * src[0];
                                        alpha += weight * src[3];
                                    }
                                }
                            }
                            // sum always includes the centre pixel's weight of at least 1, so it
                            // is positive here.
                            if (sum != 0) {
                                red /= sum;
                                green /= sum;
                                blue /= sum;
                                alpha /= sum;
                            }
                            byte* dst = horizontalPtr + y * horizontalData.Stride + 4 * x;
                            dst[2] = Utility.ClampToByte(red);
                            dst[1] = Utility.ClampToByte(green);
                            dst[0] = Utility.ClampToByte(blue);
                            dst[3] = Utility.ClampToByte(alpha);
                        }
                    }
                }

                // Reads the horizontally blurred scratch copy; neighbours inside the sharp band
                // still hold unblurred pixels, so blur next to the band mixes in sharp content.
                for (int y = 0; y < height; y++) {
                    if (y <= topBorder || y >= bottomBorder) {
                        b = xs[y];
                        for (int x = 0; x < width; x++) {
                            red = green = blue = alpha = 0;
                            sum = 0;
                            for (int i = -b; i <= b; i++) {
                                if (y + i >= 0 && y + i < height) {
                                    weight = kernels[b, i < 0 ? -i : i];
                                    sum += weight;
                                    byte* src = horizontalPtr + horizontalData.Stride * (y + i) + x * 4;
                                    if (src[3] > 0) {
                                        red += weight * src[2];
                                        green += weight * src[1];
                                        blue += weight * src[0];
                                        alpha += weight * src[3];
                                    }
                                }
                            }
                            if (sum != 0) {
                                red /= sum;
                                green /= sum;
                                blue /= sum;
                                alpha /= sum;
                            }
                            byte* dst = dstPtr + y * dstData.Stride + 4 * x;
                            dst[2] = Utility.ClampToByte(red);
                            dst[1] = Utility.ClampToByte(green);
                            dst[0] = Utility.ClampToByte(blue);
                            dst[3] = Utility.ClampToByte(alpha);
                        }
                    }
                }

            // Locks are released before disposal or return; horizontalImg and a curve-adjusted img
            // are freed, and dstImg goes to the caller.
            Utility.UnlockBits(horizontalImg, horizontalData);
            Utility.UnlockBits(dstImg, dstData);
            img.UnlockBits(srcData);
            Utility.DisposeImage(ref horizontalImg);
            if (releaseImg) {
                Utility.DisposeImage(ref img);
            }
            return dstImg;
        }
    }
}
