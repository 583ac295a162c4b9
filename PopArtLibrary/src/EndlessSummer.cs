/*
 * Builds a sunset poster around the line image that the VectorThreshold base produces. A canvas
 * taller than the source is filled with a pink sky, a yellow sun and an orange ground band. The
 * threshold image is then placed so that it rests on the canvas bottom. When layers are exported,
 * the drawn backdrop becomes bgImg, the line image becomes a separate layer, and null is returned
 * instead of a bitmap.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;
using ColorSpace;

namespace PopArtLibrary
{
    public class EndlessSummer : VectorThreshold
    {
        public override IFilter Clone()
        {
            return Clone(new EndlessSummer());
        }
        public override int GetParamCount()
        {
            return 20;
        }
        public override void SetParam(int index)
        {
            // The 20 presets set Int1 from 50 to 145 in steps of 5.
            info.Int1 = 50 + 5 * index;
        }
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language);
        }
        public EndlessSummer()
            : base(EffectType._EndlessSummer)
        {
            this.effectType = EffectType._EndlessSummer;
            InitParams();
        }
        public override void Init()
        {
            base.Init();
            // InitParams runs again after base.Init, so the black first colour survives a reset of
            // the base parameters.
            InitParams();
        }
        void InitParams()
        {
            info.Color1 = Color.Black;
        }
        public override Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
        {
            layerInfo.Clear();

            int width = srcImg.Width;
            int height = srcImg.Height;

            // A landscape source gets a canvas 1.5 times its height and a portrait source gets
            // 1.25 times; the extra space above the lines holds the sky and sun.
            Bitmap result = MyImage.NewImage(srcImg, width, width >= height ? height * 3 / 2 : height * 5 / 4, Color.FromArgb(255, 43, 94));
            using (Graphics g = Graphics.FromImage(result))
            {
                height = result.Height;
                // The horizon sits at 186/425 of the canvas height; for example, an 800 by 600
                // source gives a 900-pixel canvas and a horizon at row 393.
                int middleTop = 186 * height / 425;
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, 234, 46)))
                {
                    // The sun radius is half the smaller of 4/5 of the horizon height and 115/280
                    // of the width; with the 800-wide example this is min(314, 328.6) / 2 = 157.
                    int sun = (int)System.Math.Min(4 * middleTop / 5, width * 115.0 / 280.0) / 2;

                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // The circle's top is 4/3 of a radius above the horizon, so its lower part
                    // crosses the horizon; the ground rectangle drawn next covers that part, which
                    // is why the sun is drawn first.
                    g.FillEllipse(brush, width / 2 - sun, middleTop - 4 * sun / 3, 2 * sun, 2 * sun);

                    brush.Color = Color.FromArgb(255, 92, 12);
                    g.SmoothingMode = SmoothingMode.None;
                    g.FillRectangle(brush, new Rectangle(0, middleTop, width, height - middleTop));
                }

                // height goes back to the source height, because the line placement below is
                // measured in source pixels.
                height = srcImg.Height;
                if (exportLayers && !isPreview)
                {
                    bgImg = (Bitmap)result.Clone();

                    // The vertical offset is the canvas height minus the source height (h/2 for
                    // landscape, h/4 for portrait), so the bottom of the line layer meets the
                    // bottom of the canvas.
                    layerInfo.Add(new LayerInfo((Bitmap)thresholdImg.Clone(), LP.Text(language, LanguageItem._Lines), 0, width >= height ? height / 2 : height / 4));
                    return null;
                }
                else
                {
                    g.DrawImage(thresholdImg,
                                new Rectangle(0, width >= height ? height / 2 : height / 4, width, height),
                                0, 0, width - 1, height - 1,
                                GraphicsUnit.Pixel);
                }
            }
            return result;
        }
    }
}
