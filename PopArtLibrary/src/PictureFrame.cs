/*
 * Puts an image inside one of FRAME_COUNT decorative frames built from embedded picture resources.
 * GetFrame assembles each frame index once from eight pieces and caches a landscape and a portrait
 * version of it. Apply picks the version matching the source orientation and uses the piece sizes
 * in pic to scale the frame so its opening matches the source. When no frame is returned, Apply
 * falls back to a copy of the source.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using RenleZa;

namespace PopArtLibrary
{
    public class PictureFrame : Filter
    {
        #region Initialize

        public override void Init()
        {
            effectType = EffectType.PictureFrame;
            info.Initialize(effectType, false, true, true,
                        new IntParameter(LanguageItem.Type, 0, 0, FRAME_COUNT - 1, LanguageItem.Frame_));
        }

        public override IFilter Clone()
        {
            return base.Clone(new PictureFrame());
        }

        #endregion

        #region Params

        public override int GetParamCount()
        {
            return FRAME_COUNT;
        }

        public override void SetParam(int index)
        {
            info.Int1 = index;
        }

        #endregion

        /// <summary>
        /// Sizes the pic and frames arrays when an instance is created, so changing it later leaves
        /// existing arrays at their old size.
        /// </summary>
        public static int FRAME_COUNT = 33;

        /// <summary>
        /// Eight pieces per frame: 0, 1 and 2 are the top row from left to right, 3 and 4 the left
        /// and right middle, and 5, 6 and 7 the bottom row.
        /// </summary>
        Bitmap[,] pic = new Bitmap[FRAME_COUNT, 8];
        /// <summary>
        /// For each frame index, slot 0 holds the assembled frame turned landscape and slot 1 holds
        /// it turned portrait. Both stay null until first use.
        /// </summary>
        Bitmap[,] frames = new Bitmap[FRAME_COUNT, 2];

        public PictureFrame()
        {
            for (var i = 0; i < pic.GetLength(0); i++)
            {
                frames[i, 0] = null;
                frames[i, 1] = null;
            }
            Init();
        }

        public int Index { get { return info.Int1; } set { info.Int1 = value; } }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dstImg = null;
            var frame = GetFrame(srcImg.Width, srcImg.Height);
            if (frame != null)
            {
                var index = info.Int1;

                int picww, pichh;
                // Piece 1 is the top middle piece and piece 3 the left middle piece, so the width
                // of one and the height of the other measure the opening. The larger of the two
                // goes to the source's longer side.
                if (srcImg.Width >= srcImg.Height)
                {
                    picww = Math.Max(pic[index, 1].Width, pic[index, 3].Height);
                    pichh = Math.Min(pic[index, 1].Width, pic[index, 3].Height);
                }
                else
                {
                    picww = Math.Min(pic[index, 1].Width, pic[index, 3].Height);
                    pichh = Math.Max(pic[index, 1].Width, pic[index, 3].Height);
                }
                // Scales the border offsets and the whole frame by the source-to-opening ratio,
                // using integer division. Example: opening 400x300, corner piece 50x40, frame
                // 500x380 and source 800x600 give offsets 100 and 80 and a size of 1000x760.
                var iii = (int)(pic[index, 0].Width * srcImg.Width / picww);
                var hhh = (int)(pic[index, 0].Height * srcImg.Height / pichh);
                var wwww = (int)(frame.Width * srcImg.Width / picww);
                var hhhh = (int)(frame.Height * srcImg.Height / pichh);


                // With the example numbers, the frame is resized to 998x758 and the source is
                // drawn at (99,79) at its own pixel size.
                dstImg = new Resize(wwww - 2, hhhh - 2, InterpolationMode.HighQualityBicubic).Apply(frame);
                if (srcImg.HorizontalResolution > 0 && srcImg.VerticalResolution > 0) dstImg.SetResolution(srcImg.HorizontalResolution, srcImg.VerticalResolution);
                var grDst = Graphics.FromImage(dstImg);
                grDst.InterpolationMode = InterpolationMode.NearestNeighbor;

                grDst.DrawImage(srcImg, iii - 1, hhh - 1, srcImg.Width, srcImg.Height);
                grDst.Dispose();
            }
            else
            {
                dstImg = (Bitmap)srcImg.Clone();
            }

            return ApplyBrush(srcImg, dstImg);
        }

        private Bitmap GetFrame(int width, int height)
        {
            var index = info.Int1;
            // Assembles the frame on the first request for this index; later calls reuse the
            // cache.
            if (frames[index, 0] == null)
            {
                for (var i = 0; i < pic.GetLength(1); i++)
                {
                    try
                    {
                        // JPG-GIF
                        var path = "PopArtLibrary.Resources.Frames.WRM" + index + ".pic" + (i + 1) + 
                            (index == 12 || index == 32 ? ".jpg" : ".gif");

                        // Frames 12 and 32 are stored as JPEG and the others as GIF. Piece numbers
                        // in the resource names run from 1 to 8.
                        pic[index, i] = MyImage.FromResource(Assembly.GetExecutingAssembly(), path);
                    }
                    catch (Exception ex)
                    {
                        // A piece that fails to load is reported and left as it is, and the
                        // assembly below is still attempted.
                        MyMsgBox.ErrorBoxDev(ex);
                    }
                }

                var width2 = 0;
                var height2 = 0;

                try
                {
                    for (var i = 0; i < pic.GetLength(1); i++)
                    {
                        // The canvas width is the sum of the top row's piece widths, and its
                        // height the sum of the left column's piece heights.
                        if (i == 0 || i == 1 || i == 2) width2 += pic[index, i].Width;
                        if (i == 0 || i == 3 || i == 5) height2 += pic[index, i].Height;
                    }

                    frames[index, 0] = MyImage.NewImage(width2, height2, 180, 180);
                    var gr = Graphics.FromImage(frames[index, 0]);

                    var x = 0;
                    var y = 0;

                    for (var i = 0; i < pic.GetLength(1); i++)
                    {
                        var pic2 = pic[index, i];

                        // Pieces in the right column and bottom row are aligned to the far edge,
                        // so they end flush with the canvas even when their sizes differ.
                        if (i == 0 || i == 3 || i == 5) x = 0;
                        else if (i == 1 || i == 6) x = pic[index, 0].Width;
                        else if (i == 2 || i == 4 || i == 7) x = width2 - pic[index, i].Width;

                        if (i == 0 || i == 1 || i == 2) y = 0;
                        else if (i == 3 || i == 4) y = pic[index, 0].Height;
                        else if (i == 5 || i == 6 || i == 7) y = height2 - pic[index, i].Height;

                        gr.DrawImage(pic2,
                            new Rectangle(x, y, pic2.Width, pic2.Height),
                            0, 0, pic2.Width, pic2.Height, GraphicsUnit.Pixel);
                    }
                    gr.Dispose();

                    frames[index, 1] = (Bitmap)frames[index, 0].Clone();
                    // Once this completes, slot 0 holds the wider or square version and slot 1 the
                    // taller one, whatever shape the assembled frame had.
                    if (frames[index, 0].Width >= frames[index, 0].Height)
                    {
                        frames[index, 1].RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }
                    else
                    {
                        frames[index, 0].RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
            }

            if (width >= height)
            {
                return frames[index, 0];
            }
            else
            {
                return frames[index, 1];
            }
        }
    }
}
