/*
 * Bends the image like a waving flag by setting up a two-row MeshWarp grid whose points alternate
 * up and down. It can also shade vertical bands so the folds look lit. With Bool3 the image is
 * turned 90 degrees before the warp and 270 degrees at the end, so the waves and shading run along
 * the other axis. When Bool1 is false but Bool2 is true, the result is redrawn over a Color1
 * background before ApplyBrush.
 */
using RenleZa;
using System.Drawing;

namespace PopArtLibrary {
    public class DistortFlag : Filter {
        private void InitAllParams() {
            effectType = EffectType.fDistortFlag;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.Coeffecient, 2, 1, 20, LanguageItem.Frequency, ""),
                new IntParameter(LanguageItem.MaxValue, 8, 0, 50, LanguageItem.Aberration, "%"), null, null, 
                new BoolParameter(LanguageItem.Background, false, LanguageItem.White),
                new BoolParameter(LanguageItem.Border, true, LanguageItem.Smooth),
                new BoolParameter(LanguageItem.Transpose, false, LanguageItem.Yes), null,
                new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.Color),
                null, null, null, null
            );

        }

        #region IFilter Members

        public override void Init() {
            InitAllParams();
        }

        public override IFilter Clone() { return base.Clone(new DistortFlag()); }

        #endregion

        public override int GetParamCount() {
            return 12;
        }

        public override int GetParamMainIndex() {
            return 1;
        }
        /// <summary>
        /// Each preset raises frequency and aberration together, from Int1 1 and Int2 4 at index 0
        /// to 12 and 15 at index 11. Smoothing is on and Bool1 is off.
        /// </summary>
        public override void SetParam(int index) {
            info.Bool1 = false;
            info.Bool2 = true;
            info.Int1 = 1 + index;
            info.Int2 = 4 + index;
        }
        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt12(language);
        }
        
        private MeshWarp meshWarp=new MeshWarp();
        public DistortFlag(){
            Init();
        }
        public override unsafe Bitmap Apply(Bitmap srcImg) {
            // Zero aberration means no bend, so a copy of the source is returned without warp,
            // shading or ApplyBrush.
            if (info.Int2 == 0) {
                return (Bitmap)srcImg.Clone();
            }

            // count points span each of the two mesh rows. For example, Int1 2 gives 4 points at x
            // = 0, 1/3, 2/3 and 1.
            int count = info.Int1+2;
            meshWarp.info.Int1 = count;
            meshWarp.info.Int2 = 2;
            meshWarp.info.Bool1 = info.Bool1 || info.Bool2;
            meshWarp.info.Bool2 = false;
            meshWarp.info.Bool3 = false;
            meshWarp.info.Bool4 = false;
            meshWarp.info.Bool5 = true;
            meshWarp.info.Bool6 = false;
            meshWarp.info.Color1 = info.Color1;
            meshWarp.InitPoints();
            // size is the aberration as a fraction of the image side, so 8 gives 0.08. Even points
            // sit at 0 on the top row and at 1-size on the bottom row, while odd points drop to
            // size on top and 1 below, so both edges zigzag in step.
            float size = info.Int2 / 100f;
            for (int i = 0; i < count; i++) {
                float item = i / (float)(count - 1);
                meshWarp.SetPointF(i, 0, item, (i % 2) == 0 ? 0 : size);
                meshWarp.SetPointF(i, 1, item, (i % 2) == 0 ? 1 - size : 1);
            }
            Bitmap imgResult = null;
            if (info.Bool3) {
                //Transpose
                imgResult = (Bitmap)srcImg.Clone();
                imgResult.RotateFlip(RotateFlipType.Rotate90FlipNone);
                meshWarp.Apply(ref imgResult);
            } else imgResult = meshWarp.Apply(srcImg);

            if (info.Bool2) {
                //Smooth
                int width = imgResult.Width;
                int height = imgResult.Height;
                System.Drawing.Imaging.BitmapData bitmapData = Utility.LockBits(imgResult, width, height);
                // The pointer walk assumes 4 bytes per pixel in B, G, R, A order. delta skips the
                // row padding in the stride.
                int delta = bitmapData.Stride - width * 4;
                // Smoothing splits the width into Int1+1 bands of width size. Even bands fade from
                // full to dim brightness and odd bands fade back up. count is reused here as the
                // band index.
                size = width / (float)(info.Int1 + 1);
                byte* pixel = (byte*)bitmapData.Scan0.ToPointer();
                int i, j;
                for (i = 0; i < height; i++) {
                    for (j = 0; j < width; j++) {
                        // Nearly transparent pixels (alpha under 32) become fully transparent and
                        // are not shaded.
                        if (pixel[3] < 32) { pixel[3] = 0; } else {
                            count = (int)(j / size);
                            double item = j - count * size;
                            double value = (count % 2) == 0 ? (1 - item / size) : item / size;
                            ColorSpace.HSB hsb = ColorSpace.ColorSpaceConverter.RGB2HSB(pixel[2], pixel[1], pixel[0]);
                            // Brightness is scaled by (3+value)/4, which gives 75% to 100%. For
                            // example, width 600 and Int1 2 give size 200. At j 250 the band is 1,
                            // item is 50 and value is 0.25, so B is scaled by 0.8125.
                            hsb.B = (3 * hsb.B + hsb.B * value) / 4;
                            Color c= ColorSpace.ColorSpaceConverter.HSB2RGB(hsb);
                            pixel[2] = c.R;pixel[1] = c.G; *pixel = c.B;
                        }
                        pixel += 4;
                    }
                    pixel += delta;
                }
                Utility.UnlockBits(imgResult, bitmapData);
            }
            // The clone is drawn over a canvas cleared to Color1, so transparent areas show the
            // background color.
            if (info.Bool1 == false && meshWarp.info.Bool1) {
                Bitmap clone = (Bitmap)imgResult.Clone();
                Graphics gcResult = Graphics.FromImage(imgResult);
                gcResult.Clear(info.Color1);
                gcResult.DrawImage(clone, new Rectangle(0, 0, clone.Width, clone.Height), 0, 0, clone.Width, clone.Height, GraphicsUnit.Pixel);
                gcResult.Dispose();
                Utility.DisposeImage(ref clone);
            }
            if (info.Bool3) {
                //Transpose
                imgResult.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }

            return ApplyBrush(srcImg, imgResult);
        }
    }
}
