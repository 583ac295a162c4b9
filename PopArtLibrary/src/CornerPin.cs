using System.Drawing;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
    public class CornerPin : BasicDistort
    {
        /// <summary>
        /// Initialize the parameters to default value
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.CornerPin;
            // initialize four points
            PointF[,] points = new PointF[4, 1];
            // Corner order is top-left, top-right, bottom-left, bottom-right, and the filterPar
            // slots 0..3 follow the same order.
            InitPoints(points);
            info.Initialize(effectType, false, false, true, null, null,
                new BoolParameter(LanguageItem.Filter_Transparency, true, LanguageItem.Filter_TransparencyMsg),
                new BoolParameter(LanguageItem.Filter_UseBackgroundColor, false, LanguageItem.Filter_UseBackgroundColorMsg),
                null, null, null, null,
                new ColorParameter(LanguageItem.Filter_BackColor, Color.White, LanguageItem.Filter_BackColorMsg), null, points);
            info.filterPar[0] = new FilterParameter(LanguageItem.CornerPin_TopLeft, LanguageItem.CornerPin_TopLeftMsg);
            info.filterPar[1] = new FilterParameter(LanguageItem.CornerPin_TopRight, LanguageItem.CornerPin_TopRightMsg);
            info.filterPar[2] = new FilterParameter(LanguageItem.CornerPin_BottomLeft, LanguageItem.CornerPin_BottomLeftMsg);
            info.filterPar[3] = new FilterParameter(LanguageItem.CornerPin_BottomRight, LanguageItem.CornerPin_BottomRightMsg);
        }
        /// <summary>
		/// Initialize the points based on the default values
        /// The point array should have been initialized
        /// </summary>
        public override void InitPoints()
        {
            InitPoints(info.points);
        }
		/// <summary>
		/// Initialize the points based on the default values
		/// </summary>
		/// <param name="points">initial points</param>
        private void InitPoints(PointF[,] points)
        {
            // Defaults span 0..Max on each axis, which gives an unwarped image.
            points[0, 0] = new PointF(0F, 0F);
            points[1, 0] = new PointF(Max, 0F);
            points[2, 0] = new PointF(0F, Max);
            points[3, 0] = new PointF(Max, Max);
        }
        /// <summary>
        /// Clone this filter
        /// </summary>
        /// <returns>a clone of this filter</returns>
        public override IFilter Clone()
        {
            CornerPin f = new CornerPin();
            return base.Clone(f); // need the clone from the base class to avoid error for deep copy~!
        }
        /// <summary>
        /// constructor to initialize the data members
        /// </summary>
        public CornerPin()
        {
            Init();
        }
        /// <summary>
        /// Apply this filter to the image source image
        /// </summary>
        /// <param name="srcImg">source image</param>
        /// <returns>the filtered image</returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            return Apply(srcImg, info.points);
        }
        /// <summary>
        /// Apply this filter to the image with the specified frame count and index
        /// </summary>
        /// <param name="srcImg">source image</param>
        /// <param name="frameCount">frame count</param>
        /// <param name="index">the frame index</param>
        /// <returns>the filtered image</returns>
        public Bitmap Apply(Bitmap srcImg, int frameCount, int index)
        {
            // Frame index 0 gives the default corners and index frameCount - 1 gives the set
            // corners.
            if (frameCount == 1)
            {
                return Apply(srcImg, info.points);
            }
            PointF[,] initPoints = new PointF[4, 1]; // the default points
            PointF[,] points = new PointF[4, 1]; // the points for the current frame
            InitPoints(initPoints);

            // get the points for the current frame
            for (int i = 0; i < 4; i++)
            {
                // Corners move linearly from the defaults towards the set points: with frameCount
                // 5 and index 2, a corner set 100 px right of its default sits 50 px right. A
                // frameCount of 1 uses the set corners directly.
                float x = initPoints[i, 0].X + ((info.points[i, 0].X - initPoints[i, 0].X) * index / (frameCount - 1));
                float y = initPoints[i, 0].Y + ((info.points[i, 0].Y - initPoints[i, 0].Y) * index / (frameCount - 1));
                points[i, 0] = new PointF(x, y);
            }
            return Apply(srcImg, points);
        }
        /// <summary>
        /// Apply this filter to the image with the specified points
        /// </summary>
        /// <param name="srcImg">source image</param>
        /// <param name="points">the specified points</param>
        /// <returns>the filtered image</returns>
        public unsafe Bitmap Apply(Bitmap srcImg, PointF[,] points)
        {
            // CloneWithEdge1 is used so that the border ring can be treated as transparent below,
            // and the final copy starts from pixel (1, 1).
            Bitmap tempImg = MyImage.CloneWithEdge1(srcImg);
            int width = tempImg.Width;
            int height = tempImg.Height;

            // the four points
            PointF[] corner = new PointF[4];
            for (int i = 0; i < 4; i++)
            {
                // Converts each stored point into pixel coordinates of the edged image.
                corner[i] = CalculatePoint(points, i, width, height);
            }
            // These are accumulators indexed [x, y]. Every source pixel is splatted forward onto
            // the destination positions around where it lands.
            double[,] b = new double[width, height];
            double[,] g = new double[width, height];
            double[,] r = new double[width, height];
            double[,] a = new double[width, height];
            double[,] f = new double[width, height];
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    b[i, j] = 0.0;
                    g[i, j] = 0.0;
                    r[i, j] = 0.0;
                    a[i, j] = 0.0;
                    f[i, j] = 0.0;
                }
            }
            // get image data
            BitmapData tempImgData = Utility.LockBits(tempImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int offset = tempImgData.Stride - width * 4;

            // the 2D vector representing the two edges of the warped image
            double p1 = corner[1].X - corner[0].X;
            double p2 = corner[1].Y - corner[0].Y;
            double p3 = corner[3].X - corner[2].X;
            double p4 = corner[3].Y - corner[2].Y;

            double[] cypos = new double[2];
            double[] cxpos = new double[2];
            int prevAlpha = 0;

            byte* srcImgPix = (byte*)tempImgData.Scan0.ToPointer();

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Border pixels add zero alpha, so the warped picture fades out at its edges
                    // and shows no hard seam.
                    if (j == 0 || i == 0 || j == width - 1 || i == height - 1)
                    {
                        prevAlpha = 0;
                    }
                    else
                    {
                        prevAlpha = srcImgPix[3];
                    }
                    // get the virtual sample location
                    double perpX = (double)j / (double)width;
                    double perpY = (double)i / (double)height;

                    double tX1 = corner[0].X + perpX * p1;
                    double tY1 = corner[0].Y + perpX * p2;
                    double tX2 = corner[2].X + perpX * p3;
                    double tY2 = corner[2].Y + perpX * p4;
                    double cx = tX1 + perpY * (tX2 - tX1);
                    double cy = tY1 + perpY * (tY2 - tY1);
                    int cxMin = (int)cx;
                    int cyMin = (int)cy;
                    cxpos[1] = cx - cxMin; // bilinear interpolation
                    cxpos[0] = 1.0 - cxpos[1];
                    cypos[1] = cy - cyMin;
                    cypos[0] = 1.0 - cypos[1];
                    for (int k = 0; k < 2; k++)
                    {
                        for (int l = 0; l < 2; l++)
                        {
                            int x = cxMin + k;
                            int y = cyMin + l;
                            if (x < 0 || x >= width || y < 0 || y >= height)
                            {
                                continue;
                            }
                            double tolerance = cxpos[k] * cypos[l];
                            // Weights at or below 0.004 are dropped. This stops almost-missed
                            // pixels from adding faint colour.
                            if (tolerance <= 0.004)
                            {
                                continue;
                            }
                            a[x, y] += prevAlpha * tolerance;
                            r[x, y] += srcImgPix[2] * tolerance;
                            g[x, y] += srcImgPix[1] * tolerance;
                            b[x, y] += srcImgPix[0] * tolerance;
                            // f holds the total weight so each channel can be normalised later. A
                            // pixel no sample reached keeps f at 0.
                            f[x, y] += tolerance;
                        }
                    }
                    srcImgPix += 4;
                }
                srcImgPix += offset;
            }
            Utility.UnlockBits(tempImg, tempImgData);
            Utility.DisposeImage(ref tempImg);

            // Generate Transformed Image
            Bitmap dstImg = MyImage.NewImage(srcImg, width, height);
            BitmapData dstImgData = Utility.LockBits(dstImg, width, height);
            offset = dstImgData.Stride - width * 4;
            byte* dstImgPix = (byte*)dstImgData.Scan0.ToPointer();
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Where f is 0, 0/0 gives NaN and the byte cast of NaN is unspecified. The
                    // clean-up pass below reads alpha to tidy these pixels.
                    dstImgPix[3] = (byte)(a[j, i] / f[j, i]);
                    dstImgPix[2] = (byte)(r[j, i] / f[j, i]);
                    dstImgPix[1] = (byte)(g[j, i] / f[j, i]);
                    dstImgPix[0] = (byte)(b[j, i] / f[j, i]);
                    dstImgPix += 4;
                }
                dstImgPix += offset;
            }
            Utility.UnlockBits(dstImg, dstImgData);

            // create the new image with the specified background color.
            if (info.Bool1)
            {
                tempImg = MyImage.NewImage(srcImg);
            }
            else
            {
                tempImg = MyImage.NewImage(srcImg, info.Color1);
            }
            width = tempImg.Width;
            height = tempImg.Height;
            Graphics g1 = Graphics.FromImage(tempImg);
            // This copies from offset (1, 1) so the one-pixel edge added by CloneWithEdge1 is
            // dropped again.
            g1.DrawImage(dstImg, new Rectangle(0, 0, width, height), 1, 1, width, height, GraphicsUnit.Pixel);
            g1.Dispose();
            Utility.DisposeImage(ref dstImg);
            dstImg = tempImg;

            // to address the artifacts around the corners around the image
            dstImgData = Utility.LockBits(dstImg, width, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            offset = dstImgData.Stride - width * 4;
            dstImgPix = (byte*)dstImgData.Scan0.ToPointer();
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Only alpha 0 qualifies. Those pixels are set to transparent white so
                    // undefined colour never shows through at the corners.
                    if (dstImgPix[3] < 1)
                    {
                        dstImgPix[3] = 0;
                        dstImgPix[2] = 255;
                        dstImgPix[1] = 255;
                        dstImgPix[0] = 255;
                    }
                    dstImgPix += 4;
                }
                dstImgPix += offset;
            }
            Utility.UnlockBits(dstImg, dstImgData);
            return dstImg;
        }
    }
}
