/*
 * Provides three image filters. PopArtGirls recolours a copy of the threshold image, using each
 * pixel's green value to blend between two palette colours; which pair applies depends on the
 * vertical band the column lies in. Ruminations blends a grayscale copy of the source with a
 * bundled bitmap, stretched to the same size, that acts as a per-channel mask. TomSlaughter draws
 * a clip-art shape, picked by index from a list handed in through SetClipArtItems, as a textured
 * cut-out, a two-tone camera poster or a 3×3 grid of coloured tiles. Its index and the saved name
 * in info.String1 are kept in step with each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RenleZa;


namespace PopArtLibrary
{
    #region PopArtSchmutz

    public class PopArtGirls : VectorThreshold
    {
        public override IFilter Clone()
        {
            return base.Clone(new PopArtGirls(effectType));
        }

        #region Parameter

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // Gives 20 steps from 150 down to 55: index 0 gives 150, index 10 gives 100 and index
            // 19 gives 55.
            info.Int1 = 150 - 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            // Writes info.Int1 so that the returned label shows that step's value; this leaves
            // info.Int1 changed as a side effect.
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        #endregion

        public PopArtGirls(EffectType effectType)
            : base(effectType)
        {
            this.effectType = effectType;

            hasColorPalette = true;
            // Runs the palette setup at construction as well as in Init, so a new instance has the
            // preset colours before Init is ever called.
            InitParams();
        }

        public override void Init()
        {
            base.Init();
            // Runs after base.Init so that the palette set up here is what remains afterwards.
            InitParams();
        }

        private void InitParams()
        {
            Color col;

            info.Color1 = Color.Black;

            // Slot 0 is hidden, so slots 1 to 5 are the colours offered for this effect.
            info.colorPar[0].Hide = true;
            vectorize.TransparentBackground = false;

            // Each branch fills slots 1 to 5 in the same order: background, light, medium, strong
            // light and dark. Any effect type other than Cloth or Hair gets the red set.
            if (effectType == EffectType.PopArtGirlCloth)
            {
                col = Color.FromArgb(88, 54, 26);

                info.colorPar[1] = new ColorParameter(col, LanguageItem.colorBackground);

                col = Color.FromArgb(206, 139, 84);

                info.colorPar[2] = new ColorParameter(col, LanguageItem.lightShades);

                col = Color.FromArgb(108, 65, 31);

                info.colorPar[3] = new ColorParameter(col, LanguageItem.mediumShades);

                col = Color.FromArgb(242, 226, 211);

                info.colorPar[4] = new ColorParameter(col, LanguageItem.strongLight);

                col = Color.FromArgb(59, 36, 18);

                info.colorPar[5] = new ColorParameter(col, LanguageItem.darkTones);
            }
            else if (effectType == EffectType.PopArtGirlHair)
            {
                col = Color.FromArgb(160, 160, 0);

                info.colorPar[1] = new ColorParameter(col, LanguageItem.colorBackground);

                col = Color.FromArgb(255, 255, 64);

                info.colorPar[2] = new ColorParameter(col, LanguageItem.lightShades);

                col = Color.FromArgb(192, 192, 0);

                info.colorPar[3] = new ColorParameter(col, LanguageItem.mediumShades);

                col = Color.FromArgb(255, 255, 206);

                info.colorPar[4] = new ColorParameter(col, LanguageItem.strongLight);

                col = Color.FromArgb(128, 128, 0);

                info.colorPar[5] = new ColorParameter(col, LanguageItem.darkTones);
            }
            else
            {
                col = Color.FromArgb(109, 4, 8);

                info.colorPar[1] = new ColorParameter(col, LanguageItem.colorBackground);

                col = Color.FromArgb(248, 42, 52);

                info.colorPar[2] = new ColorParameter(col, LanguageItem.lightShades);

                col = Color.FromArgb(135, 4, 12);

                info.colorPar[3] = new ColorParameter(col, LanguageItem.mediumShades);

                col = Color.FromArgb(251, 201, 202);

                info.colorPar[4] = new ColorParameter(col, LanguageItem.strongLight);

                col = Color.FromArgb(73, 2, 6);

                info.colorPar[5] = new ColorParameter(col, LanguageItem.darkTones);
            }
        }

        public override unsafe Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language)
        {
            // Emptied on every call, so an export holds only the layer from this run.
            layerInfo.Clear();

            // Works on a copy, so the threshold image passed in is left unchanged.
            Bitmap img1 = (Bitmap)thresholdImg.Clone();

            int width = img1.Width;
            int height = img1.Height;

            // Band edges are given for a reference width of 444 and scaled to the real width. For
            // width 888 the edges fall at x = 120, 228, 372, 660 (888·330/444) and 780
            // (888·390/444). Every edge is derived from width, so the bands are vertical stripes
            // that depend on x alone.
            const int ORIGINAL_SIZE = 444;
            const int ORIGINAL_CUT_X = 60;
            const int ORIGINAL_CUT_Y = 114;
            const int ORIGINAL_ECK = 186;
            const int ORIGINAL_CUT_END = 54;

            int fraktCutX = width * ORIGINAL_CUT_X / ORIGINAL_SIZE;
            int fraktCutY = width * ORIGINAL_CUT_Y / ORIGINAL_SIZE;
            int fraktEckY = width * ORIGINAL_ECK / ORIGINAL_SIZE;
            int fraktHalf = width * (ORIGINAL_SIZE - ORIGINAL_CUT_X - ORIGINAL_CUT_END) / ORIGINAL_SIZE;
            int fraktFull = width * (ORIGINAL_SIZE - ORIGINAL_CUT_END) / ORIGINAL_SIZE;

            BitmapData g1_data = Utility.LockBits(img1, width, height);

            // Bytes left over at the end of each row after 4 bytes per pixel. They are skipped
            // once per row so that ptr1 starts the next row at its first pixel.
            int scanLine = g1_data.Stride - width * 4;

            byte* ptr1 = (byte*)g1_data.Scan0.ToPointer();


            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    #region P O P A R T

                    // The tests use <=, so a column on an edge belongs to the band on its left.
                    // Each band passes its own colour pair; a green value of 0 gives the first
                    // colour and 255 gives the second.
                    if (x <= fraktCutX) //   /     /
                    {
                        GetColor(ptr1, ptr1[1], info.Color2, info.Color3);
                    }
                    else if (x <= fraktCutY)   //   / _     /
                    {
                        GetColor(ptr1, ptr1[1], info.Color6, info.Color4);
                    }
                    else if (x <= fraktEckY)   //   /     /
                    {
                        GetColor(ptr1, ptr1[1], info.Color2, info.Color3);
                    }
                    else if (x <= fraktHalf)   //   /   _ /
                    {
                        GetColor(ptr1, ptr1[1], info.Color6, info.Color5);
                    }
                    else if (x <= fraktFull)    //   / \   /
                    {
                        GetColor(ptr1, ptr1[1], info.Color3, info.Color2);
                    }
                    else   //   /   /
                    {
                        GetColor(ptr1, ptr1[1], info.Color4, info.Color3);
                    }

                    #endregion

                    ptr1 += 4;
                }
                ptr1 += scanLine;
            }

            Utility.UnlockBits(img1, g1_data);

            // When layers are exported outside preview, the result is returned only through
            // layerInfo, at opacity 100, and the method returns null.
            if (exportLayers && !isPreview)
            {
                layerInfo.Add(new LayerInfo(img1, LP.Text(language, LanguageItem.justColorTones), 100));
                return null;
            }

            return img1;
        }

        /// <summary>
        /// The weight g arrives by value, read from dst[1] before the call. Overwriting dst[1]
        /// therefore does not change the blue channel's weight. The blend is worked out in int:
        /// with g = 128, dark.R = 88 and light.R = 206, (127·88 + 128·206)/255 = 147. Channels are
        /// written in memory order, blue at 0, green at 1 and red at 2; alpha is left untouched.
        /// </summary>
        private unsafe void GetColor(byte* dst, byte g, Color dark, Color light)
        {
            // copy into pointer

            dst[2] = (byte)(((0xff - g) * dark.R + g * light.R) / 0xff);
            dst[1] = (byte)(((0xff - g) * dark.G + g * light.G) / 0xff);
            *dst = (byte)(((0xff - g) * dark.B + g * light.B) / 0xff);
        }
    }

    #endregion

    #region Ruminations

    public class Ruminations : Filter
    {
        /// <summary>
        /// Mask bitmap. It is copied when the filter is cloned, and it stays null if the
        /// constructor is given no matching effect type.
        /// </summary>
        private Bitmap bm;

        public override void Init()
        {
        }

        public override IFilter Clone()
        {
            return new Ruminations(effectType, bm == null ? null : (Bitmap)bm.Clone());
        }

        public Ruminations(EffectType effectType, Bitmap img)
        {
            this.effectType = effectType;
            Init();
            bm = img;
        }

        public Ruminations(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
            // Only the three Ruminations types pick a bitmap from MySettings; any other type
            // leaves bm unset.
            if (effectType == EffectType.AceRuminations)
                bm = MySettings.AceRuminations;
            else if (effectType == EffectType.JohnRuminations)
                bm = MySettings.JohnRuminations;
            else if (effectType == EffectType.JapRuminations)
                bm = MySettings.JapRuminations;
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            // The copy is wiped to white, so in the loop below ptr1 reads 255 in every channel.
            Bitmap dstImg = (Bitmap)srcImg.Clone();

            Graphics g1 = Graphics.FromImage(dstImg);
            g1.Clear(Color.White);
            g1.Dispose();

            // The mask is stretched to the source size so that the three buffers match pixel for
            // pixel.
            Filter f = new Resize(width, height, InterpolationMode.HighQualityBicubic);
            Bitmap resizedImg = f.Apply(bm);
            f.Dispose();

            Bitmap greyImg = new Grayscale(95).Apply(srcImg);

            BitmapData g1_data = Utility.LockBits(dstImg, width, height);
            BitmapData g2_data = Utility.LockBits(greyImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData g3_data = Utility.LockBits(resizedImg, width, height, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // One padding value advances all three pointers, which requires the three locked
            // buffers to share a stride.
            int scanLine = g2_data.Stride - width * 4;

            byte* ptr1 = (byte*)g1_data.Scan0.ToPointer();
            byte* ptr2 = (byte*)g2_data.Scan0.ToPointer();
            byte* ptr3 = (byte*)g3_data.Scan0.ToPointer();


            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // With mask value t per channel, the result is ((255 − t)·grey + t·255)/255,
                    // because the destination is white. So t = 0 gives the grey value, t = 255
                    // gives white, and t = 128 over grey 100 gives 178.
                    ptr1[2] = (byte)(((0xFF - ptr3[2]) * ptr2[2] + ptr3[2] * ptr1[2]) / 0xFF);
                    ptr1[1] = (byte)(((0xFF - ptr3[1]) * ptr2[1] + ptr3[1] * ptr1[1]) / 0xFF);
                    ptr1[0] = (byte)(((0xFF - ptr3[0]) * ptr2[0] + ptr3[0] * ptr1[0]) / 0xFF);

                    ptr1 += 4;
                    ptr2 += 4;
                    ptr3 += 4;
                }
                ptr1 += scanLine;
                ptr2 += scanLine;
                ptr3 += scanLine;
            }

            Utility.UnlockBits(dstImg, g1_data);
            greyImg.UnlockBits(g2_data);
            Utility.UnlockBits(resizedImg, g3_data);

            Utility.DisposeImage(ref greyImg);
            Utility.DisposeImage(ref resizedImg);

            // The blended image is passed with the source to ApplyBrush, and its result is what
            // this filter returns.
            return ApplyBrush(srcImg, dstImg);
        }
    }

    #endregion

    #region TomSlaughter
    public class TomSlaughter : Filter
    {
        /// <summary>
        /// Set from outside. A copy made by the copy constructor shares the same list object.
        /// </summary>
        private List<ClipArtItem> clipArtItems;
        public int clipIndex = 0;

        public override void Init()
        {
            // Takes its value from ClipArtName, which returns the current info.String1, synced to
            // clipIndex when items are present.
            info.stringPar[0] = new StringParameter(ClipArtName);

            info.Initialize(effectType, true, true, false);
        }

        public override void AfterOpen()
        {
            // Restores the index from the saved name. When no item's "fontFamily character"
            // matches exactly, clipIndex keeps its previous value.
            ClipArtName = info.String1;
        }

        public override void RandomValues()
        {
            if (clipArtItems != null)
            {
                // Draws a new index only once items exist; the setter clamps it and updates the
                // saved name.
                ClipArtIndex = Utility.Rand(rand, clipArtItems.Count);
            }
        }

        public override IFilter Clone()
        {
            return new TomSlaughter(this);
        }

        #region Parameter

        public override int GetParamCount()
        {
            return 60;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            // Stored without clamping while no items are set. clipIndex must be inside the item list
            // before Apply, since the drawing code indexes the list directly. With items, the saved
            // name follows the index.
            clipIndex = index;
            SetClipIndex(index);
        }

        #endregion

        /// <summary>
        /// Shared drawing objects. Camera and DrawHats set the brush colours before every fill, and
        /// the pen keeps the black it was created with.
        /// </summary>
        SolidBrush brush1 = new SolidBrush(Color.Black);
        SolidBrush brush2 = new SolidBrush(Color.White);
        Pen pen = new Pen(Color.Black, 5);

        public TomSlaughter(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        public TomSlaughter(TomSlaughter tomSlaughter)
        {
            this.effectType = tomSlaughter.effectType;
            clipArtItems = tomSlaughter.clipArtItems;
            // The index is copied before Init, so the name Init stores reflects the copied index.
            // The getter clamps it against the shared list.
            ClipArtIndex = tomSlaughter.ClipArtIndex;
            Init();
        }

        public static bool IsTomSlaughter(EffectType type)
        {
            // Both hat types, the three camera types and both cut-out types count as this filter,
            // seven types in all.
            if (type == EffectType.TomSlaughterHat1
                || type == EffectType.TomSlaughterHat2
                || type == EffectType.Camera
                || type == EffectType.CameraCute
                || type == EffectType.CameraGreen
                || type == EffectType.CutOut1
                || type == EffectType.CutOut2)
            {
                return true;
            }
            return false;
        }

        public override void SetClipArtItems(List<ClipArtItem> clipArtItems, int language)
        {
            // Does not re-clamp clipIndex; that is done the next time the index is set or read.
            this.clipArtItems = clipArtItems;
        }

        #region Clip Index & Name

        public int ClipArtIndex
        {
            get
            {
                // Reading the index also clamps it and rewrites info.String1, so a stale index is
                // corrected here.
                SetClipIndex(clipIndex);
                return clipIndex;
            }
            set
            {
                SetClipIndex(value);
            }
        }
        private void SetClipIndex(int index)
        {
            if (clipArtItems != null)
            {
                // Keeps the index within 0 to Count − 1 and stores the item's name as font family,
                // a space and the character.
                clipIndex = Utility.Clamp(index, 0, clipArtItems.Count - 1);
                info.String1 = clipArtItems[clipIndex].fontFamily + " " + clipArtItems[clipIndex].character;
            }
        }

        private string ClipArtName
        {
            get
            {
                // Returns the name synced to clipIndex. With no items it returns info.String1 as
                // it stands.
                SetClipIndex(clipIndex);
                return info.String1;
            }
            set
            {
                if (clipArtItems != null)
                {
                    for (int a = 0; a < clipArtItems.Count; a++)
                    {
                        if (clipArtItems[a].fontFamily + " " + clipArtItems[a].character == value)
                        {
                            clipIndex = a;
                            info.String1 = value;
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Without clip art there is no shape to draw, so the result is an unchanged copy of
            // the source.
            if (clipArtItems == null)
                return (Bitmap)srcImg.Clone();

            if (effectType == EffectType.CutOut1)
            {
                return CutOut1(srcImg);
            }

            if (effectType == EffectType.CutOut2)
            {
                return CutOut2(srcImg);
            }

            if (effectType == EffectType.Camera
                || effectType == EffectType.CameraCute
                || effectType == EffectType.CameraGreen)
            {
                return Camera(srcImg);
            }

            // Hat1, Hat2 and any other type not handled above get the 3×3 tile grid.
            return ApplySlaughter(srcImg);
        }

        private Bitmap CutOut1(Bitmap srcImg)
        {
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(dstImg);
            SolidBrush brush = new SolidBrush(Color.White);
            TextureBrush textureBrush = new TextureBrush(srcImg);

            // The side is divided by 25 in integers, and the result is at least 1. For a 500×400
            // image minSide = 16. The textured frame then starts 16 pixels in, the white panel 32
            // pixels in, and the shape box 48 pixels in.
            float minSide = Math.Max(1, Math.Min(dstImg.Width, dstImg.Height) / 25);
            float wy = minSide;
            GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, 3 * minSide, 3 * wy, dstImg.Width - 6 * minSide, dstImg.Height - 6 * wy, 0);

            g.SmoothingMode = SmoothingMode.None;
            g.Clear(Color.White);
            // TextureBrush tiles the source from the origin. Since the copy has the same size,
            // each filled pixel shows the source pixel at that same position.
            g.FillRectangle(textureBrush, minSide, wy, dstImg.Width - 2 * minSide, dstImg.Height - 2 * wy);

            g.FillRectangle(brush, 2 * minSide, 2 * wy, dstImg.Width - 4 * minSide, dstImg.Height - 4 * wy);
            // Sharp rectangle edges, then an antialiased edge for the shape only.
            g.SmoothingMode = SmoothingMode.AntiAlias;

            g.FillPath(textureBrush, gp);

            g.Dispose();
            brush.Dispose();
            brush = null;
            textureBrush.Dispose();
            textureBrush = null;
            gp.Dispose();
            gp = null;

            return dstImg;
        }

        private Bitmap CutOut2(Bitmap srcImg)
        {
            Bitmap gray = new Grayscale().Apply(srcImg);
            Bitmap img2 = MyImage.NewImage(gray);
            // Unlike CutOut1, this keeps the full shortest side, and the margin is that side
            // divided by 25 as a float. For 400 the margin is 16, and Int1 and Int2 are 4 + 2 = 6
            // while Int3 is 40 + 20 = 60.
            int minSide = Math.Max(1, Math.Min(gray.Width, gray.Height));

            float step = minSide / 25.0f;
            GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, step, step, gray.Width - 2 * step, gray.Height - 2 * step, 0, false, false, false);

            Graphics g2 = Graphics.FromImage(img2);			// Graphics-Objekt des Bildes erhalten
            TextureBrush tb = new TextureBrush(srcImg);
            g2.SmoothingMode = SmoothingMode.AntiAlias;
            // The shape is filled with the colour source on a separate image, so after the shadow
            // step only the shape and its shadow sit on top of the grayscale copy.
            g2.FillPath(tb, gp);
            g2.Dispose();

            DropShadow ds = new DropShadow();
            ds.info.Int1 = 4 + minSide / 200;
            ds.info.Int2 = 4 + minSide / 200;
            ds.info.Int3 = 40 + minSide / 20;
            // Read before Apply, which takes img2 by ref. Drawing at (−p.X, −p.Y) puts the shape
            // back over its place in the grayscale image.
            Point p = ds.OrgImagePosition(img2);
            ds.Apply(ref img2);

            Graphics g = Graphics.FromImage(gray);
            g.DrawImage(img2, -p.X, -p.Y);
            g.Dispose();

            Utility.DisposeImage(ref img2);
            tb.Dispose();
            tb = null;
            gp.Dispose();
            gp = null;

            return gray;
        }

        private Bitmap Camera(Bitmap srcImg)
        {
            // For 600×400 the lower brush band starts at y = 200. The shape box is 60, 40, 480,
            // 320 (a tenth of each side as margin), and the outline width is max(1, 1000/200) = 5.
            int width = srcImg.Width, height = srcImg.Height, half = height / 2;
            Bitmap dstImg = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(dstImg);
            g.SmoothingMode = SmoothingMode.None;
            if (effectType == EffectType.Camera)
            {
                // Each camera type sets its own background, lower band colour and shape fill. The
                // brushes are shared fields, so their colours must be set here before filling.
                g.Clear(Color.FromArgb(0, 118, 190));
                brush1.Color = Color.FromArgb(255, 40, 0);
                brush2.Color = Color.White;
            }
            else if (effectType == EffectType.CameraCute)
            {
                g.Clear(Color.FromArgb(255, 213, 12));
                brush1.Color = Color.FromArgb(255, 61, 25);
                brush2.Color = Color.FromArgb(107, 110, 117);
            }
            else if (effectType == EffectType.CameraGreen)
            {
                g.Clear(Color.FromArgb(44, 206, 133));
                brush1.Color = Color.FromArgb(255, 160, 0);
                brush2.Color = Color.White;
            }

            g.FillRectangle(brush1, 0, half, width, height - half);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            int dx = width / 10;
            int dy = height / 10;
            GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, dx, dy, width - 2 * dx, height - 2 * dy, 0);
            pen.Width = Math.Max(1, (width + height) / 200);
            pen.LineJoin = LineJoin.Round;
            g.FillPath(brush2, gp);
            g.DrawPath(pen, gp);

            gp.Dispose();
            gp = null;

            g.Dispose();
            g = null;

            return dstImg;
        }

        private Bitmap ApplySlaughter(Bitmap srcImg)
        {
            bool maxReached = false;
            // newSize is the size of one tile; the canvas is three tiles wide and three tiles
            // high.
            Size newSize = Utility.MaxImageSize(srcImg.Width, srcImg.Height, 3, 3, out maxReached);

            int width = newSize.Width;
            int height = newSize.Height;

            Bitmap dstImg = MyImage.NewImage(srcImg, 3 * width, 3 * height, Color.White);
            Graphics g = Graphics.FromImage(dstImg);

            Color bg1 = Color.FromArgb(71, 107, 178);
            Color bg2 = Color.FromArgb(205, 205, 205);

            if (effectType == EffectType.TomSlaughterHat1)
            {
                Color bg3 = Color.FromArgb(229, 92, 45);
                Color bg4 = Color.FromArgb(247, 234, 17);

                // Each call fills one tile with the first colour and draws the shape in the second
                // colour. Offsets of 0, width and 2·width across, and 0, height and 2·height down,
                // place the nine tiles.
                DrawHats(g, bg3, bg2, 0, 0, width, height);
                DrawHats(g, bg2, bg3, width, 0, width, height);
                DrawHats(g, Color.FromArgb(132, 204, 193), bg3, 2 * width, 0, width, height);

                DrawHats(g, Color.Black, bg1, 0, height, width, height);
                DrawHats(g, bg4, Color.Black, width, height, width, height);
                DrawHats(g, bg3, Color.FromArgb(178, 178, 178), 2 * width, height, width, height);

                DrawHats(g, bg1, Color.Black, 0, 2 * height, width, height);
                DrawHats(g, Color.FromArgb(234, 152, 34), bg1, width, 2 * height, width, height);
                DrawHats(g, Color.Black, Color.White, 2 * width, 2 * height, width, height);
            }
            else
            {
                Color bg3 = Color.FromArgb(204, 102, 52);
                Color bg4 = Color.FromArgb(246, 221, 98);

                DrawHats(g, Color.Black, bg1, 0, 0, width, height);
                DrawHats(g, Color.FromArgb(143, 191, 152), bg2, width, 0, width, height);
                DrawHats(g, bg4, bg1, 2 * width, 0, width, height);

                DrawHats(g, Color.White, Color.Black, 0, height, width, height);
                DrawHats(g, bg3, Color.White, width, height, width, height);
                DrawHats(g, Color.Black, Color.White, 2 * width, height, width, height);

                DrawHats(g, Color.FromArgb(178, 178, 178), bg1, 0, 2 * height, width, height);
                DrawHats(g, bg4, bg3, width, 2 * height, width, height);
                DrawHats(g, bg1, bg2, 2 * width, 2 * height, width, height);
            }

            g.Dispose();
            g = null;

            return dstImg;
        }

        /// <summary>
        /// Fills the tile without antialiasing, then fills the shape inset by a tenth of the tile
        /// on every side. For w = 300 the shape starts at x + 30 and is 240 wide.
        /// </summary>
        private void DrawHats(Graphics g, Color c1, Color c2, int x, int y, int w, int h)
        {
            try
            {
                g.SmoothingMode = SmoothingMode.None;
                brush1.Color = c1;
                g.FillRectangle(brush1, x, y, w, h);
                g.SmoothingMode = SmoothingMode.AntiAlias;

                int dx = w / 10;
                int dy = h / 10;
                GraphicsPath gp = ShapeProvider.GetGraphicsPath(clipArtItems[clipIndex].gp, x + dx, y + dy, w - 2 * dx, h - 2 * dy, 0);

                brush2.Color = c2;
                g.FillPath(brush2, gp);

                gp.Dispose();
                gp = null;
            }
            catch (Exception ex)
            {
                // The error is reported and then swallowed, so the rest of the grid is still
                // drawn.
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
    }
    #endregion
}
