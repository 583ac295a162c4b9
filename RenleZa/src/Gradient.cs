/*
 * Builds a two-color gradient brush and uses it either as an image effect or in Draw. List1
 * selects the pattern: linear, mirrored bilinear, radial or square. The linear kinds use the angle
 * in Int1. In Gradient mode Apply fills a copy of the source with the brush. In
 * TransparencyGradient mode Apply first turns the List2 and List3 percentages into gray Color1 and
 * Color2 and paints a grayscale mask with the same brush. It then lowers each source pixel's alpha
 * to that mask's brightness. SetParam and GetParamName map preset indices to patterns in blocks of
 * 15.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace RenleZa
{
    public class Gradient : Filter
    {
        /// <summary>Positions in List1's pattern list (linear, bilinear, radial, square).</summary>
        public enum PatternType { LINEAR = 0, RECTANGLE_4 = 3 }

        public override void Init()
        {
            // Both modes share the angle and the pattern list. The run of nulls fills unused
            // positional slots, so inserting or removing one argument shifts every parameter after
            // it.
            if (effectType == EffectType.Gradient)
            {
                info.Initialize(effectType, false, false, true,
                    new IntParameter(LanguageItem.DESC_GradientAngle, 0, 0, 360, LanguageItem.Angle),

                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,

                    new ColorParameter(LanguageItem.DESC_GradientColors2, Color.FromArgb(0, 128, 255), LanguageItem.Left),
                    new ColorParameter(LanguageItem.DESC_GradientColors2, Color.FromArgb(128, 0, 128), LanguageItem.Right),
                    null,
                    null,
                    null,
                    null,

                    new ListParameter(LanguageItem.DESC_GradientType2, 0, LanguageItem.GradientType2, "", false, LanguageItem.GradientLinear, LanguageItem.GradientBilinear, LanguageItem.GradientRadial, LanguageItem.GradientSquare),

                    null,
                    null);
            }
            else if (effectType == EffectType.TransparencyGradient)
            {
                // Transparency mode adds two percentage lists. Apply overwrites Color1 and Color2
                // from those lists, so whatever these two color parameters hold is replaced on
                // each Apply.
                info.Initialize(effectType, false, false, true,
                    new IntParameter(LanguageItem.DESC_GradientAngle, 0, 0, 360, LanguageItem.Angle),

                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,

                    new ColorParameter(LanguageItem.Null, Color.White, LanguageItem.Color, true),
                    new ColorParameter(LanguageItem.Null, Color.Black, LanguageItem.Color, true),
                    null,
                    null,
                    null,
                    null,

                    new ListParameter(LanguageItem.DESC_GradientType2, 0, LanguageItem.GradientType2, "", false, LanguageItem.GradientLinear, LanguageItem.GradientBilinear, LanguageItem.GradientRadial, LanguageItem.GradientSquare),

                    new ListParameter(LanguageItem.DESC_GradientColors3, 100, 0, 100, LanguageItem.Left),
                    new ListParameter(LanguageItem.DESC_GradientColors3, 0, 0, 100, LanguageItem.Right));
            }
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            // After general randomization, the angle is reset to 0 half the time and the pattern
            // is reset to linear half the time, so plain horizontal linear gradients come up more
            // often. The two colors are always one light and one dark, in random order.
            if (Utility.Rand(rand, 2) == 0)
            {
                info.Int1 = 0;
            }
            if (Utility.Rand(rand, 2) == 0)
            {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
            }
            else
            {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
            }

            if (Utility.Rand(rand, 2) == 0)
            {
                info.List1 = 0;
            }
        }

        public override IFilter Clone()
        {
            return Clone(new Gradient(effectType));
        }

        public override int GetParamCount()
        {
            return 15 * 4;
        }

        public override void SetParam(int index)
        {
            RandomValues();
            // Indices 0 to 14 select pattern 0, indices 15 to 29 select pattern 1, and so on up to
            // 45 to 59 for pattern 3, which matches GetParamCount's 60. The rest of the preset
            // stays random.
            info.List1 = index / 15;
        }

        public override string GetParamName(int language, int index)
        {
            // Uses the same index / 15 mapping, so index 37 is named after the third list entry,
            // the radial pattern.
            return info.TextList1(language, index / 15);
        }

        public Gradient(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        public Brush GetGradientBrush(RectangleF rect)
        {
            if (info.List1 == 1)//双线性
            {
                // The blend places Color2 at the midpoint and Color1 at both ends, giving a
                // mirrored band. TileFlipXY mirrors the pattern outside the rectangle rather than
                // restarting it.
                LinearGradientBrush brush = new LinearGradientBrush(rect, info.Color1, info.Color2, info.Int1);
                brush.WrapMode = WrapMode.TileFlipXY;
                brush.InterpolationColors = new ColorBlend(3)
                {
                    Colors = new Color[] { info.Color1, info.Color2, info.Color1 },
                    Positions = new float[] { 0.0f, 0.5f, 1.0f }
                };
                return brush;
            }
            else if (info.List1 == 2 || info.List1 == 3)
            {
                // Radial uses an ellipse on the square from GetCircleRect, and square uses the
                // rectangle itself. In both, Color2 sits at the center and fades out to the single
                // surround color Color1.
                GraphicsPath p = new GraphicsPath();
                if (info.List1 == 2) p.AddEllipse(GetCircleRect(rect)); else p.AddRectangle(rect);
                PathGradientBrush brush = new PathGradientBrush(p);
                brush.CenterPoint = MyMath.Center(rect);
                brush.CenterColor = info.Color2;
                Color[] colors = { info.Color1 };
                brush.SurroundColors = colors;
                return brush;
            }
            else
            {
                // Any other List1 value, including 0, falls back to a linear gradient from Color1
                // to Color2 at Int1 degrees.
                LinearGradientBrush brush = new LinearGradientBrush(rect, info.Color1, info.Color2, info.Int1);
                brush.WrapMode = WrapMode.TileFlipXY;
                return brush;
            }
        }

        public void Draw(Graphics g, RectangleF layoutRectangle)
        {
            // The override below ignores the path and the rotation angle and fills only the
            // rectangle.
            Draw(g, layoutRectangle, null, 0);
        }

        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            Brush brush = GetGradientBrush(layoutRectangle);
            g.FillRectangle(brush, layoutRectangle);
            // A new brush is built on every call, so it is disposed right after its single fill.
            brush.Dispose(); brush = null;
        }

        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap resultImage = null;

            try
            {
                if (effectType == EffectType.Gradient)
                {
                    resultImage = (Bitmap)srcImg.Clone();
                    Rectangle rect = new Rectangle(0, 0, width, height);
                    using (Graphics g = Graphics.FromImage(resultImage))
                    {
                        using (Brush brush = GetGradientBrush(rect))
                        {
                            Utility.FillClearRectangle(g, brush, rect);
                        }
                    }
                }
                else
                {
                    // Integer math turns the percentages into 0 to 255 levels: for example, 100
                    // gives 255 and 50 gives 127. These gray colors are stored into info and stay
                    // there after Apply returns.
                    int alpha1 = 255 * info.List2 / 100;
                    int alpha2 = 255 * info.List3 / 100;
                    info.Color2 = Color.FromArgb(alpha2, alpha2, alpha2);
                    info.Color1 = Color.FromArgb(alpha1, alpha1, alpha1);

                    Bitmap image = (Bitmap)srcImg.Clone();
                    Rectangle rect = new Rectangle(0, 0, width, height);
                    using (Graphics g = Graphics.FromImage(image))
                    {
                        using (Brush brush = GetGradientBrush(rect))
                        {
                            Utility.FillClearRectangle(g, brush, rect);
                        }
                    }

                    // For a selection the grayscale mask is returned directly, skipping the alpha
                    // merge and ApplyBrush.
                    if (isSelection)
                    {
                        return image;
                    }

                    resultImage = (Bitmap)srcImg.Clone();

                    /* fast */
                    System.Drawing.Imaging.BitmapData resultData = Utility.LockBits(resultImage, width, height);
                    // The mask is locked as 32bpp ARGB, so each pixel is four bytes in B, G, R, A
                    // order, the step both loops use.
                    System.Drawing.Imaging.BitmapData sourceData = Utility.LockBits(image, width, height, System.Drawing.Imaging.ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    int offset = sourceData.Stride - (width * 4);
                    byte* sourcePointer = (byte*)sourceData.Scan0.ToPointer();
                    byte* resultPointer = (byte*)resultData.Scan0.ToPointer();
                    for (int y = 0; y < height; ++y)
                    {
                        for (int x = 0; x < width; ++x)
                        {
                            // Alpha becomes the lower of the existing alpha and the mask's mean
                            // gray, so pixels can only become more transparent. For example, gray
                            // 128 over alpha 255 gives 128, while over alpha 64 the alpha stays
                            // 64.
                            resultPointer[3] = (byte)Math.Min(resultPointer[3], (sourcePointer[2] + sourcePointer[1] + sourcePointer[0]) / 3);

                            sourcePointer += 4;
                            resultPointer += 4;
                        }
                        sourcePointer += offset;
                        resultPointer += offset;
                    }

                    Utility.UnlockBits(resultImage, resultData);
                    Utility.UnlockBits(image, sourceData);

                    // The temporary mask is disposed once its bytes have been read.
                    Utility.DisposeImage(ref image);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported rather than rethrown, and execution continues to
                // ApplyBrush with whatever resultImage holds.
                MyMsgBox.ErrorBoxDev(ex);
            }

            return ApplyBrush(srcImg, resultImage);
        }

        public static RectangleF GetCircleRect(RectangleF rect)
        {
            // Centers a square of side s on rect. For example, a 300×400 rectangle at the origin
            // with s = 500 gives a square from (-100, -50) to (400, 450).
            float s = (float)MyMath.Pythagoras(rect.Width, rect.Height);
            return new RectangleF(rect.X + rect.Width / 2 - s / 2, rect.Y + rect.Height / 2 - s / 2, s, s);
        }
    }
}
