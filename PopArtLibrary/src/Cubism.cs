/*
 * Builds a cubist collage. The source is color-shifted by a RedGreenBlue filter, then square tiles
 * cut from that shifted copy are resized, recolored, beveled, sometimes corner-pinned and rotated,
 * and drawn back in random order with random opacity. The helper filters are fields reused for
 * every tile, and Apply rewrites the settings it uses before each of them runs. When layer export
 * is on and the call is not a preview, tiles go into layerInfo instead of being drawn, so the
 * drawn image keeps only the color-shifted background. The finished image passes through
 * ApplyBrush together with the source.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PopArtLibrary {
    public class Cubism : Filter {
        private void InitAllParams() {
            effectType = EffectType.fCubism;
            info.Initialize(effectType, false, true, true,
                new IntParameter(LanguageItem.Size, 8, 2, 100, LanguageItem.TheGreater, "")
            );
            info.ExportAsLayers = true;
        }

        #region IFilter Members

        public override void Init() {
            InitAllParams();
        }

        public override IFilter Clone() { return base.Clone(new Cubism()); }

        #endregion
        public override int GetParamCount() {
            return 24;
        }

        public override int GetParamMainIndex() {
            return 6;
        }
        /// <summary>
        /// The 24 presets set Int1 from 2 to 25 columns. Main preset 6 gives 8, the default column
        /// count.
        /// </summary>
        public override void SetParam(int index) {
            this.info.Int1 = 2 + index;
        }
        public override string GetParamName(int language, int index) {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        /// <summary>
        /// Helper filters are held per instance and reused across tiles and calls. Apply rewrites
        /// the settings it relies on before each use.
        /// </summary>
        private RedGreenBlue redGreenBlue=new RedGreenBlue(5,-5,-20);
        private GammaCorrection gammaCorrection = new GammaCorrection();
        private HSLCorrection hslCorrection = new HSLCorrection();
        private BevelEdges bevelEdges = new BevelEdges();
        private CornerPin cornerPin=new CornerPin();
        public Cubism() {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg) {
            return Apply(srcImg, LanguageType.English);
        }

        public override Bitmap Apply(Bitmap srcImg,LanguageType language) {
            // Clears layers from a previous call, so exported layers belong only to this run.
            layerInfo.Clear();
            #region Background

            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap imgResult = redGreenBlue.Apply(srcImg);
            // Tiles are cut from this copy, so a tile never samples tiles already drawn onto
            // imgResult.
            Bitmap imgBackground = (Bitmap)imgResult.Clone();
            Graphics gcResult = Graphics.FromImage(imgResult);
            gcResult.SmoothingMode = SmoothingMode.AntiAlias;
            gcResult.InterpolationMode = InterpolationMode.Bicubic;
            #endregion

            #region Tiles
            int countColumn = info.Int1;
            // Tile side is the width divided by the column count, with a minimum of 8 pixels. For
            // example, width 800, Int1 8 and height 600 give sizeTile 100 and countLine 1+6 = 7.
            // With the extra column that makes 9 columns, so 63 grid cells.
            float sizeTile = Math.Max(8, width / (float)countColumn);
            int countLine = 1 + (int)(height / sizeTile);
            // The extra column and the extra row create cells past the right and bottom edges.
            // Their tiles are pulled back inside by the clamping below.
            countColumn += 1;
            Point[] items = new Point[countColumn * countLine];
            int i = 0;
            int j, k;
            for (k = 0; k < countColumn; k++)
            {
                for (j = 0; j < countLine; j++)
                {
                    items[i] = new Point(k, j);
                    i++;
                }
            }
            // Shuffling the cell list randomizes the drawing order, so which tiles cover which
            // changes each run.
            MyMath.Shuffle(items, rand);
            for (i = 0; i < items.Length; i++)
            {
                // Any exception while processing one tile is discarded and the loop moves on to
                // the next tile.
                try
                {
                    k = items[i].X;
                    j = items[i].Y;

                    // Each tile grows to between 100% and 199% of the grid size, since
                    // rand.Next(100) gives 0 to 99. x and y shift back by half the growth to stay
                    // centered on the cell, with a floor of 0.
                    float newSizeTile = sizeTile * (100 + rand.Next(100)) / 100f;
                    float x = Math.Max(0, k * sizeTile - (newSizeTile - sizeTile) / 2);
                    float y = Math.Max(0, j * sizeTile - (newSizeTile - sizeTile) / 2);
                    // A tile reaching past the last pixel is moved left or up. A tile still larger
                    // than the image then has a negative coordinate and is skipped.
                    if (x + newSizeTile > imgBackground.Width - 1) x = imgBackground.Width - 1 - newSizeTile;
                    if (y + newSizeTile > imgBackground.Height - 1) y = imgBackground.Height - 1 - newSizeTile;
                    if (x < 0 || y < 0) continue;
                    Bitmap imgTile = MyImage.Clone(imgBackground, new RectangleF(x, y, newSizeTile, newSizeTile));
                    if (imgTile == null) continue;
                    float tileAngle = 0;
                    hslCorrection.info.Int1 = Utility.Rand(rand, -10, 20);
                    hslCorrection.info.Int2= Utility.Rand(rand, -25, 35);
                    hslCorrection.info.Int3 = 0;
                    hslCorrection.Apply(ref imgTile);

                    if (Utility.Rand(rand, 100) > 50)
                    {
                        if(Utility.Rand(rand, 100) > 25)gammaCorrection.info.Int1 = Utility.Rand(rand, 40, 41);
                        else gammaCorrection.info.Int1 = Utility.Rand(rand, 110, 31);
                        gammaCorrection.Apply(ref imgTile);
                    }
                    // Bevel size scales with the tile at one tenth of its side, with a minimum of
                    // 1. A 150-pixel tile gives sizeBox 15.
                    int sizeBox = (int)Math.Max(1, newSizeTile / 10);
                    bevelEdges.info.Int1 = Utility.Rand(rand,sizeBox,sizeBox);
                    bevelEdges.info.Int2 = Utility.Rand(rand, 1, 4);
                    bevelEdges.info.Bool1 = true;
                    bevelEdges.Apply(ref imgTile);
                    if (Utility.Rand(rand, 100) > 25)
                    {
                        // Corner-pin coordinates come from Utility.Rand draws. When a second draw
                        // exceeds 75, corner 1 reuses y0 and corner 3 reuses y1, which keeps that
                        // edge level.
                        int x0= Utility.Rand(rand,2001);
                        int x1 = Utility.Rand(rand, 9000, 1001);
                        int y0 = Utility.Rand(rand,2001);
                        int y1 = Utility.Rand(rand, 8000, 2001);
                        cornerPin.SetPointF(0,x0, y0);
                        cornerPin.SetPointF(1, x1, Utility.Rand(rand, 100) > 75 ? y0 : Utility.Rand(rand, 2001));
                        cornerPin.SetPointF(2, Utility.Rand(rand, 2001), y1);
                        cornerPin.SetPointF(3, Utility.Rand(rand, 8000, 2001), Utility.Rand(rand, 100) > 75 ? y1 : Utility.Rand(rand,8000,2001));
                        cornerPin.info.Bool1 = true;
                        cornerPin.Apply(ref imgTile);
                    }
                    // Opacity is either full (100) or a value from Utility.Rand(rand, 80, 21). A
                    // value of 100 skips the ImageAttributes draw.
                    opacity = Utility.Rand(rand, 100) > 50 ? 100 : Utility.Rand(rand, 80, 21);
                    if (Utility.Rand(rand, 100) > 50)
                    {
                        // rand.Next(21) gives 0 to 20, so the rotation angle runs from -10 to 10
                        // degrees.
                        tileAngle = -10 + rand.Next(21);
                        // In export mode the tile bitmap is handed to layerInfo with its position,
                        // angle and opacity, and it is not disposed here.
                        if (info.ExportAsLayers && exportLayers && !isPreview) 
                            layerInfo.Add(new LayerInfo(imgTile, LP.Text((int)language, LanguageItem.Cubism) + (layerInfo.Count + 1).ToString(), (int)x, (int)y, tileAngle, opacity));
                        else
                        {
                            MyImage.CloneWithEdge2(ref imgTile);
                            // RotateGraphics transforms gcResult around the tile rectangle, so the
                            // tile is drawn at 0,0. ResetTransform must follow so that the next
                            // tile is not drawn with this rotation.
                            MyMath.RotateGraphics(gcResult, new RectangleF(x, y, imgTile.Width, imgTile.Height), tileAngle);
                            if (opacity != 100)
                            {
                                ImageAttributes imageAttributes = MyGraphics.GetImageAttributes(opacity);
                                gcResult.DrawImage(imgTile, new Rectangle(0, 0, imgTile.Width, imgTile.Height), 0, 0, imgTile.Width, imgTile.Height, GraphicsUnit.Pixel, imageAttributes);
                                imageAttributes.Dispose();
                            }
                            else
                                gcResult.DrawImage(imgTile, 0, 0);
                            gcResult.ResetTransform();
                            Utility.DisposeImage(ref imgTile);
                        }
                    } else {
                        if (info.ExportAsLayers && exportLayers && !isPreview)
                            layerInfo.Add(new LayerInfo(imgTile, LP.Text((int)language, LanguageItem.Cubism) + (layerInfo.Count + 1).ToString(), (int)x, (int)y, tileAngle, opacity));
                        else
                        {
                            if (opacity != 100) {
                                using (ImageAttributes imageAttributes = MyGraphics.GetImageAttributes(opacity)) {
                                    gcResult.DrawImage(imgTile, new Rectangle((int)x, (int)y, imgTile.Width, imgTile.Height), 0, 0, imgTile.Width, imgTile.Height, GraphicsUnit.Pixel, imageAttributes);
                                }
                            } else
                                gcResult.DrawImage(imgTile, x, y);
                            Utility.DisposeImage(ref imgTile);
                        }
                    }
                }
                catch { }
            }

            #endregion
            // Only the sampling copy is disposed here. imgResult goes to ApplyBrush along with the
            // source.
            Utility.DisposeImage(ref imgBackground);
            return ApplyBrush(srcImg, imgResult);
        }
    }
}
