/*
 * Builds a poster twice the height of a cropped frame. The top panel holds a tilted color bar and
 * the bottom panel holds tilted and rectangular color blocks. The cropped threshold image is laid
 * over the top panel, and a horizontally mirrored single-color threshold of the source over the
 * bottom one. CropRect chooses the frame and is reused by the sibling variants. With layers
 * exported outside preview, the composed background goes to bgImg, both pictures become layers,
 * and ApplyEffect returns null instead of a bitmap.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary
{
    public class BrooklynBridge1 : VectorThreshold
    {
        public override IFilter Clone()
        {
            return Clone(new BrooklynBridge1());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Preset indexes 0 to 19 (see GetParamCount) map Int1 to 50, 55, ... 145. GetParamName
            // applies the preset before reading its label, so it changes Int1 as a side effect.
            info.Int1 = 50 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public BrooklynBridge1()
            : base(EffectType.BrooklynBridge1)
        {
            effectType = EffectType.BrooklynBridge1;
            hasColorPalette = true;
            InitParams();
        }

        public override void Init()
        {
            base.Init();
            InitParams();
        }

        private void InitParams()
        {
            info.Color1 = Color.FromArgb(0, 0, 128);
            info.colorPar[1] = new ColorParameter(Color.FromArgb(192, 0, 0), LanguageItem.COLOR_A);
            info.colorPar[2] = new ColorParameter(Color.FromArgb(255, 0, 96), LanguageItem.COLOR_B);
            info.colorPar[3] = new ColorParameter(Color.FromArgb(255, 255, 96), LanguageItem.COLOR_C);
            info.colorPar[4] = new ColorParameter(Color.FromArgb(0, 128, 255), LanguageItem.COLOR_D);
        }

        public static Rectangle CropRect(Bitmap srcImg)
        {
            // Chooses the frame by aspect ratio. Wider than 2:1 crops the width to 2:1, centered.
            // Between 3:2 and 2:1 keeps the whole image. Anything narrower keeps the full width
            // and a height of width*7/12, centered vertically. Example 1200x1000: height 700, rect
            // (0, 150, 1200, 700). In that last case the width is at most 1.5 times the height, so
            // the new height is at most 0.875 of the original and the rect stays inside the image.
            if (srcImg.Width > 2 * srcImg.Height)
            {
                int w = 2 * srcImg.Height;
                return new Rectangle((srcImg.Width - w) / 2, 0, w, srcImg.Height);
            }
            else if (srcImg.Width > 3 * srcImg.Height / 2)
                return new Rectangle(0, 0, srcImg.Width, srcImg.Height);
            else
            {
                int w = srcImg.Width * 7 / 12;
                int y = (srcImg.Height - w) / 2;
                return new Rectangle(0, y, srcImg.Width, w);
            }
        }

        public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
        {
            layerInfo.Clear();

            Rectangle rect = CropRect(srcImg);
            int w = rect.Width;
            int h = rect.Height;

            Bitmap imgA = MyImage.NewImage(srcImg, w, h);
            Bitmap imgB = MyImage.NewImage(srcImg, w, h);
            Bitmap result = MyImage.NewImage(srcImg, w, h * 2);
            // From here h is the full output height, so the shape sizes below are computed against
            // twice the panel height and clip at the panel edge.
            h = 2 * h;

            SolidBrush solid = new SolidBrush(info.Color4);
            // opacity and radius only serve as geometry divisors here. w*18/270 is a left inset of
            // 1/15 of the width (80 px for 1200), (270-28)/270 gives a span of 242/270 of the
            // width, and (135-18)/270 takes 117/270 of the doubled height.
            int opacity = 270;
            int radius = 270;
            using (Graphics g = Graphics.FromImage(imgA))
            {
                g.Clear(info.Color2);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                solid.Color = info.Color4;
                // h/2 equals the panel's own height, so this bar is anchored at imgA's bottom edge
                // before the -86 degree turn.
                g.TranslateTransform(w * 18 / opacity, h / 2);
                g.RotateTransform(-86);
                g.FillRectangle(solid, 0, 0, (radius / 2 - 18) * h / radius, w * (opacity - 28) / opacity);
                g.ResetTransform();
            }

            using (Graphics g = Graphics.FromImage(imgB))
            {
                g.Clear(info.Color2);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                solid.Color = info.Color3;
                g.TranslateTransform(w * 18 / opacity, 0);
                g.RotateTransform(4);
                g.FillRectangle(solid, 0, 0, w * (opacity - 28) / opacity, h);
                g.ResetTransform();

                g.TranslateTransform(w * 18 / opacity, 0);
                g.RotateTransform(-86);
                g.FillRectangle(solid, 0, 0, h, w * (opacity - 28) / opacity);
                g.ResetTransform();

                g.SmoothingMode = SmoothingMode.None;
                solid.Color = info.Color5;
                // Drawn without antialiasing after the tilted fills, so it covers them where they
                // overlap. h/2 + 1 reaches one pixel past the panel height.
                g.FillRectangle(solid, w * 18 / opacity, 0, w * (opacity - 60) / opacity, h / 2 + 1);
            }
            solid.Dispose();

            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(info.Color2);
                g.DrawImageUnscaled(imgA, 0, 0);
                g.DrawImageUnscaled(imgB, 0, imgA.Height);
                Utility.DisposeImage(ref imgA);
                Utility.DisposeImage(ref imgB);

                // Cropped with the same frame so it lines up with the top panel. The Color3
                // threshold below is cropped the same way and then mirrored for the bottom panel.
                Bitmap bmpThreshold = thresholdImg.Clone(rect, thresholdImg.PixelFormat);

                Bitmap bmpImgC = ApplyThreshold(srcImg, info.Color3, true, false, true, false);
                Bitmap bmpImgC2 = bmpImgC.Clone(rect, bmpImgC.PixelFormat);
                Utility.DisposeImage(ref bmpImgC);
                bmpImgC2.RotateFlip(RotateFlipType.RotateNoneFlipX);

                if (exportLayers && !isPreview)
                {
                    // Export path: the composed background is kept in bgImg and the cropped
                    // pictures pass into the layers, the second one panel height down. The caller
                    // receives null, not a bitmap.
                    bgImg = (Bitmap)result.Clone();
                    layerInfo.Add(new LayerInfo(bmpThreshold, LP.Text(language, LanguageItem.PICTURE) + "1", 0, 0));
                    layerInfo.Add(new LayerInfo(bmpImgC2, LP.Text(language, LanguageItem.PICTURE) + "2", 0, bmpImgC2.Height));
                    return null;
                }

                g.DrawImage(bmpThreshold, new Rectangle(0, 0, bmpThreshold.Width, bmpThreshold.Height), 0, 0, bmpThreshold.Width, bmpThreshold.Height, GraphicsUnit.Pixel);
                g.DrawImage(bmpImgC2, new Rectangle(0, bmpImgC2.Height, bmpImgC2.Width, bmpImgC2.Height), 0, 0, bmpImgC2.Width, bmpImgC2.Height, GraphicsUnit.Pixel);
                Utility.DisposeImage(ref bmpThreshold);
                Utility.DisposeImage(ref bmpImgC2);

                return result;
            }
        }
    }
}
