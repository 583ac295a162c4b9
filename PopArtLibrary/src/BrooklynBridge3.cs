/*
 * Builds a two-panel poster on the BrooklynBridge1 frame. The top panel splits into a Color2 left
 * half and a Color3 right half; the bottom panel is Color4 with a Color3 strip on its left sixth.
 * Four pictures go over it, two per panel, each pair shifted sideways in opposite directions. The
 * top pair is the threshold image and an unmirrored Color6 threshold; the bottom pair is mirrored
 * Color3 and Color5 thresholds. Export outside preview stores the background in bgImg, adds the
 * four pictures as layers with the same offsets and returns null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary
{
    public class BrooklynBridge3 : VectorThreshold
    {
        public override IFilter Clone()
        {
            return Clone(new BrooklynBridge3());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Preset indexes 0 to 19 give Int1 values 50 to 145 in steps of 5, and GetParamName
            // sets that value before reading its label.
            info.Int1 = 50 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public BrooklynBridge3()
            : base(EffectType.BrooklynBridge3)
        {
            effectType = EffectType.BrooklynBridge3;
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
            info.Color1 = Color.FromArgb(32, 96, 160);
            info.colorPar[1] = new ColorParameter(Color.FromArgb(192, 32, 32), LanguageItem.COLOR_B);
            info.colorPar[2] = new ColorParameter(Color.FromArgb(160, 180, 64), LanguageItem.COLOR_C);
            info.colorPar[3] = new ColorParameter(Color.FromArgb(64, 140, 210), LanguageItem.COLOR_D);
            info.colorPar[4] = new ColorParameter(Color.FromArgb(16, 32, 128), LanguageItem.COLOR_E);
            info.colorPar[5] = new ColorParameter(Color.FromArgb(32, 32, 32), LanguageItem.COLOR_F);
        }

        public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
        {
            layerInfo.Clear();

            Rectangle rect = BrooklynBridge1.CropRect(srcImg);
            int w = rect.Width;
            int h = rect.Height;

            Bitmap imgA = MyImage.NewImage(srcImg, w, h);
            Bitmap imgB = MyImage.NewImage(srcImg, w, h);
            Bitmap result = MyImage.NewImage(srcImg, w, h * 2);
            // h now holds the output height; the left-side fills below use it as their height and
            // are simply clipped at the panel edge.
            h = 2 * h;

            // One brush serves both panels: Color2 for the top strip, then recolored to Color3 for
            // the bottom strip. The using block disposes it after both.
            using (SolidBrush solid = new SolidBrush(info.Color2))
            {
                using (Graphics g = Graphics.FromImage(imgA))
                {
                    g.Clear(info.Color3);
                    g.SmoothingMode = SmoothingMode.None;
                    g.FillRectangle(solid, 0, 0, w / 2, h);
                }

                using (Graphics g = Graphics.FromImage(imgB))
                {
                    g.Clear(info.Color4);
                    g.SmoothingMode = SmoothingMode.None;
                    solid.Color = info.Color3;
                    g.FillRectangle(solid, 0, 0, w / 6, h);
                }
            }

            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(info.Color2);
                g.DrawImageUnscaled(imgA, 0, 0);
                g.DrawImageUnscaled(imgB, 0, imgA.Height);
                Utility.DisposeImage(ref imgA);
                Utility.DisposeImage(ref imgB);

                Bitmap bmpThreshold = thresholdImg.Clone(rect, thresholdImg.PixelFormat);

                // Each ApplyThreshold result covers the full source, so it is cropped to the frame
                // and the full-size copy is disposed at once. C and D are also mirrored
                // horizontally.
                Bitmap bmpImgB = ApplyThreshold(srcImg, info.Color6, true, false, true, false);
                Bitmap bmpImgB2 = bmpImgB.Clone(rect, bmpImgB.PixelFormat);
                Utility.DisposeImage(ref bmpImgB);

                Bitmap bmpImgC = ApplyThreshold(srcImg, info.Color3, true, false, true, false);
                Bitmap bmpImgC2 = bmpImgC.Clone(rect, bmpImgC.PixelFormat);
                Utility.DisposeImage(ref bmpImgC);
                bmpImgC2.RotateFlip(RotateFlipType.RotateNoneFlipX);

                Bitmap bmpImgD = ApplyThreshold(srcImg, info.Color5, true, false, true, false);
                Bitmap bmpImgD2 = bmpImgD.Clone(rect, bmpImgD.PixelFormat);
                Utility.DisposeImage(ref bmpImgD);
                bmpImgD2.RotateFlip(RotateFlipType.RotateNoneFlipX);

                if (exportLayers && !isPreview)
                {
                    bgImg = (Bitmap)result.Clone();
                    // Layer offsets match the flattened draw below. The top pictures sit at
                    // +width/10 and -width/10; the bottom ones sit at -width/20 and +width/20, one
                    // panel height down. Example width 1200: 120, -120, -60 and 60.
                    layerInfo.Add(new LayerInfo(bmpThreshold, LP.Text(language, LanguageItem.PICTURE) + "1", bmpThreshold.Width / 10, 0));
                    layerInfo.Add(new LayerInfo(bmpImgB2, LP.Text(language, LanguageItem.PICTURE) + "2", -bmpImgB2.Width / 10, 0));
                    layerInfo.Add(new LayerInfo(bmpImgC2, LP.Text(language, LanguageItem.PICTURE) + "3", -bmpImgC2.Width / 20, bmpImgC2.Height));
                    layerInfo.Add(new LayerInfo(bmpImgD2, LP.Text(language, LanguageItem.PICTURE) + "4", bmpImgD2.Width / 20, bmpImgD2.Height));
                    return null;
                }

                // Draw order sets the overlap: the Color6 copy goes over the threshold image on
                // top, and the Color5 copy over the Color3 copy below. A negative x shift pushes
                // part of a picture past the left edge, and a positive one leaves a strip of
                // background showing there.
                g.DrawImage(bmpThreshold, new Rectangle(bmpThreshold.Width / 10, 0, bmpThreshold.Width, bmpThreshold.Height), 0, 0, bmpThreshold.Width, bmpThreshold.Height, GraphicsUnit.Pixel);
                g.DrawImage(bmpImgB2, new Rectangle(-bmpImgB2.Width / 10, 0, bmpImgB2.Width, bmpImgB2.Height), 0, 0, bmpImgB2.Width, bmpImgB2.Height, GraphicsUnit.Pixel);
                g.DrawImage(bmpImgC2, new Rectangle(-bmpImgC2.Width / 20, bmpImgC2.Height, bmpImgC2.Width, bmpImgC2.Height), 0, 0, bmpImgC2.Width, bmpImgC2.Height, GraphicsUnit.Pixel);
                g.DrawImage(bmpImgD2, new Rectangle(bmpImgD2.Width / 20, bmpImgD2.Height, bmpImgD2.Width, bmpImgD2.Height), 0, 0, bmpImgD2.Width, bmpImgD2.Height, GraphicsUnit.Pixel);

                Utility.DisposeImage(ref bmpThreshold);
                Utility.DisposeImage(ref bmpImgB2);
                Utility.DisposeImage(ref bmpImgC2);
                Utility.DisposeImage(ref bmpImgD2);

                return result;
            }
        }
    }
}
