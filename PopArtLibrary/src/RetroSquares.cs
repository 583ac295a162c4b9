/*
 * Covers the image with a grid of randomly jittered colored squares, each holding a smaller Color1
 * square pushed into one of its four corners. Fill colors cycle through Color2, Color3 and Color4
 * as cells are drawn column by column. The grid is drawn on a copy of the source when Bool1 is
 * set, otherwise on a canvas filled with Color1, and the result goes through ApplyBrush.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PopArtLibrary {
    public class RetroSquares : Filter {
        private void InitAllParams() {
            effectType = EffectType.fRetroSquares;
            info.Initialize(effectType, true, true, true, 
                new IntParameter(LanguageItem.Quantity, 10, 1, 100, LanguageItem.TheGreater,""), null, null, null, 
                new BoolParameter(LanguageItem.Background, false, LanguageItem.White), new BoolParameter(LanguageItem.Corners, true, LanguageItem.Round), null, null,
                new ColorParameter(LanguageItem.Background, Color.FromArgb(208, 46, 69), LanguageItem.Color),
                new ColorParameter(Color.FromArgb(248, 153, 105), LanguageItem.Color1),
                new ColorParameter(Color.FromArgb(0, 168, 163), LanguageItem.Color2),
                new ColorParameter(Color.FromArgb(122, 84, 40), LanguageItem.Color3),
                null, null, null
            );

        }

        #region IFilter Members

        public override void Init() {
            InitAllParams();
        }
        /// <summary>
        /// Bool1 turns on only when a draw exceeds 90, and Bool2 when one exceeds 25. Int1 and all
        /// four colors are also drawn again.
        /// </summary>
        public override void RandomValues() {
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 2, 11);
            info.Bool1 = Utility.Rand(rand, 100) > 90;
            info.Bool2 = Utility.Rand(rand, 100) > 25;
            RandomColors();
        }
        public override IFilter Clone() { return base.Clone(new RetroSquares()); }

        #endregion

        public override int GetParamCount() {
            return 24;
        }

        public override int GetParamMainIndex() {
            return 4;
        }
        /// <summary>
        /// Presets give 1 to 24 columns over a Color1 canvas with round corners, and each call
        /// draws new colors.
        /// </summary>
        public override void SetParam(int index) {
            info.Int1 =  1 + index;
            info.Bool1= false;
            info.Bool2= true;
            RandomColors();
        }

        public RetroSquares() {
            Init();
        }
        /// <summary>
        /// Color1 and Color2 become one dark and one light PMS color in random order. Color3 and
        /// Color4 are drawn separately at random.
        /// </summary>
        public override void RandomColors() {
            if (Utility.Rand(rand, 100) > 50) {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
            } else {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
            }
            info.Color3=ColorSpace.PMS.RandomColor(rand,false);
            info.Color4=ColorSpace.PMS.RandomColor(rand,false);
        }
        public override Bitmap Apply(Bitmap srcImg) {
            int width = srcImg.Width;
            int height = srcImg.Height;
            int count = info.Int1;
            // The cell side leaves room for 15/50 of one rough cell across the width, capped at
            // the image height. For example, width 1000 and Int1 10 give 100 first, then (1000 -
            // 30)/10 = 97.
            float wResult = Math.Max(1f, width / (float)count);
            wResult = Math.Max(1, (width - wResult * 15 / 50) / count);
            if (wResult > height) wResult = height;
            int heigh = (int)Math.Max(1, height / wResult);

            Bitmap imgResult;
            if (info.Bool1) {
                imgResult = (Bitmap)srcImg.Clone();
            } else imgResult = MyImage.NewImage(srcImg, info.Color1);

            Graphics gcResult = Graphics.FromImage(imgResult);
            gcResult.SmoothingMode = SmoothingMode.AntiAlias;
            // Within a 97-pixel cell, the colored square is 67.9, the inner square 40.74,
            // wBorderHorizontal 14.55 and the jitter range about 10.9. leftRect and topRect center
            // the whole grid in the image.
            float wWhite = wResult * 35 / 50;
            float wColor = wWhite * 24 / 40;
            // shadowsCorrect and shadowsSize are the two inner-square offsets. Both leave a gap of
            // one tenth of the colored square, on the near or the far side.
            float shadowsCorrect = wWhite/10;
            float shadowsSize = wWhite*9/10-wColor;
            float wBorderHorizontal = (wResult - wWhite) / 2;
            float wRandomRange = wBorderHorizontal*3/4;
            float wBorderVertical = wBorderHorizontal/8;
            float leftRect=wBorderHorizontal/2+(width-count*wResult)/2;
            float topRect = wBorderHorizontal / 2 + (height - heigh * wResult) / 2;

            Color[] clrs = new Color[3];
            clrs[0] = info.Color2;
            clrs[1] = info.Color3;
            clrs[2] = info.Color4;
            int nNum=0;
            // whilteBorder is recolored for each cell to that cell's fill color, so its outline
            // widens the colored square. colBorder keeps Color1 for the inner square.
            Pen whilteBorder = new Pen(Color.White, wBorderHorizontal*3/4);
            Pen colBorder = new Pen(info.Color1, wBorderHorizontal*3/8);
            Pen pen1 = whilteBorder;
            Pen pen2 = colBorder;
            System.Drawing.Drawing2D.LineJoin lineJoin = info.Bool2 ? LineJoin.Round : LineJoin.Miter;
            pen2.LineJoin = pen1.LineJoin = lineJoin;
            SolidBrush solidBrush = new SolidBrush(clrs[0]);
            for (int i = 0; i < count; i++) {
                for (int j = 0; j < heigh; j++) {
                    // nNum counts cells down each column. When the row count is a multiple of 3,
                    // each row therefore keeps one color across all columns.
                    whilteBorder.Color = solidBrush.Color = clrs[nNum % 3];
                    // Each square is offset by wBorderVertical plus a random share of wRandomRange
                    // in each direction.
                    RectangleF rect=new RectangleF(leftRect+i*wResult+wBorderVertical+wRandomRange*Utility.Rand(rand, 100) / 100, topRect + j * wResult + wBorderVertical + wRandomRange * Utility.Rand(rand, 100) / 100, wWhite, wWhite);
                    gcResult.FillRectangle(solidBrush, rect);
                    gcResult.DrawRectangle(whilteBorder, rect.X, rect.Y, rect.Width, rect.Height);
                    solidBrush.Color = info.Color1;

                    rect.Width = rect.Height = wColor;
                    // k picks which of the four offset pairs places the inner square, and so which
                    // corner it sits in.
                    int k=Utility.Rand(rand, 4);
                    if (k == 0) {
                        rect.X += shadowsCorrect;
                        rect.Y += shadowsCorrect;
                    } else if (k == 1) {
                        rect.X += shadowsCorrect;
                        rect.Y += shadowsSize;
                    } else if (k == 2) {
                        rect.X += shadowsSize;
                        rect.Y += shadowsCorrect;
                    } else if (k == 3) {
                        rect.X += shadowsSize;
                        rect.Y += shadowsSize;
                    }
                    gcResult.FillRectangle(solidBrush, rect);
                    gcResult.DrawRectangle(colBorder, rect.X, rect.Y, rect.Width, rect.Height);
                    nNum++;
                }
            }
            gcResult.Dispose(); gcResult = null; 
            return ApplyBrush(srcImg, imgResult);
        }
    }
}
