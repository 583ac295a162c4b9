/*
 * Makes a two-tone print with an offset overlay. A thresholded Color2 rendering of the source is
 * drawn on a Color3 canvas. The supplied threshold image is then laid over it at opacity 95,
 * shifted down and right by an amount that depends on the noise setting. Export outside preview
 * stores the canvas in bgImg, gives both pictures as layers with the same placement and returns
 * null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;

namespace PopArtLibrary
{
    public class Guns : VectorThreshold
    {
        public override void RandomValues()
        {
            // The base randomizer is not called. Only the info values are randomized, and then
            // Color1 is reset to a dark palette color and Color3 to a light one.
            info.RandomValues(rand);
            info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color3 = ColorSpace.PMS.GetLightColor(rand);
        }

        public override IFilter Clone()
        {
            return Clone(new Guns());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 50 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public Guns()
            : base(EffectType.Guns)
        {
            effectType = EffectType.Guns;
            InitParams();
        }

        public override void Init()
        {
            base.Init();
            InitParams();
        }

        private void InitParams()
        {
            info.intPar[2] = new IntParameter(LanguageItem.NOISE, 50, 0, 100, LanguageItem.PERCENT, "");
            info.boolPar[3] = new BoolParameter(LanguageItem.DRAW_OUTLINE, false, LanguageItem.DRAW);
            info.colorPar[0] = new ColorParameter(Color.FromArgb(28, 22, 18), LanguageItem.COLOR_A);
            info.colorPar[1] = new ColorParameter(Color.FromArgb(218, 218, 232), LanguageItem.COLOR_B);
            info.colorPar[2] = new ColorParameter(LanguageItem.BACKGROUND, Color.FromArgb(160, 44, 48), LanguageItem.TEXT);
        }

        public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
        {
            layerInfo.Clear();

            Bitmap result = MyImage.NewImage(srcImg, info.Color3);

            int w = srcImg.Width;
            int h = srcImg.Height;
            int minSize = Math.Min(w, h);
            // The shift grows with Int3 from 0 to 100: minSize/(101 - Int3) - minSize/101. For a
            // 1000-pixel short side, Int3 = 0 gives 9 - 9 = 0, 50 gives 19 - 9 = 10, and 100 gives
            // 1000 - 9 = 991. The divisor stays at least 1 while Int3 is at most 100.
            minSize = minSize / (101 - info.Int3) - minSize / 101;

            int layerOpacity = 95;
            using (Bitmap bmpBorder = ApplyThreshold(srcImg, info.Color2, true, info.Bool4, true, false))
            {
                if (exportLayers && !isPreview)
                {
                    bgImg = (Bitmap)result.Clone();
                    // Both layers are clones, because bmpBorder is disposed when its using block
                    // ends and thresholdImg belongs to the caller.
                    layerInfo.Add(new LayerInfo((Bitmap)bmpBorder.Clone(), LP.Text(language, LanguageItem.PICTURE) + "1", 0, 0, 0, 100));
                    layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, LanguageItem.PICTURE) + "2", minSize, minSize, 0, layerOpacity));
                    return null;
                }

                using (Graphics g = Graphics.FromImage(result))
                {
                    g.DrawImage(bmpBorder, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel);

                    // The overlay is drawn at 1:1 scale with the shift applied to both axes, so
                    // its right and bottom parts fall off the canvas.
                    using (ImageAttributes ia = MyGraphics.GetImageAttributes(layerOpacity))
                        g.DrawImage(thresholdImg, new Rectangle(minSize, minSize, w, h), 0, 0, w, h, GraphicsUnit.Pixel, ia);
                }

                return result;
            }
        }
    }
}
