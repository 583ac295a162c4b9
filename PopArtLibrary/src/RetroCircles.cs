/*
 * Paints the image as a retro grid of circles in two colors. Square cells of equal side are first
 * filled with flat shapes, then antialiased circles are drawn over them, with the pattern chosen
 * by List1. The colors come from Color1 and Color2, which RandomColors replaces with one dark and
 * one light PMS color in random order. With Bool2 the canvas is trimmed to whole cells, otherwise
 * it keeps the source size. The drawing goes through ApplyBrush with the source.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary {
    public class RetroCircles : Filter {
        private void InitAllParams() {
            effectType = EffectType.fRetroCircles;
            info.Initialize(effectType, false, true, true, new IntParameter[] {
                new IntParameter(LanguageItem.Columns, 10, 1, 100, LanguageItem.TheGreater,""),
            }, new BoolParameter[] {null, 
                new BoolParameter(LanguageItem.Crop,true,LanguageItem.Custom)
            }, new ColorParameter[] {
                new ColorParameter(Color.FromArgb(183,216,75),LanguageItem.Color1),
                new ColorParameter(Color.FromArgb(32,32,32),LanguageItem.Color2)
            }, new ListParameter[]{
                new ListParameter(LanguageItem.Arrangement,0,0,3,LanguageItem.Disordered,"")
            });

        }

        #region IFilter Members

        public override void Init() {
            InitAllParams();
        }
        /// <summary>
        /// After the general random values are set, Int1 is replaced by a Utility.Rand draw, Bool2
        /// becomes true when a draw exceeds 25, and the colors are drawn again.
        /// </summary>
        public override void RandomValues() {
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 2, 11);
            info.Bool2 = Utility.Rand(rand, 100) > 25;
            RandomColors();
        }
        public override IFilter Clone() { return base.Clone(new RetroCircles()); }

        #endregion

        public override int GetParamCount() {
            return 24;
        }
        public override int GetParamMainIndex() {
            return 4;
        }
        /// <summary>
        /// Presets give 1 to 24 columns, always trimmed. Each call also recolors the filter, so the
        /// colors differ every time a preset is set.
        /// </summary>
        public override void SetParam(int index) {
            info.Int1 = 1 + index;
            info.Bool2 = true;
            RandomColors();
        }

        public RetroCircles() {
            Init();
        }
        public override void RandomColors() {
            if (Utility.Rand(rand, 100) > 50) {
                info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
            } else {
                info.Color1 = ColorSpace.PMS.GetLightColor(rand);
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
            }
        }
        public override Bitmap Apply(Bitmap srcImg) {
            int width = srcImg.Width;
            int height = srcImg.Height;
            int count = info.Int1;
            // The cell side is the width divided by the column count, with a minimum of 1, and
            // wArea is half a cell. For example, width 800, Int1 10 and height 600 give wResult
            // 80, wArea 40 and heigh 7 rows.
            int wResult = Math.Max(1, width / count);
            int wArea = Math.Max(1, wResult / 2);
            int heigh = Math.Max(1, height / wResult);

            Bitmap imgResult;
            // The trimmed canvas is count×wResult by heigh×wResult, which is 800×560 in the
            // example. The partial last row therefore falls off the image.
            if (info.Bool2) {
                imgResult = MyImage.NewImage(srcImg, count * wResult, heigh * wResult, info.Color1);
            }else imgResult = MyImage.NewImage(srcImg, info.Color1);


            Graphics gcResult = Graphics.FromImage(imgResult);
            gcResult.SmoothingMode = SmoothingMode.None;

            SolidBrush bLight = new SolidBrush(info.Color1);
            SolidBrush bDark = new SolidBrush(info.Color2);
            int i, j;
            // Cells are drawn while their left or top edge is inside the source, so a partial last
            // cell is still drawn wherever the canvas reaches it.
            for (i = 0; i * wResult < width; i++) {
                for (j = 0; j * wResult < height; j++) {
                    // Main cells are every even row when List1 is 0, and otherwise a checkerboard
                    // of cells where i+j is even.
                    if (info.List1 == 0 && (j % 2) == 0 || ((i + j) % 2) == 0 && info.List1 != 0) {
                        gcResult.FillRectangle(bDark, i * wResult, j * wResult, wResult, wResult);
                        // In the square pass, List1 0 and 3 split the cell into halves, List1 2
                        // draws two diagonal quarter squares, and List1 1 leaves only the full
                        // dark fill on main cells. The +1 on the second quarter covers odd sides:
                        // wResult 81 gives wArea 40, and a quarter starting at 40 with width 41
                        // reaches 81.
                        if (info.List1 == 0 || info.List1 == 3) gcResult.FillRectangle(bLight, i * wResult, j * wResult, wArea, wResult);
                        else if (info.List1 == 2) {
                            gcResult.FillRectangle(bLight, i * wResult, j * wResult, wArea, wArea);
                            gcResult.FillRectangle(bLight, i * wResult + wArea, j * wResult + wArea, wArea + 1, wArea + 1);
                        }
                    } else {
                        if (info.List1 == 0 || info.List1 == 3) gcResult.FillRectangle(bDark, i * wResult, j * wResult, wArea, wResult);
                        else if (info.List1 == 2) {
                            gcResult.FillRectangle(bDark, i * wResult, j * wResult, wArea, wArea);
                            gcResult.FillRectangle(bDark, i * wResult + wArea, j * wResult + wArea, wArea + 1, wArea + 1);
                        }
                    }
                }
            }
            // Main cells get a light circle and other cells a dark one. With List1 0 the left half
            // of each circle is refilled in the other color through a clip, and ResetClip must
            // follow so later fills are unclipped.
            gcResult.SmoothingMode = SmoothingMode.AntiAlias;
            for (i = 0; i * wResult < width; i++) {
                for (j = 0; j * wResult < height; j++) {
                    if (info.List1 == 0 && (j % 2) == 0 || ((i + j) % 2) == 0 && info.List1 != 0) {
                        gcResult.FillEllipse(bLight, i * wResult, j * wResult, wResult, wResult);
                        if (info.List1 == 0) {
                            gcResult.Clip = new Region(new Rectangle(i * wResult, j * wResult, wArea, wResult));
                            gcResult.FillEllipse(bDark, i * wResult, j * wResult, wResult, wResult);
                            gcResult.ResetClip();
                        }
                    } else {
                        gcResult.FillEllipse(bDark, i * wResult, j * wResult, wResult, wResult);
                        if (info.List1 == 0) {
                            gcResult.Clip = new Region(new Rectangle(i * wResult, j * wResult, wArea, wResult));
                            gcResult.FillEllipse(bLight, i * wResult, j * wResult, wResult, wResult);
                            gcResult.ResetClip();
                        }
                    }
                }
            }
            bLight.Dispose(); bLight = null;
            bDark.Dispose(); bDark = null;
            gcResult.Dispose(); gcResult = null;
            return ApplyBrush(srcImg, imgResult);
        }
    }
}
