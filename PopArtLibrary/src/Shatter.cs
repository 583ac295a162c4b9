/*
 * Breaks a photo into a grid of square cells with thin lightened grout lines between them, punches
 * cells out to a background colour or transparency and can redraw some cut-out cells as shaped,
 * shifted and tilted fragments. Apply picks the break direction by mirroring or turning the
 * source, runs ApplyEffect in that frame, turns the result back and then uses TurnLayersBack to
 * move exported layers into the original frame. ApplyEffect works in passes over one Graphics:
 * grid lines, a randomised per-cell pass that fills two flag grids, a pass that merges adjacent
 * holes across the grout, and a fragment pass driven by the reveal flags. The inherited rand field
 * and layerInfo list are shared by all passes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class Shatter : Filter, IFilter
    {
        public override IFilter Clone()
        {
            Shatter r = new Shatter();
            return base.Clone(r);
        }

        public override int GetParamCount()
        {
            return 24;
        }

        public override int GetParamMainIndex()
        {
            return 6;
        }

        /// <summary>
        /// Indices 0-11 and 12-23 give the same twelve cell counts, first with fragments (Bool2)
        /// and then without, which is why GetParamCount is 24; e.g. index 3 gives Int1 = 14 with
        /// fragments and index 15 gives Int1 = 14 without.
        /// </summary>
        public override void SetParam(int index)
        {
            if (index < 12)
            {
                info.Int1 = 8 + 2 * (index);
                info.Bool2 = true;
            }
            else
            {
                info.Int1 = 8 + 2 * (index - 12);
                info.Bool2 = false;
            }
        }

        public override string GetParamName(int language, int index)
        {
            // Sets the preset first so the label is built from that index's values; this leaves
            // the filter on that preset.
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 2);
        }

        #region constructor

        public override void Init()
        {
            // As ApplyEffect reads them, Int1 is the column count, Int2 the percentage that places
            // the break-away zone, Bool1 smoothing and tilting, Bool2 fragments, Bool3 transparent
            // holes and Color1 the hole colour.
            effectType = EffectType.Shatter;
            // List1: the side the pieces break away from (the pass runs from the left on the flipped/turned image).
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_ShatterCount, 16, 2, 100, LanguageItem.ShatterX),
                new IntParameter(LanguageItem.DESC_PercentageSize, 40, 0, 100, LanguageItem.Percentage, "%"),
                new BoolParameter(LanguageItem.DrawSmoothBordersToTheShapes, true, LanguageItem.Smoothing),
                new BoolParameter(LanguageItem.DESC_ShatteredBlocks, true, LanguageItem.ShatteredBlocks),
                new BoolParameter(LanguageItem.DESC_Transparent, false, LanguageItem.Transparent),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.Black, LanguageItem.BackgroundColor),
                new ListParameter(LanguageItem.DESC_OOBDirection, 0, LanguageItem.Direction, "", false,
                    LanguageItem.Right, LanguageItem.Left, LanguageItem.Down, LanguageItem.Up));
        }

        public Shatter()
        {
            Init();
        }
        #endregion

        #region member variables

        /// <summary>
        /// Gamma-corrected copies of the source: the lighter one paints the grout lines, the darker
        /// one tints scattered cells left of the break-away zone.
        /// </summary>
        private GammaCorrection lighten = new GammaCorrection(120);
        private GammaCorrection darken = new GammaCorrection(60);

        /// <summary>
        /// Shapes each fragment before it is drawn or exported.
        /// </summary>
        private Cube cube = new Cube();

        #endregion

        #region Apply

        public override Bitmap Apply(Bitmap srcImg)
        {
            // The language only names exported layers; it has no effect on the pixels.
            return Apply(srcImg, LanguageType.Arabic);
        }
        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            Bitmap result = null;
            Bitmap result_rotated = null;
            Bitmap result_rotated2 = null;

            // ApplyEffect makes holes denser as the column index rises, so the source is mirrored
            // or turned to put the chosen side at the high-column end, then turned back with the
            // inverse operation; exported layers get the same inverse through TurnLayersBack.
            if (info.List1 == 0)
            {
                Filter rotate = new RotateFlip(RotateFlipType.RotateNoneFlipX);
                result_rotated = rotate.Apply(srcImg);

                result_rotated2 = ApplyEffect(result_rotated, language);

                Filter rotateBack = new RotateFlip(RotateFlipType.RotateNoneFlipX);
                result = rotateBack.Apply(result_rotated2);
                // The width and height passed are those of the turned frame, because layer
                // positions were measured there.
                TurnLayersBack(RotateFlipType.RotateNoneFlipX, result_rotated2.Width, result_rotated2.Height);
            }
            else if (info.List1 == 1)
            {
                result = ApplyEffect(srcImg, language);
            }
            else if (info.List1 == 2)
            {
                Filter rotate = new RotateFlip(RotateFlipType.Rotate90FlipNone);
                result_rotated = rotate.Apply(srcImg);

                result_rotated2 = ApplyEffect(result_rotated, language);

                Filter rotateBack = new RotateFlip(RotateFlipType.Rotate270FlipNone);
                result = rotateBack.Apply(result_rotated2);
                TurnLayersBack(RotateFlipType.Rotate270FlipNone, result_rotated2.Width, result_rotated2.Height);
            }
            else if (info.List1 == 3)
            {
                Filter rotate = new RotateFlip(RotateFlipType.Rotate270FlipNone);
                result_rotated = rotate.Apply(srcImg);

                result_rotated2 = ApplyEffect(result_rotated, language);

                Filter rotateBack = new RotateFlip(RotateFlipType.Rotate90FlipNone);
                result = rotateBack.Apply(result_rotated2);
                TurnLayersBack(RotateFlipType.Rotate90FlipNone, result_rotated2.Width, result_rotated2.Height);
            }

            // Only the intermediate bitmaps are released; the returned result belongs to the
            // caller.
            Utility.DisposeImage(ref result_rotated);
            Utility.DisposeImage(ref result_rotated2);
            return result;
        }

        /// <summary>
        /// Exported layers lie in the w x h frame that ApplyEffect drew in; this turns their
        /// bitmaps and places back with the image. A mirrored piece turns the other way.
        /// </summary>
        private void TurnLayersBack(RotateFlipType type, int w, int h)
        {
            Filter turn = new RotateFlip(type);
            for (int i = 0; i < layerInfo.Count; i++)
            {
                LayerInfo layer = layerInfo[i];
                RectangleF r = layer.Selection;
                // Each case maps the layer rectangle's top-left into the new frame: mirroring
                // measures x from the right edge, so with w = 800 a layer spanning x 100-150 lands
                // at x 650; undoing a 90-degree turn gives (r.Y, w - r.Right), and undoing a
                // 270-degree turn gives (h - r.Bottom, r.X).
                PointF p = type == RotateFlipType.RotateNoneFlipX ? new PointF(w - r.Right, r.Y)
                    : type == RotateFlipType.Rotate270FlipNone ? new PointF(r.Y, w - r.Right) : new PointF(h - r.Bottom, r.X);
                // The entry is replaced first and its old bitmap disposed afterwards; mirroring
                // reverses a tilt, so the angle's sign flips.
                layerInfo[i] = new LayerInfo(turn.Apply(layer.bm), layer.name, (int)p.X, (int)p.Y,
                    type == RotateFlipType.RotateNoneFlipX ? -layer.angle : layer.angle, layer.opacity);
                layer.bm.Dispose();
            }
        }

        private Bitmap ApplyEffect(Bitmap srcImg, LanguageType language)
        {
            // Layers are rebuilt on each run so layers from a previous image never carry into this
            // one.
            layerInfo.Clear();
            int srcWidth = srcImg.Width;
            int srcHeight = srcImg.Height;

            cube.info.Bool1 = true;  // for shape

            Bitmap result = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(result);
            g.SmoothingMode = SmoothingMode.None;            

            int blockCountX = info.Int1;
            // t is the cell size in pixels, never below 8, and edge is the grout width, at least
            // 2; e.g. 800x600 with Int1 = 16 gives t = 50 and edge = 3, with 13 rows and 17
            // columns after the extra row and column, so the grid also covers the right and bottom
            // remainders.
            float t = Math.Max(8.0f, (float)srcWidth / blockCountX);

            int edge = Math.Max(2, (int)(t / 14));

            int blockCountY = 1 + (int)(srcHeight / t);
            blockCountX++;

            // The gamma copies are source-sized, so a TextureBrush made from one paints the
            // matching source content wherever it fills, just lighter or darker.
            Bitmap lightImg = lighten.Apply(srcImg);
            Bitmap darkImg = darken.Apply(srcImg);

            // edge color algorithm
            TextureBrush textureBrush = new TextureBrush(lightImg);
            // Holes use this background colour unless Bool3 makes them transparent (see
            // DrawBlackHole).
            SolidBrush solidBrush = new SolidBrush(info.Color1);

            for (int xx = 0; xx < Math.Max(blockCountX, blockCountY); xx++)
            {
                // Grid lines are painted with the lightened (gamma 120) copy of the source. Both
                // lines use xx, which runs to the larger of the column and row counts so they reach
                // the bottom as well as the right.
                g.FillRectangle(textureBrush, xx * t, 0, edge, srcHeight);
                g.FillRectangle(textureBrush, 0, xx * t, srcWidth, edge);
            }

            textureBrush.Dispose();
            // Swaps to the darkened copy for the tinted cells of the left zone.
            textureBrush = new TextureBrush(darkImg);

            // removeBlock marks every hole so the merge pass can join neighbours; blockReveal
            // marks holes whose content is redrawn later as a fragment.
            bool[,] blockReveal = new bool[blockCountX, blockCountY];
            bool[,] removeBlock = new bool[blockCountX, blockCountY];
            
            // Columns past revealIndex form the break-away zone, split into quarters by
            // revealBlockCount; continuing the example, Int2 = 40 gives revealIndex = 40 * 17 /
            // 100 = 6 and revealBlockCount = 11, so the quarter boundaries fall at columns 8, 11
            // and 14.
            int revealIndex = info.Int2 * blockCountX / 100;
            int revealBlockCount = blockCountX - revealIndex;

            for(int x = 0; x < blockCountX; x++)
            {
                for (int y = 0; y < blockCountY; y++)
                {
                    blockReveal[x, y] = false;
                    removeBlock[x, y] = false;

                    if (x > revealIndex)
                    {                        
                        // Checked from the far quarter inward, each tier needs a higher draw
                        // nearer revealIndex (above 50, 60, 70, then 80 anywhere in the zone); a
                        // far cell that misses one tier still gets the later, stricter draws, so
                        // holes thin out toward the intact side.
                        if (x >= revealIndex + 3 * revealBlockCount / 4 && Utility.Rand(rand, 100) > 50)
                        {
                            DrawBlackHole(g, solidBrush, result, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                            removeBlock[x, y] = true;
                        }
                        else if (x >= revealIndex + 2 * revealBlockCount / 4 && Utility.Rand(rand, 100) > 60)
                        {
                            DrawBlackHole(g, solidBrush, result, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                            removeBlock[x, y] = true;
                        }
                        else if (x >= revealIndex + revealBlockCount / 4 && Utility.Rand(rand, 100) > 70)
                        {
                            DrawBlackHole(g, solidBrush, result, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                            removeBlock[x, y] = true;
                        }
                        else if (Utility.Rand(rand, 100) > 80)
                        {
                            DrawBlackHole(g, solidBrush, result, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                            removeBlock[x, y] = true;
                        }

                        else if (x > 0 && !blockReveal[x - 1, y] && y > 0 && !blockReveal[x, y - 1] && y < blockCountY - 1 && !blockReveal[x, y + 1])
                        {
                            if (info.Bool2)
                            {
                                // With fragments on, a candidate is revealed on a draw above 20
                                // and always in the outer half of the zone; continue skips the
                                // block export, since the fragment pass handles that cell.
                                if (Utility.Rand(rand, 100) > 20 || x >= revealIndex + 2 * revealBlockCount / 4)
                                {
                                    DrawBlackHole(g, solidBrush, result, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                                    removeBlock[x, y] = true;
                                    blockReveal[x, y] = true;
                                    continue;
                                }
                            }

                            // When exporting layers outside preview, an unrevealed candidate is
                            // cut out and its untouched source cell is exported as a numbered
                            // block layer at the cell's position; a failed clone leaves the hole
                            // without a layer.
                            if (info.ExportAsLayers && exportLayers && isPreview == false)
                            {
                                DrawBlackHole(g, solidBrush, result, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                                removeBlock[x, y] = true;

                                try
                                {
                                    Bitmap img = MyImage.Clone(srcImg, new RectangleF((x * t), (y * t), t, t));
                                    if (img != null)
                                        layerInfo.Add(new LayerInfo(img, LP.Text((int)language, LanguageItem.Block) + (layerInfo.Count + 1).ToString(),
                                            (int)(x * t), (int)(y * t), 0.0f, 100));
                                }
                                catch
                                {

                                }
                                
                            }
                        }
                    }
                    else
                    {
                        // Left of revealIndex the picture stays mostly intact: only its last
                        // quarter gets occasional holes, and dark-tinted cells grow rarer further
                        // left (draw thresholds 80, 85, 90, 95).
                        if (x >= 3 * revealIndex / 4 && Utility.Rand(rand, 100) > 75)
                        {
                            DrawBlackHole(g, solidBrush, result, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                            removeBlock[x, y] = true;
                        }
                        else if (x >= 3 * revealIndex / 4 && Utility.Rand(rand, 100) > 80)
                        {
                            g.FillRectangle(textureBrush, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                        }
                        else if (x >= 2 * revealIndex / 4 && Utility.Rand(rand, 100) > 85)
                        {
                            g.FillRectangle(textureBrush, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                        }
                        else if (x >= revealIndex / 4 && Utility.Rand(rand, 100) > 90)
                        {
                            g.FillRectangle(textureBrush, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                        }
                        else if (Utility.Rand(rand, 100) > 95)
                        {
                            g.FillRectangle(textureBrush, (x * t) + edge, (y * t) + edge, t - edge, t - edge);
                        }
                    }
                }
            }

            // Holes are inset by edge inside each cell, so this pass paints the grout strips
            // between removed neighbours, along the image's left and top borders and at corners
            // where four cells are all removed; e.g. removed cells (2,3) and (3,3) get the strip
            // at x = 3t, edge wide, between them.
            for (int xx = 0; xx < blockCountX; xx++)
            {
                for (int yy = 0; yy < blockCountY; yy++)
                {
                    if (removeBlock[xx, yy])
                    {
                        if (xx == 0 && yy == 0)
                            DrawBlackHole(g, solidBrush, result, 0, 0, edge, edge);

                        if (xx == 0)
                            DrawBlackHole(g, solidBrush, result, 0, (yy * t) + edge, edge, t - edge);
                        if (xx == 0 && yy < blockCountY - 1 && removeBlock[xx, yy + 1])
                            DrawBlackHole(g, solidBrush, result, 0, (yy * t) + t, edge, edge);

                        if (yy == 0)
                            DrawBlackHole(g, solidBrush, result, (xx * t) + edge, 0, t - edge, edge);
                        if (yy == 0 && xx < blockCountX - 1 && removeBlock[xx + 1, yy])
                            DrawBlackHole(g, solidBrush, result, (xx * t) + t, 0, edge, edge);

                        if (xx < blockCountX - 1 && removeBlock[xx + 1, yy])
                            DrawBlackHole(g, solidBrush, result, (xx * t) + t, (yy * t) + edge, edge, t - edge);
                        if (yy < blockCountY - 1 && removeBlock[xx, yy + 1])
                            DrawBlackHole(g, solidBrush, result, (xx * t) + edge, (yy * t) + t, t - edge, edge);

                        if (xx < blockCountX - 1 && yy < blockCountY - 1 && removeBlock[xx + 1, yy] && removeBlock[xx, yy + 1] && removeBlock[xx + 1, yy + 1])
                            DrawBlackHole(g, solidBrush, result, (xx * t) + t, (yy * t) + t, edge, edge);
                    }
                }
            }

            // Only this pass applies Bool1's antialiasing, so tilted fragments get smooth edges
            // while the earlier rectangles stay crisp.
            if (info.Bool2)
            {
                if(info.Bool1)
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                else
                    g.SmoothingMode = SmoothingMode.None;

                for (int x = 0; x < blockCountX; x++)
                {
                    for (int y = 0; y < blockCountY; y++)
                    {
                        if (blockReveal[x, y])
                        {
                            try
                            {
                                // A draw above 25 shrinks the piece toward about three quarters of
                                // t; otherwise it grows, by up to about 40%; e.g. t = 50 and
                                // rand.Next(34) = 20 gives 50 / 1.2, about 41 px.
                                float pieceSize = t;
                                if (Utility.Rand(rand, 100) > 25)
                                    pieceSize = t / (1.0f + (rand.Next(34) / 100.0f));
                                else if (Utility.Rand(rand, 100) > 50)
                                    pieceSize = t * (1.0f + (rand.Next(20) / 100.0f));
                                else
                                    pieceSize = t * (1.0f + (rand.Next(40) / 100.0f));

                                // The piece is copied from the unaltered source at the cell's
                                // origin, so it shows the content the hole removed; a null copy
                                // skips the cell.
                                Bitmap imgCopy = MyImage.Clone(srcImg, new Rectangle((int)(x * t), (int)(y * t), (int)pieceSize, (int)pieceSize));
                                if (imgCopy == null)
                                    continue;                    
                #region move aside pieces of images

                                // Each fragment lands within one cell of its home; a draw above 95
                                // instead throws it to a random earlier column and row, and since
                                // revealed cells have x and y of at least 1, the bounds passed to
                                // rand.Next are positive.
                                float destX = x * t + rand.Next((int)t);
                                float destY = y * t + rand.Next((int)t);
                                float degree = 0.0f;

                                if (rand.Next(100) > 95)
                                {
                                    destX = rand.Next(x) * t + rand.Next((int)t);
                                    destY = rand.Next(y) * t + rand.Next((int)t);
                                }

                #endregion

                                cube.Apply(ref imgCopy); // make shape of image

                                // draw image
                                if (info.Bool1)
                                {
                                    #region rotate image

                                    // The tilt is -20 plus a random draw, so fragments lean either
                                    // way.
                                    degree = -20 + rand.Next(41);
                                    if (info.ExportAsLayers && exportLayers && isPreview == false)
                                    {
                                        // An exported fragment keeps its bitmap in the layer list,
                                        // so it is not disposed here, and the tilt is stored on
                                        // the layer instead of being drawn.
                                        layerInfo.Add(new LayerInfo(imgCopy, LP.Text((int)language, LanguageItem.Image) + (layerInfo.Count + 1).ToString(),
                                            (int)destX, (int)destY, degree, 100));
                                    }
                                    else
                                    {
                                        MyImage.CloneWithEdge2(ref imgCopy);
                                        // The piece is drawn at 0,0 under the transform
                                        // RotateGraphics sets for the destination rectangle;
                                        // ResetTransform must follow, or later fragments would
                                        // inherit the rotation.
                                        MyMath.RotateGraphics(g, new RectangleF(destX, destY, imgCopy.Width, imgCopy.Height), degree);
                                        g.DrawImage(imgCopy, 0, 0);
                                        g.ResetTransform();
                                        Utility.DisposeImage(ref imgCopy);
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // Without Bool1 the fragments are placed untilted, with degree
                                    // left at 0.
                                    if (info.ExportAsLayers && exportLayers && isPreview == false)
                                    {
                                        layerInfo.Add(new LayerInfo(imgCopy, LP.Text((int)language, LanguageItem.Image) + (layerInfo.Count + 1).ToString(),
                                            (int)destX, (int)destY, degree, 100));
                                    }
                                    else
                                    {
                                        g.DrawImage(imgCopy, destX, destY);
                                        Utility.DisposeImage(ref imgCopy);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            textureBrush.Dispose();
            solidBrush.Dispose();
            g.Dispose();

            Utility.DisposeImage(ref lightImg);
            Utility.DisposeImage(ref darkImg);

            return base.ApplyBrush(srcImg, result);
        }

        /// <summary>
        /// Every hole goes through here: with Bool3 the region is cleared to transparency, grown by
        /// one pixel in width and height; otherwise it is filled with the background brush; a throw
        /// leaves that region as it was.
        /// </summary>
        private void DrawBlackHole(Graphics g, SolidBrush solidBrush, Bitmap dstImg, float x, float y, float w, float h)
        {
            try
            {
                if (info.Bool3)
                    MyImage.MakeTransparent(dstImg, new RectangleF(x, y, w + 1, h + 1));
                else
                    g.FillRectangle(solidBrush, x, y, w, h);
            }
            catch
            {
            }                
        }

        #endregion

    }
}
