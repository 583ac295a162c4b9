/*
 * Scatters many resized, rotated copies of the source photo over a square canvas whose side is the
 * larger source dimension; the canvas is plain, filled with one colour or clouded. Apply builds
 * the background, optionally frames the source, then renders four distorted variants once through
 * the shared bendImage and distortFlag helpers, so the loop only picks among five ready bitmaps.
 * Each copy gets a grid position with jitter, a rotation and a zoom that grows with draw order, so
 * later copies are larger and land on top. With layer export active the copies go into layerInfo
 * instead, and the bare background is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    // 533
    /// <summary>
    /// The PhotosInTheSky effect
    /// </summary>
    public class PhotosInTheSky : Filter
    {
        /// <summary>
        /// Helpers kept for the object's lifetime; Apply rewrites the info fields it changes on
        /// them before each use, so those fields never carry over between calls.
        /// </summary>
        private Clouds clouds = new Clouds(EffectType.Clouds);
        private BendImage bendImage = new BendImage(8, DirectionType.none);
        private DistortFlag distortFlag = new DistortFlag();

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="effectType"></param>
        public PhotosInTheSky(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PhotosInTheSky()
        {
            Init();
        }
        #endregion

        public override void Init()
        {
            effectType = EffectType.photosInTheSky;
            // Int1 is the photo count, Bool1 to Bool3 choose the background and the source frame,
            // Color1 to Color3 feed the clouds and Color4 colours the frame; the cloud defaults
            // are read from the clouds field, which the field initializer has built before Init
            // runs.
            info.Initialize(effectType, false, true, false,
            new IntParameter(LanguageItem.photoCount, 20, 1, 100, LanguageItem.quantity),
                null,
                null,
                null,

                new BoolParameter(LanguageItem.none, false, LanguageItem.randomize),
                new BoolParameter(LanguageItem.isCloudy, false, LanguageItem.isCloudyDescrip),
                new BoolParameter(LanguageItem.frame, true, LanguageItem.frameDescrip),
                null,

                new ColorParameter(LanguageItem.cloudColor1, clouds.Color1, LanguageItem.color1),
                new ColorParameter(LanguageItem.cloudColor2, clouds.Color2, LanguageItem.color2),
                new ColorParameter(LanguageItem.cloudColor3, clouds.Color3, LanguageItem.color3),
                new ColorParameter(LanguageItem.frameColor, Color.White, LanguageItem.frameColorDescrip),
                null,
                null,
                null
            );
            info.ExportAsLayers = true;
        }

        /// <summary>
        /// Make a copy
        /// </summary>
        /// <returns>Returns the copied IFilter object</returns>
        public override IFilter Clone()
        {
            return base.Clone(new PhotosInTheSky());
        }

        /// <summary>
        /// Gets the number of parameter combinations that can be applied to the filter
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamCount()
        {
            return 24;
        }

        /// <summary>
        /// Gets the index of the main Parameter to be used for naming
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamMainIndex()
        {
            return 10;
        }

        /// <summary>
        /// Sets the parameters using values from the index
        /// </summary>
        /// <param name="index">Index to use</param>
        public override void SetParam(int index)
        {
            // Index 0 to 23 gives 10 to 33 photos; Bool1 is cleared so the background is decided
            // by Bool2.
            info.Int1 = 10 + index;
            info.Bool1 = false;
        }

        /// <summary>
        /// Helps generate the HTML content
        /// </summary>
        /// <param name="language">Language to use</param>
        /// <param name="index">Parameter combination index</param>
        /// <returns>Returns the string</returns>
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        /// <summary>
        /// Applies the filter using the default language
        /// </summary>
        /// <param name="srcImg">The Bitmap object to apply the effect to</param>
        /// <returns>Returns the result Bitmap object</returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            return Apply(srcImg, LanguageType.English);
        }

        /// <summary>
        /// Applies the filter using a specified language
        /// </summary>
        /// <param name="srcImg">The Bitmap object to apply the effect to</param>
        /// <param name="language">LanguageType to use</param>
        /// <returns>Returns the result Bitmap object</returns>
        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            layerInfo.Clear();

            int side = Math.Max(srcImg.Width, srcImg.Height);
            Bitmap background = null;
            // Bool1 takes precedence over Bool2; clouds are drawn only when both are false, over a
            // canvas first filled with Color2.
            if (info.Bool1)
            {//white
                background = MyImage.NewImage(srcImg, side, side);
            }
            else if (info.Bool2) {
                background = MyImage.NewImage(srcImg, side, side, info.Color1);
            }
            else {
                background = MyImage.NewImage(srcImg, side, side, info.Color2);
                //cloud
                clouds.info.Int1 = Utility.Clamp(100 + side / 5, 100, 2000);//int, zoom
                clouds.info.Int2 = 40;
                clouds.info.Color1 = info.Color1;
                clouds.info.Color2 = info.Color2;
                clouds.info.Color3 = info.Color3;
                clouds.Apply(ref background);
            }

            Bitmap fromSrc = null;
            Bitmap mainChild = srcImg;
            // Border width is (width + height) / 50 with a minimum of 2, e.g. 28 px for 800x600;
            // fromSrc is disposed at the end, while srcImg, the default mainChild, is left to the
            // caller.
            if (info.Bool3) {//double frame
                int borderSize = Math.Max(2, (srcImg.Width + srcImg.Height) / 50);
                fromSrc = new OutsideFrame(borderSize, borderSize, info.Color4).Apply(srcImg);
                mainChild = fromSrc;
            }

            //cache them
            bendImage.info.Int1 = 12;//2 4 6 8 10 12
            // Landscape sources use bend directions 0 and 1, portrait ones 3 and 2; both bent
            // variants are reused for every copy.
            bendImage.info.List1 = mainChild.Width >= mainChild.Height ? 0 : 3;//topLeft
            Bitmap img_0 = bendImage.Apply(mainChild);
            bendImage.info.List1 =mainChild.Width >= mainChild.Height ? 1 : 2;//topRight
            Bitmap img_1 = bendImage.Apply(mainChild);
            //flag
            distortFlag.info.Int1 = 2;//2 4 6
            distortFlag.info.Bool1 = true;
            distortFlag.info.Int2 = 6;//2 4 6
            // The two flag variants differ in Int2, and Bool3 is set to opposite results of the
            // orientation test.
            distortFlag.info.Bool3 = mainChild.Width < mainChild.Height;
            Bitmap img_2 = distortFlag.Apply(mainChild);//1
            distortFlag.info.Int2 = 2;//2 4 6
            distortFlag.info.Bool3 = mainChild.Width >= mainChild.Height;
            Bitmap img_3 = distortFlag.Apply(mainChild);//2
            Graphics g = Graphics.FromImage(background);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            int count = info.Int1;//how many photos
            //the last image will be displayed alone
            int[] random = MyMath.Shuffle(count, rand);
            float x = 0;
            float y = 0;
            float r = 0;
            float rotation = 0;
            // Positions sit on a grid about sqrt(count) cells wide inside a 10% margin: side 1000
            // and 16 photos give margin 100, region 800, spacing 200.
            float mainMargin = side / 10f;
            float region = side - 2 * mainMargin;
            float delta = (float)Math.Sqrt(info.Int1);
            float spacing = region / delta;
            for (int i = 0; i < count; i++)
            {
                Bitmap small = null;
                int ttt = rand.Next(100);
                // Out of 100: 10 pick the possibly framed source, 25 each pick img_0, img_1 and
                // img_2, and 15 pick img_3.
                if (ttt < 10) small = mainChild;
                else if (ttt < 35) small = img_0;
                else if (ttt < 60) small = img_1;
                else if (ttt < 85) small = img_2;
                else small = img_3;
                int ii = random[i];
                // x wraps along a row while y grows with the unrounded ii*spacing/region, so rows
                // drift downward; in the example ii = 5 gives x = 100 + 200 and y = 100 +
                // 1.25*200, each moved back 22 (spacing/9) and forward by a jitter below 50
                // (spacing/4).
                x = mainMargin + ((int)(ii * spacing) % region) - spacing / 9 + rand.Next(Math.Max(1, (int)(spacing / 4)));
                y = mainMargin + (ii * spacing / region) * spacing - spacing / 9 + rand.Next(Math.Max(1, (int)(spacing / 4)));
                // Copies passing the >75 test get a free tilt of -45 to 44 degrees, stored as 315
                // to 359 when negative; the rest follow a running angle that advances 0 to 89
                // degrees each time.
                if (Utility.Rand(rand,100) > 75) {
                    r = -45 + rand.Next(90);//-45 ~ 44
                    if (r < 0) r += 360f;
                }else
                {
                    rotation = (rotation + rand.Next(90)) % 360f;
                    r = rotation;
                }
                double zoom = 50;//best  is 50
                // Zoom rises with draw order in three slopes: with 20 photos i = 0 gives 10, i =
                // 15 gives 10 + 15*60/19 ≈ 57 and i = 19 gives 100; a single photo uses 50.
                if (count > 1) {
                        if (i > 3 * count / 4) {
                        zoom = 10 + ((double)i) * 90d / (count - 1);
                    }
                    else if (i > count / 2) {
                        zoom = 10 + ((double)i) * 60d / (count - 1);
                    }
                    else {
                        zoom = 10 + ((double)i) * 40d / (count - 1);
                    }
                }
                if (info.ExportAsLayers && exportLayers && !isPreview) {
                    // Size is zoom/(220 + 4*count) of the picked image, so more photos shrink
                    // every copy: 20 photos at zoom 100 give a third of its width.
                    int w = (int)(zoom * small.Width / (220 + 4 * count));
                    int h = (int)(zoom * small.Height / (220 + 4 * count));
                    Bitmap imgTemp = new Resize(w, h, InterpolationMode.Bicubic).Apply(small);
                    layerInfo.Add(new LayerInfo(imgTemp, LP.Text((int)language, LanguageItem.layer) + (layerInfo.Count + 1).ToString(), (int)(x - w / 2),
                        (int)(y - h / 2), r, 100));
                }
                else {
                    // (x, y) becomes the copy's top-left corner and the rotation pivots around it.
                    g.TranslateTransform(x, y);
                    g.RotateTransform(r);
                    g.DrawImage(small, new Rectangle(0, 0, (int)(zoom * small.Width / (220 + 4 * count)),
                        (int)(zoom * small.Height / (220 + 4 * count))), 0, 0, small.Width, small.Height, GraphicsUnit.Pixel);
                    g.ResetTransform();
                }
            }
            // Only bitmaps created here are freed; mainChild is either srcImg or fromSrc, so it
            // needs no separate release.
            Utility.DisposeImage(ref fromSrc);
            Utility.DisposeImage(ref img_0);
            Utility.DisposeImage(ref img_1);
            Utility.DisposeImage(ref img_2);
            Utility.DisposeImage(ref img_3);
            return background;
        }
    }
}
