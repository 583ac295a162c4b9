/*
 * Uses the same doubled-height layout and CropRect frame as BrooklynBridge1, but draws a single
 * tilted Color4 slab over a Color2 ground. The cropped threshold image fills the top half. A
 * mirrored Color3 threshold fills the bottom half, shifted right and drawn at reduced opacity.
 * Export outside preview stores the background in bgImg, adds both pictures as layers and returns
 * null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary
{
    public class BrooklynBridge2 : VectorThreshold
    {
        public override IFilter Clone()
        {
            return Clone(new BrooklynBridge2());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Preset indexes 0 to 19 give Int1 values 50 to 145 in steps of 5.
            info.Int1 = 50 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public BrooklynBridge2()
            : base(EffectType.BrooklynBridge2)
        {
            effectType = EffectType.BrooklynBridge2;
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
            info.Color1 = Color.Black;
            info.colorPar[1] = new ColorParameter(Color.FromArgb(192, 32, 32), LanguageItem.COLOR_A);
            info.colorPar[2] = new ColorParameter(Color.FromArgb(255, 200, 0), LanguageItem.COLOR_B);
            info.colorPar[3] = new ColorParameter(Color.FromArgb(16, 32, 128), LanguageItem.COLOR_C);
        }

        public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
        {
            layerInfo.Clear();

            Rectangle rect = BrooklynBridge1.CropRect(srcImg);
            int w = rect.Width;
            int h = rect.Height;

            Bitmap result = MyImage.NewImage(srcImg, w, h * 2);
            h = 2 * h;

            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(info.Color2);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (SolidBrush solid = new SolidBrush(info.Color4))
                {
                    // The origin moves left by a fifth of the width and up by a quarter of the
                    // doubled height before the 6 degree turn, so the w by h fill lands as a
                    // tilted slab across the canvas.
                    g.TranslateTransform(-w / 5, -h / 4);
                    g.RotateTransform(6);
                    g.FillRectangle(solid, 0, 0, w, h);
                    g.ResetTransform();
                }

                Bitmap bmpThreshold = thresholdImg.Clone(rect, thresholdImg.PixelFormat);
                Bitmap bmpImgC = ApplyThreshold(srcImg, info.Color3, true, true, true, false);
                Bitmap bmpImgC2 = bmpImgC.Clone(rect, bmpImgC.PixelFormat);
                Utility.DisposeImage(ref bmpImgC);
                bmpImgC2.RotateFlip(RotateFlipType.RotateNoneFlipX);
                // The horizontal shift is one fifteenth of the picture width, 80 px for 1200. The
                // value 80 is the opacity given both to the layer and to the image attributes, so
                // the export and the flattened draw use the same opacity.
                int bmpImgC2_offsetX = bmpImgC2.Width / 15;
                int bmpImgC2_opacity = 80;

                if (exportLayers && !isPreview)
                {
                    bgImg = (Bitmap)result.Clone();
                    layerInfo.Add(new LayerInfo(bmpThreshold, LP.Text(language, LanguageItem.PICTURE) + "1", 0, 0));
                    layerInfo.Add(new LayerInfo(bmpImgC2, LP.Text(language, LanguageItem.PICTURE) + "2", bmpImgC2_offsetX, bmpImgC2.Height, 0, bmpImgC2_opacity));
                    return null;
                }

                g.DrawImage(bmpThreshold, new Rectangle(0, 0, bmpThreshold.Width, bmpThreshold.Height), 0, 0, bmpThreshold.Width, bmpThreshold.Height, GraphicsUnit.Pixel);
                // The flattened draw also trims the mirrored picture. It copies source columns
                // from offset to width - 2*offset and places them starting at x = offset, so with
                // width 1200 it draws columns 80 to 1039 at x 80. The exported layer keeps the
                // full picture at the same offset.
                using (ImageAttributes ia = MyGraphics.GetImageAttributes(bmpImgC2_opacity))
                    g.DrawImage(bmpImgC2, new Rectangle(bmpImgC2_offsetX, bmpImgC2.Height, bmpImgC2.Width - 3 * bmpImgC2_offsetX, bmpImgC2.Height),
                        bmpImgC2_offsetX, 0, bmpImgC2.Width - 3 * bmpImgC2_offsetX, bmpImgC2.Height, GraphicsUnit.Pixel, ia);

                Utility.DisposeImage(ref bmpThreshold);
                Utility.DisposeImage(ref bmpImgC2);

                return result;
            }
        }
    }
}
