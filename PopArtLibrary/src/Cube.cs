/*
 * Crops the centered square of the source, tiles four copies of it into a 2×2 grid twice its side,
 * and passes that grid through a MapImage filter of type fMapImage, whose output becomes the
 * result. Bool1 decides whether that output is returned as is or first drawn onto a new image
 * built with Color1. InitAllParams must run before Apply so that info holds these settings, and
 * the constructor does this through Init.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary {
    public class Cube : Filter {
        private void InitAllParams() {
            effectType = EffectType.fCube;

            info.Initialize(effectType, false, false, false,
                new BoolParameter[] { new BoolParameter(LanguageItem.Background, false, LanguageItem.White) },
                new ColorParameter[] { new ColorParameter(LanguageItem.Background, Color.White, LanguageItem.Color) }
            );

        }

        #region IFilter Members

        public override void Init() {
            InitAllParams();

        }

        public override IFilter Clone() { return base.Clone(new Cube()); }

        #endregion

        public override int GetParamCount() {
            return 2;
        }

        public override int GetParamMainIndex() {
            return 0;
        }
        /// <summary>
        /// The two presets map to Bool1: index 0 gives false and index 1 gives true. Any odd index
        /// gives true.
        /// </summary>
        public override void SetParam(int index) {
            info.Bool1 = index % 2 == 1;
        }
        /// <summary>
        /// Calls SetParam before building the label, so asking for a name also switches info to
        /// that preset.
        /// </summary>
        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextBool1(language, 1);
        }
        public Cube() {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg) {
            int width = srcImg.Width;
            int height = srcImg.Height;
            // The square side is the shorter dimension, and the offset centers it on the longer
            // one. For example, 800×600 gives size 600, left 100 and top 0.
            int size = Math.Min(width, height);
            int left = 0;
            int top = 0;
            if (width > height) {
                left = (width - size) / 2;
            } else if (height > width) { top = (height - size) / 2; }

            Bitmap imgRect = MyImage.Clone(srcImg, new Rectangle(left, top, size, size));
            Bitmap imgScale = MyImage.NewImage(srcImg, 2 * size, 2 * size);
            Graphics gcScale = Graphics.FromImage(imgScale);
            gcScale.DrawImage(imgRect, 0, 0, size, size);
            gcScale.DrawImage(imgRect, size, 0, size, size);
            gcScale.DrawImage(imgRect, 0, size, size, size);
            gcScale.DrawImage(imgRect, size, size, size, size);
            gcScale.Dispose();
            // imgScale is disposed right after this call, so the mapped image returned here is
            // used on its own from this point.
            Bitmap imgMap = new MapImage(EffectType.fMapImage).Apply(imgScale);
            Utility.DisposeImage(ref imgRect);
            Utility.DisposeImage(ref imgScale);
            // When Bool1 is false, imgRect is reused for a new image created from imgMap and
            // Color1. The mapped image is drawn at its origin, and that image replaces imgMap,
            // whose old bitmap is disposed.
            if(info.Bool1==false){
                imgRect = MyImage.NewImage(imgMap, info.Color1);
                Graphics gcResult = Graphics.FromImage(imgRect);
                gcResult.DrawImage(imgMap, new Point());
                gcResult.Dispose();
                Utility.DisposeImage(ref imgMap); 
                imgMap = imgRect;
            }
            return imgMap;
        }
    }
}
