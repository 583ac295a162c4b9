/*
 * Frames the image as an instant photo, with a white border on three sides and a deeper bottom
 * strip shaded by a three-color gradient. The picture can be cropped to a centered square first.
 * The gradient is configured in InitAllParams, so Init resets it along with the parameters.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary {
    public class PolaroidPhoto : Filter {
        private void InitAllParams() {
            effectType = EffectType.fPolaroidPhoto;
            info.Initialize(effectType, false, true, true, new IntParameter[] {
                new IntParameter(LanguageItem.Height, 6, 1, 20, LanguageItem.Percent, "")
            }, new BoolParameter[] { 
                new BoolParameter(LanguageItem.Format, true,  LanguageItem.Square)
            });

            mcGradient.Count = 3;
            mcGradient.SetColor(0, Color.White);
            mcGradient.SetColor(1, Color.White);
            mcGradient.SetColor(2, Color.FromArgb(224,224,224));
            mcGradient.Angle = 90;
        }

        #region IFilter Members

        public override void Init() {
            InitAllParams();
        }

        public override IFilter Clone() { return base.Clone(new PolaroidPhoto()); }

        #endregion

        public override int GetParamCount() {
            return 24;
        }
        public override int GetParamMainIndex() {
            return 5;
        }
        /// <summary>
        /// Indices 0 to 11 give square format with Int1 from 1 to 12. Indices 12 to 23 repeat those
        /// heights without square cropping. Main index 5 is Int1 6 in square format, which matches
        /// the defaults.
        /// </summary>
        public override void SetParam(int index) {
            if (index < 12) {
                info.Int1 = 1 + index;
                info.Bool1 = true;
            } else {
                info.Int1 = 1 + (index - 12);
                info.Bool1 = false;
            }
        }
        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        private MCGradient mcGradient=new MCGradient();
        public PolaroidPhoto(){
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg) {
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap imgRect = null;

            // Square mode crops the centered square of side min(width, height), after which width
            // and height both hold that side.
            if (info.Bool1 && width != height) {
                height = width = System.Math.Min(width, height);
                imgRect = MyImage.Clone(srcImg, new Rectangle((srcImg.Width - width) / 2, (srcImg.Height - width) / 2, width, width));
            }

            // The side border is 1/40 of width plus height, with a minimum of 1. The bottom strip
            // is border times (Int1+1)/2 deep. For example, 600×600 gives border 30, and Int1 6
            // gives borderDown 3, so a 660×720 canvas with a 90-pixel bottom strip.
            int border = System.Math.Max(1, (width + height) / 40);
            int borderDown = (info.Int1 + 1) / 2;
            Bitmap imgResult = MyImage.NewImage(srcImg, width + 2 * border, height + border + border * borderDown, Color.White);
            Graphics gcResult = Graphics.FromImage(imgResult);
            gcResult.SmoothingMode = SmoothingMode.None;
            // The gradient fills only the bottom strip. White is then painted over everything
            // above it, overlapping the strip by one pixel.
            mcGradient.Draw(gcResult, new RectangleF(0, imgResult.Height - border * borderDown, imgResult.Width, border * borderDown));
            gcResult.FillRectangle(Brushes.White, 0, 0, imgResult.Width, imgResult.Height - border * borderDown + 1);
            gcResult.SmoothingMode = SmoothingMode.None;
            // The source rectangle starts at 0,0 of the cropped square, or of the whole source
            // when no crop was made, and is drawn at the border offset.
            gcResult.DrawImage(imgRect==null ? srcImg : imgRect, new Rectangle(border, border, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
            gcResult.Dispose(); 
            gcResult = null;
            Utility.DisposeImage(ref imgRect);

            return imgResult;
        }
    }
}
