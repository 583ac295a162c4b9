using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    // 526
    /// <summary>
    /// The DrosteEffect effect
    /// </summary>
    public class DrosteEffect : Filter
    {
        /// <summary>
        /// The 1x1 size is a placeholder; Apply sets NewWidth and NewHeight before each use.
        /// </summary>
        private Resize resize = new Resize(1, 1, InterpolationMode.Bicubic);

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DrosteEffect()
        {
            Init();
        }
        #endregion

        public override void Init()
        {
            effectType = EffectType.drosteEffect;
            // Int1/Int2 step the offset as a percent of the current copy's size, Int3 scales each
            // copy relative to the last, Int4 adds rotation per copy, Bool1 draws a frame in
            // Color1.
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.widthRatio, 18, 0, 100, LanguageItem.widthRatioDescrip, "%"),
                new IntParameter(LanguageItem.heightRatio, 18, 0, 100, LanguageItem.heightRatioDescrip, "%"),
                new IntParameter(LanguageItem.size, 60, 0, 100, LanguageItem.sizeDescrip, "%"),

                new IntParameter(LanguageItem.rotation, 12, 0, 180, LanguageItem.degree, ""),
                new BoolParameter(LanguageItem.frame, true, LanguageItem.frameDescrip),
                null,
                null,
                null,

                new ColorParameter(LanguageItem.frameColor, System.Drawing.Color.White, LanguageItem.frameColorDescrip),
                null,
                null,
                null,
                null);
            info.ExportAsLayers = true;
        }

        /// <summary>
        /// Sets the values randomly
        /// </summary>
        public override void RandomValues()
        {
            base.RandomValues();
            // Keeps the step equal on both axes and ties the scale to it, e.g. Int1 = 10 gives
            // size 68%.
            info.Int1 = Utility.Rand(rand, 5, 21);
            info.Int2 = info.Int1;
            info.Int3 = 78 - info.Int1;
            // About two thirds of random draws get a 5..20 degree turn per copy; the rest stay
            // unrotated.
            info.Int4 = (Utility.Rand(rand, 100) > 33) ? 5 + Utility.Rand(rand, 16) : 0;
        }

        /// <summary>
        /// Make a copy
        /// </summary>
        /// <returns>Returns the copied IFilter object</returns>
        public override IFilter Clone()
        {
            return base.Clone(new DrosteEffect());
        }

        /// <summary>
        /// Gets the number of parameter combinations that can be applied to the filter
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamCount()
        {
            // Presets 0..11 vary only the rotation, 0..44 degrees in steps of 4.
            return 12;
        }

        /// <summary>
        /// Gets the index of the main Parameter to be used for naming
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamMainIndex()
        {
            return 4;
        }

        /// <summary>
        /// Sets the parameters using values from the index
        /// </summary>
        /// <param name="index">Index to use</param>
        public override void SetParam(int index)
        {
            info.Int1 = 18;
            info.Int2 = 18;
            info.Int3 = 60;
            info.Int4 = 4 * index;
            info.Bool1 = true;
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
            return info.TextInt1(language, 4);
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
            Bitmap ret = (Bitmap)srcImg.Clone();
            float mainWidth = ret.Width;
            float mainHeight = ret.Height;
            Graphics g = Graphics.FromImage(ret);
            float rotate = (float)info.Int4;
            // Offsets accumulate from the top-left corner, e.g. Int1 = 18 on a 1000 px width
            // starts the first copy 180 px in.
            float offsetX = info.Int1 * mainWidth / 100;
            float offsetY = info.Int2 * mainHeight / 100;
            mainWidth = info.Int3 * mainWidth / 100;
            mainHeight = info.Int3 * mainHeight / 100;
            Bitmap child = null;
            // Stops once a copy would be under 32 px on either side. With Int3 = 0 the first size
            // is 0 and nothing is drawn; with Int3 = 100 the size never shrinks, so only one copy
            // is drawn.
            while (mainWidth >= 32 && mainHeight >= 32)
            {
                Bitmap small = null;
                if (info.Bool1) {
                    // Frame width is about 2% of the mean side, never under 2 px; the picture is
                    // shrunk by it so the framed copy keeps the target size.
                    int borderSize = (int)Math.Max(2, (mainWidth + mainHeight) / 50);
                    resize.NewWidth = (int)mainWidth - borderSize;
                    resize.NewHeight = (int)mainHeight - borderSize;
                    small = resize.Apply(srcImg);
                    new OutsideFrame(borderSize, borderSize, info.Color1).Apply(ref small);
                }
                else {
                    resize.NewWidth = (int)mainWidth;
                    resize.NewHeight = (int)mainHeight;
                    small = resize.Apply(srcImg);
                }
                if (info.ExportAsLayers && exportLayers && !isPreview) {
                    // In layer mode nothing is drawn onto ret; each copy becomes a layer carrying
                    // its own position and accumulated rotation.
                    layerInfo.Add(new LayerInfo((Bitmap)small.Clone(), LP.Text((int)language, LanguageItem.layer) + (layerInfo.Count + 1).ToString(), (int)offsetX, (int)offsetY,
                        rotate, 100));
                }
                else {
                    if (info.Int4 != 0) {
                        // Rotates about the target rectangle, so the image is then drawn at the
                        // origin of the transformed space.
                        MyMath.RotateGraphics(g, new RectangleF(offsetX, offsetY, small.Width, small.Height), rotate);
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        MyImage.CloneWithEdge2(ref small);
                        g.DrawImage(small, 0, 0);
                        g.ResetTransform();
                    }
                    else {
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawImage(small, offsetX, offsetY);
                    }

                }
                // Advances by the size of the copy just placed, before the size shrinks for the
                // next one.
                rotate += info.Int4;
                offsetX += info.Int1 * mainWidth / 100;
                offsetY += info.Int2 * mainHeight / 100;
                mainWidth = info.Int3 * mainWidth / 100;
                mainHeight = info.Int3 * mainHeight / 100;
                Utility.DisposeImage(ref small);
                Utility.DisposeImage(ref child);
                if (info.Int3 >= 100)
                    break;
            }
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, ret);
        }
    }
}
