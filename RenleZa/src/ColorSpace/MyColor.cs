/*
 * Static color helpers for a GDI+ Bitmap, covering channel scaling, nearest-palette lookup by
 * Euclidean RGB distance, and RGB-only comparisons. They also build a 256x256x256 table of which
 * colors, or how many of each, appear among an image's non-transparent pixels. ColorCount and
 * TopOneColor are built on those tables. The image scans read the locked bitmap as 4 bytes per
 * pixel in B, G, R, A order. Null input or a caught exception makes the image methods return 0,
 * null or black rather than throw.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ColorSpace
{
    public class MyColor
    {
        /// <summary>
        /// Scales R, G and B by mul/div using integer math, so the result truncates; for example
        /// R=200, mul=3, div=2 gives 600/2=300, and R=5, mul=1, div=2 gives 2. Each result goes
        /// through Utility.ClampToByte before FromArgb, and the new color is opaque whatever the
        /// input alpha. A div of 0 throws DivideByZeroException.
        /// </summary>
        public static Color MultiplyColor(Color color,int mul,int div)
        {
            return Color.FromArgb(
                    (int)Utility.ClampToByte(color.R * mul / div),
                    (int)Utility.ClampToByte(color.G * mul / div),
                    (int)Utility.ClampToByte(color.B * mul / div));
        }

        public static Color MultiplyColor(Color color,int mul)
        {
            return MultiplyColor(color, mul, 1);
        }

        public static Color GetNearestColor(Color[] baseColors,Color color)
        {
            return GetNearestColor(baseColors, color.R, color.G, color.B);
        }

        /// <summary>
        /// Linear scan for the palette entry with the smallest Euclidean RGB distance. The strict
        /// less-than keeps the earliest entry on ties. For example, with a palette of black and
        /// white, (100,100,100) is about 173.2 from black and 268.5 from white, so black is
        /// returned.
        /// </summary>
        public static Color GetNearestColor(Color[] baseColors, byte r,byte g,byte b)
        {
            // With no palette, the requested channels come back as an opaque color.
            if (baseColors == null || baseColors.Length == 0)
            {
                return Color.FromArgb(r,g,b);
            }
            int nIdx = 0;
            double fMinDev = double.MaxValue;
            for (int i = 0; i < baseColors.Length; i++)
            {
                double fDev = StdDev(baseColors[i], r, g, b);
                if (fDev < fMinDev)
                {
                    fMinDev = fDev;
                    nIdx = i;
                }
            }
            return baseColors[nIdx];
        }

        /// <summary>
        /// Euclidean distance in RGB space with alpha ignored, ranging from 0 to sqrt(3*255^2) ≈
        /// 441.67. Byte and int channels are promoted to int before subtracting, so differences can
        /// go negative and never wrap. The overloads differ only in how the two colors are passed.
        /// </summary>
        public static double StdDev(Color color1, Color color2)
        {
            return Math.Sqrt((color1.R - color2.R) * (color1.R - color2.R)
                                + (color1.G - color2.G) * (color1.G - color2.G)
                                + (color1.B - color2.B) * (color1.B - color2.B));
        }

        public static double StdDev(byte r1, byte g1, byte b1, byte r2, byte g2, byte b2)
        {
            return Math.Sqrt((r1 - r2) * (r1 - r2) + (g1 - g2) * (g1 - g2) + (b1 - b2) * (b1 - b2));
        }

        public static double StdDev(int r1, int g1, int b1, byte r2, byte g2, byte b2)
        {
            return Math.Sqrt((r1 - r2) * (r1 - r2) + (g1 - g2) * (g1 - g2) + (b1 - b2) * (b1 - b2));
        }

        public static double StdDev(Color color, byte r, byte g, byte b)
        {
            return Math.Sqrt((color.R - r) * (color.R - r)
                                + (color.G - g) * (color.G - g)
                                + (color.B - b) * (color.B - b));
        }

        public static double StdDev(Color color, int r, int g, int b)
        {
            return Math.Sqrt((color.R - r) * (color.R - r)
                                + (color.G - g) * (color.G - g)
                                + (color.B - b) * (color.B - b));
        }

        /// <summary>
        /// Compares RGB only, so colors that differ just in alpha count as equal.
        /// </summary>
        public static bool IsEqual(Color color1,Color color2)
        {
            if (color1.R == color2.R && color1.G == color2.G && color1.B == color2.B)
                return true;
            return false;
        }
        
        public static bool IsEqual(Color color, int r,int g,int b)
        {
            if (color.R == r && color.G == g && color.B == b)
                return true;
            return false;
        }

        public static bool IsBlack(Color color)
        {
            return (color.R == 0 && color.G == 0 && color.B == 0);
        }

        public static bool IsWhite(Color color)
        {
            return (color.R == 255 && color.G == 255 && color.B == 255);
        }

        /// <summary>
        /// Number of distinct RGB values among pixels whose alpha is above zero. It returns 0 for a
        /// null image or when ColorMap fails.
        /// </summary>
        public static int ColorCount(Bitmap srcImg)
        {
            try
            {
                if (srcImg == null)
                    return 0;
                bool[, ,] colorMap = ColorMap(srcImg);
                if (colorMap != null)
                {
                    return ColorCount(colorMap);
                }
            }
            catch(Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            return 0;
        }

        /// <summary>
        /// Walks all 16,777,216 cells of the presence table. The loop bounds assume the array is
        /// 256 in every dimension.
        /// </summary>
        public static int ColorCount(bool[,,] colorMap)
        {
            try
            {
                if (colorMap != null)
                {
                    int nResult = 0;
                    for (int r = 0; r < 256; r++)
                    {
                        for (int g = 0; g < 256; g++)
                        {
                            for (int b = 0; b < 256; b++)
                            {
                                if (colorMap[r, g, b])
                                    nResult++;
                            }
                        }
                    }
                    return nResult;
                }
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            return 0;
        }

        public unsafe static bool[,,] ColorMap(Bitmap srcImg)
        {
            try
            {
                if (srcImg == null)
                    return null;
                // One bool per possible RGB value, about 16 MB, indexed [R, G, B].
                bool[, ,] colorMark = new bool[256, 256, 256];
                int width = srcImg.Width;
                int height = srcImg.Height;
                BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
                // Stride can exceed the 4*width bytes of pixel data. This gap is skipped after
                // each row so that srcPtr starts the next row correctly. For example, width 3 with
                // stride 12 gives an offset of 0.
                int nOffset = srcData.Stride - width * 4;
                byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        // Fully transparent pixels are left out. Bytes 2, 1 and 0 are used as R, G
                        // and B.
                        if (srcPtr[3] > 0)
                            colorMark[srcPtr[2], srcPtr[1], srcPtr[0]] = true;
                        srcPtr += 4;
                    }
                    srcPtr += nOffset;
                }
                Utility.UnlockBits(srcImg, srcData);
                return colorMark;
            }
            catch(Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            return null;
        }

        /// <summary>
        /// Most frequent RGB value among non-transparent pixels. The strict greater-than keeps the
        /// first color in R, then G, then B order on ties. If no pixel counts, or ColorMapCount
        /// returns null so indexing throws, the result stays black (0,0,0).
        /// </summary>
        public static Color TopOneColor(Bitmap srcImg)
        {
            int r = 0, g = 0, b = 0;
            try
            {
                int[, ,] colorMap = ColorMapCount(srcImg);
                int nCount = 0;
                for (int _r = 0; _r < 256; _r++)
                {
                    for (int _g = 0; _g < 256; _g++)
                    {
                        for (int _b = 0; _b < 256; _b++)
                        {
                            if (colorMap[_r, _g, _b] > nCount)
                            {
                                r = _r;
                                g = _g;
                                b = _b;
                                nCount = colorMap[_r, _g, _b];
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Same scan as ColorMap, but it stores a per-color pixel count instead of a flag. The
        /// table holds 256^3 ints, about 64 MB.
        /// </summary>
        public unsafe static int[, ,] ColorMapCount(Bitmap srcImg)
        {
            try
            {
                if (srcImg == null)
                    return null;
                int[, ,] colorMark = new int[256, 256, 256];
                for(int r = 0;r < 256;r++)
                {
                    for(int g = 0;g < 256;g++)
                    {
                        for(int b = 0;b < 256;b++)
                        {
                            colorMark[r, g, b] = 0;
                        }
                    }
                }
                int width = srcImg.Width;
                int height = srcImg.Height;
                BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
                int nOffset = srcData.Stride - width * 4;
                byte* srcPtr = (byte*)srcData.Scan0.ToPointer();
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        // As in ColorMap, alpha 0 pixels are skipped and the bytes are read as B,
                        // G, R, A.
                        if (srcPtr[3] > 0)
                            colorMark[srcPtr[2], srcPtr[1], srcPtr[0]]++;
                        srcPtr += 4;
                    }
                    srcPtr += nOffset;
                }
                Utility.UnlockBits(srcImg, srcData);
                return colorMark;
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
            return null;
        }
    }
}
