using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    // 529
    /// <summary>
    /// The Movie effect
    /// </summary>
    public class Movie : Filter
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public Movie()
        {
            Init();
        }
        #endregion

        public override void Init()
        {
            effectType = EffectType.movie;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.strength, 20, 0, 100, LanguageItem.noise, "%"),
                new IntParameter(LanguageItem.opacity, 40, 0, 100, LanguageItem.opacityDescrip, "%"),
                null,
                null,

                new BoolParameter(LanguageItem.blackBars, true, LanguageItem.blackBarsDescrip),
                new BoolParameter(LanguageItem.colorize, true, LanguageItem.colorizeDescrip),
                null,
                null,

                null,
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// Sets the values randomly
        /// </summary>
        public override void RandomValues()
        {
            // The helper randomizes every slot; strength and opacity are then narrowed to 10..30
            // and 20..60.
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 10, 31);//strength
            info.Int2 = Utility.Rand(rand, 20, 61);//opacity
        }

        /// <summary>
        /// Make a copy
        /// </summary>
        /// <returns>Returns the copied IFilter object</returns>
        public override IFilter Clone()
        {
            return base.Clone(new Movie());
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
            return 2;
        }

        /// <summary>
        /// Sets the parameters using values from the index
        /// </summary>
        /// <param name="index">Index to use</param>
        public override void SetParam(int index)
        {
            // Four blocks of six presets: bars and colour, bars only, colour only, neither; each
            // block steps Int2 30..55 by 5.
            if (index < 6) {
                info.Int2 = (30 + 5 * index);
                info.Bool1 = true;
                info.Bool2 = true;
            }
            else if (index < 12) {
                info.Int2 = (30 + 5 * (index - 6));
                info.Bool1 = true;
                info.Bool2 = false;
            }
            else if (index < 18) {
                info.Int2 = (30 + 5 * (index - 12));
                info.Bool1 = false;
                info.Bool2 = true;
            }
            else {
                info.Int2 = (30 + 5 * (index - 18));
                info.Bool1 = false;
                info.Bool2 = false;
            }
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
            return info.TextInt1Bool2(language, 2, 1, 2);
        }

        /// <summary>
        /// Applies the filter
        /// </summary>
        /// <param name="srcImg">The Bitmap object to apply the effect to</param>
        /// <returns>Returns the result Bitmap object</returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Fixed order: desaturate, add contrast, blur, then noise and tint; noise added before
            // the blur would be smoothed away.
            Bitmap ret = new HSLCorrection(0, -55, 0).Apply(srcImg);
            // Higher Int2 darkens and raises contrast together, e.g. 40 gives brightness -8,
            // contrast 190.
            new BrightnessContrast(-info.Int2 / 5, 150 + info.Int2).Apply(ref ret);
            Filter fGaussianBlur = new GaussianBlur(15);
            fGaussianBlur.SetBrushIndex(34);
            fGaussianBlur.Apply(ref ret);
            if (info.Int1 > 0) {
                new AddNoise(info.Int1, true).Apply(ref ret);
            }
            if (info.Bool2) {
                new RedGreenBlue(-5, 25, 25).Apply(ref ret);
                new BrightnessContrast(-5, 120).Apply(ref ret);
            }
            if (info.Bool1)
            {
                //frame
                int width = ret.Width;
                int height = ret.Height;
                // Picture area is capped at 2:1 width to height, or the full height if the image
                // is wider than that.
                int vHeight = width / 2;
                if (height < vHeight) vHeight = height;
                //make it wider
                int vWidth = vHeight / 5;
                Bitmap oldImg = ret;
                //image with black edges
                ret = MyImage.NewImage(srcImg, width, vHeight + vWidth + vWidth, Color.Black);
                Graphics g = Graphics.FromImage(ret);
                g.SmoothingMode = SmoothingMode.None;
                //center vertically
                if (vHeight == height) g.DrawImage(oldImg, new Rectangle(0, vWidth, width, height), new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
                else g.DrawImage(oldImg, new Rectangle(0, vWidth, width, vHeight), new Rectangle(0, (height - vHeight) / 2, width, vHeight), GraphicsUnit.Pixel);
                Utility.DisposeImage(ref oldImg);
                g.Dispose();
                g = null;
            }
            // The result may differ in height from srcImg when bars are added.
            return ApplyBrush(srcImg, ret); ;
        }
    }
}
