/*
 * Holds two image effects. FrameBrush builds a fill layer: a flat colour, a tiled image, another
 * filter's output or the source itself. It blends that layer with the source through a mask picked
 * by info.List1, optionally pads the result with a coloured frame, and hands it to ApplyBrush.
 * Masks are loaded on first use and cached in the mask array until Dispose. RandomImage composes a
 * picture from two InsideCircles passes and a Waves distortion. It keeps those sub-filters between
 * calls, so repeated Apply calls reuse the same random design until RandomValues clears them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
    public class FrameBrush : Filter
    {
        /// <summary>
        /// One cached mask per selectable brush index from 0 to 41, filled lazily by Apply.
        /// </summary>
        private Bitmap[] mask = new Bitmap[42];
        /// <summary>
        /// Texture used by fill mode 1; the setter disposes the previous bitmap before taking the
        /// new one.
        /// </summary>
        private Bitmap image = null;

        /// <summary>
        /// Filter types offered by the filter-list variant; Apply indexes this with List2 when
        /// online.
        /// </summary>
        private EffectType[] et = null;
        private IFilter filter = null;

        public override void Init()
        {
            // Only the filter variant gets the second list of filter types; the other variants
            // have just the mode, fill colour and mask choice.
            if (effectType == EffectType.FX_FrameBrushFilter)
            {
                et = LP.BrushEffectTypes();
                info.Initialize(effectType, false, true, true,
                    new IntParameter(LanguageItem.Brush, 2, 0, 3, LanguageItem.BrushMethod, "", true), null, null, null, null, null,
                    null, null, null, null, null, null,
                    new ColorParameter(LanguageItem.Fill, Color.White, LanguageItem.Select_color_fill), null, null, null, null, null,
                    new ListParameter(LanguageItem.Brush, 0, 0, 42, LanguageItem.Choose_brush, ""),
                    new ListParameter(LanguageItem.Filter, 1, LanguageItem.Select_filter, "", et), null);
            }
            else
            {
                info.Initialize(effectType, false, true, true,
                    new IntParameter(LanguageItem.Brush, 0, 0, 3, LanguageItem.BrushMethod, "", true), null, null, null,
                    new ColorParameter(LanguageItem.Fill, Color.White, LanguageItem.Select_color_fill), null,
                    new ListParameter(LanguageItem.Brush, 0, 0, 42, LanguageItem.Choose_color, ""));
            }
            // A zero frame size means Apply adds no border.
            frameWidth = 0;
            frameHeight = 0;
        }
        public override void Dispose()
        {
            base.Dispose();
            // Cached masks are disposed only here, so they stay loaded for the filter's lifetime.
            if (mask != null)
            {
                for (int i = 0; i < mask.Length; i++)
                    Utility.DisposeImage(ref mask[i]);
            }
        }
        public override RenleZa.IFilter Clone()
        {
            return Clone(new FrameBrush(effectType));
        }

        public override int GetParamCount()
        {
            return 42;
        }
        public override void SetParam(int index)
        {
            info.List1 = index;
        }

        public FrameBrush(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }
        public FrameBrush(EffectType effectType, int ix)
        {
            this.effectType = effectType;
            Init();
            // Same as the other constructor, but starts on mask ix.
            info.List1 = ix;
        }
        public RenleZa.IFilter Filter
        {
            get { return filter; }
            set { filter = value; }
        }
        public Bitmap Image
        {
            get { return image; }
            set
            {
                try
                {
                    Utility.DisposeImage(ref image);
                    image = value;
                }
                catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
            }
        }
        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            int index = info.List1;
            // Each mask loads once per index; if loading fails, an unchanged copy of the source is
            // returned.
            if (mask[index] == null)
                mask[index] = Settings.GetMaskFile(index);
            if (mask[index] == null)
                return MyImage.Clone(srcImg);
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap tempImg = null;
            // Online, the BW variant is forced to colour fill, and the filter variant builds its
            // inner filter from the chosen type and forces filter mode. An unknown type returns a
            // copy of the source.
            if (isOnline)
            {
                if (effectType == EffectType.FX_FrameBrushBW)
                {
                    info.Int1 = 0;
                }
                else if (effectType == EffectType.FX_FrameBrushFilter)
                {
                    FilterCollection fs = new FilterCollection();
                    filter = fs.GetFilter(et[info.List2]);
                    if (filter == null)
                        return (Bitmap)srcImg.Clone();
                    filter.IsOnline(true);
                    filter.ServerPath(serverPath);
                    info.Int1 = 2;
                }
            }
            // Int1 selects the fill layer: 0 colour, 1 tiled image, 2 filter output, 3 the source
            // itself. Mode 1 without an image, or mode 2 without a filter, falls through to the
            // colour fill.
            if (info.Int1 == 0)
                tempImg = MyImage.NewImage(srcImg, info.Color1);
            else if (info.Int1 == 1 && image != null)
            {
                tempImg = (Bitmap)srcImg.Clone();
                Graphics g = Graphics.FromImage(tempImg);
                TextureBrush brush = new TextureBrush(image);
                g.FillRectangle(brush, 0, 0, width, height);
                g.Dispose();
                brush.Dispose();
                brush = null;
            }
            else if (info.Int1 == 2 && filter != null)
            {
                tempImg = filter.Apply(srcImg);
                // Filter output of another size is resized to the source so the per-pixel loop
                // lines up.
                if (tempImg != null && (tempImg.Width != width || tempImg.Height != height))
                {
                    Bitmap tempImg2 = new Resize(width, height).Apply(tempImg);
                    Utility.DisposeImage(ref tempImg);
                    tempImg = tempImg2;
                }
            }
            else if (info.Int1 == 3)
                tempImg = (Bitmap)srcImg.Clone();
            else
                tempImg = MyImage.NewImage(srcImg, info.Color1);

            // The mask is scaled to the source size and then locked as 32-bit ARGB below.
            Bitmap m = new Resize(width, height).Apply(mask[index]);

            BitmapData dstData = Utility.LockBits(tempImg, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);
            BitmapData mData = Utility.LockBits(m, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // Padding bytes at the end of each row are derived from the source and applied to all
            // three buffers. The loop therefore relies on them sharing the same 4-byte-per-pixel
            // row layout.
            int stride = srcData.Stride - width * 4;
            byte* srcPix = (byte*)(void*)srcData.Scan0;
            byte* dstPix = (byte*)(void*)dstData.Scan0;//overlay, destination
            byte* mPix = (byte*)(void*)mData.Scan0;//mask

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Bytes are in B, G, R, A order. Mode 3 keeps the source colours and only cuts
                    // alpha to min(255 - mask green, source alpha); a mask green of 200 over an
                    // opaque source gives 55.
                    if (info.Int1 == 3)
                        dstPix[3] = (byte)Math.Min(255 - mPix[1], srcPix[3]);
                    else
                    {
                        // Each channel mixes source and fill by the mask value: 0 keeps the source
                        // and 255 takes the fill. With mask 128, source 200 and fill 0: (127*200 +
                        // 0)/255 = 99.
                        dstPix[2] = (byte)(((255 - mPix[2]) * srcPix[2] + mPix[2] * dstPix[2]) / 255);
                        dstPix[1] = (byte)(((255 - mPix[1]) * srcPix[1] + mPix[1] * dstPix[1]) / 255);
                        dstPix[0] = (byte)(((255 - mPix[0]) * srcPix[0] + mPix[0] * dstPix[0]) / 255);
                        // Alpha is the largest of the source alpha and the three mask channels, so
                        // masked areas stay visible even over a transparent source.
                        dstPix[3] = Math.Max(srcPix[3], Math.Max(mPix[2], Math.Max(mPix[1], mPix[0])));
                    }
                    srcPix += 4;
                    dstPix += 4;
                    mPix += 4;
                }
                srcPix += stride;
                dstPix += stride;
                mPix += stride;
            }
            Utility.UnlockBits(tempImg, dstData);
            Utility.UnlockBits(srcImg, srcData);
            Utility.UnlockBits(m, mData);
            Utility.DisposeImage(ref m);

            if (frameWidth != 0 || frameHeight != 0)
            {
                // The canvas grows by frameWidth on the left and right and frameHeight on the top
                // and bottom, filled with Color1. A 100x80 result with frameWidth 10 and
                // frameHeight 5 becomes 120x90 with the image centred.
                Bitmap bmpFrame = MyImage.NewImage(srcImg, srcImg.Width + 2 * frameWidth, srcImg.Height + 2 * frameHeight, info.Color1);
                Graphics g = Graphics.FromImage(bmpFrame);
                g.DrawImage(tempImg, frameWidth, frameHeight, tempImg.Width, tempImg.Height);
                g.Dispose();
                Utility.DisposeImage(ref tempImg);
                tempImg = bmpFrame;
            }
            return ApplyBrush(srcImg, tempImg);
        }
    }
    public class RandomImage : Filter
    {
        /// <summary>
        /// Sub-filters stay null until the first Apply creates them; later calls reuse them.
        /// </summary>
        private InsideCircles insideCircles1 = null;
        private InsideCircles insideCircles2 = null;
        private Waves wave = null;
        public override void Init()
        {
            effectType = EffectType.FX_RandomImage;
            info.Initialize(effectType, false, false, true);
        }
        public override void RandomColors()
        {
            // Recolours only the sub-filters that have already been created.
            if (insideCircles1 != null)
                insideCircles1.RandomColors();
            if (insideCircles2 != null)
                insideCircles2.RandomColors();
            if (wave != null)
                wave.RandomColors();
        }
        public override void RandomValues()
        {
            // Dropping the sub-filters makes the next Apply generate a fresh random design.
            insideCircles1 = null;
            insideCircles2 = null;
            wave = null;
        }
        public override IFilter Clone()
        {
            return Clone(new RandomImage());
        }


        public RandomImage()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            CheckColor(1);
            Bitmap overlay = null;
            overlay = MyImage.NewImage(srcImg, width, height);

            if (insideCircles1 == null)
            {
                // On the first run, colours and ring count are random, and the size is the image
                // dimension value divided by twice the count. The second InsideCircles reuses that
                // size with its own count.
                Color fillColor1 = ColorSpace.PMS.RandomColor(rand, false);
                Color fillColor2 = ColorSpace.PMS.RandomColor(rand, false);
                int oCount1 = Utility.Rand(rand, 4, 9);
                int sizeOfC = (int)Math.Floor(MyMath.Pythagoras(width, height) / (2 * oCount1));
                insideCircles1 = new InsideCircles(EffectType.FX_InsideCircles, oCount1, sizeOfC, fillColor1, fillColor2);
                oCount1 = Utility.Rand(rand, 9);
                insideCircles2 = new InsideCircles(EffectType.FX_InsideCircles, oCount1, sizeOfC, ColorSpace.PMS.RandomColor(rand, false), ColorSpace.PMS.RandomColor(rand, false));
            }
            else
            {
                // Reused circles are resized to the current image. For 800x600, sqrt(w²+h²) is
                // 1000, so a stored Int1 of 5 gives 1000/10 = 100.
                insideCircles1.info.Int2 = (int)Math.Floor(Math.Sqrt((width * width + height * height)) / (2 * insideCircles1.info.Int1));
                if (insideCircles2 != null)
                    insideCircles2.info.Int2 = insideCircles1.info.Int2;
            }
            // The blank canvas is cleared to the first circles' Color1 before they draw; the
            // second set then draws in place on the same result.
            MyImage.Clear(overlay, insideCircles1.info.Color1);
            Bitmap temp = insideCircles1.Apply(overlay);
            if (insideCircles2 != null)
                insideCircles2.Apply(ref temp);

            if (wave == null)
            {
                // div scales the wave parameters by image area relative to 800x600; a 1600x1200
                // image gives sqrt(4) = 2, doubling each value.
                double div = Math.Sqrt((double)height * width / 800 / 600);
                int a = (int)(Utility.Rand(rand, 20, 100) * div);
                int b = (int)(Utility.Rand(rand, 20, 100) * div);
                int c = (int)(Utility.Rand(rand, 200, 100) * div);
                int d = (int)(Utility.Rand(rand, 200, 100) * div);
                wave = new Waves(a, b, c, d);
            }

            Bitmap dstImg = wave.Apply(temp);            
            // Both intermediate bitmaps are released; only the wave output is returned.
            Utility.DisposeImage(ref overlay);
            Utility.DisposeImage(ref temp);
            return dstImg;
        }
    }
}
