using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    // 528
    /// <summary>
    /// The MoneySky effect
    /// </summary>
    public class MoneySky : Filter
    {
        private DollarBill dollarBill = new DollarBill();
        private PhotosInTheSky photosInTheSky = new PhotosInTheSky();

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="effectType"></param>
        public MoneySky(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MoneySky()
        {
            Init();
        }
        #endregion

        public override void Init()
        {
            effectType = EffectType.moneySky;
            info.Initialize(effectType, false, true, false,
                new IntParameter[] {
                    new IntParameter(LanguageItem.balance, 40, 0, 100, LanguageItem.percent),
                    new IntParameter(LanguageItem.spacing, 20, 1, 100, LanguageItem.quantity)
                },
                new BoolParameter[] {
                    new BoolParameter(LanguageItem.none, false, LanguageItem.randomize)
                }
                );
            info.ExportAsLayers = true;
        }

        /// <summary>
        /// Make a copy
        /// </summary>
        /// <returns>Returns the copied IFilter object</returns>
        public override IFilter Clone()
        {
            return base.Clone(new MoneySky());
        }

        /// <summary>
        /// Gets the number of parameter combinations that can be applied to the filter
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamCount()
        {
            // Presets set the photo count to 10..33.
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
            info.Int1 = 40;
            info.Int2 = 10 + index;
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
            return info.TextInt1(language, 2);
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
            // The bills are rendered first and then become the source photo that PhotosInTheSky
            // scatters.
            dollarBill.isOnline = this.isOnline;
            dollarBill.serverPath = this.serverPath;
            dollarBill.info.Int1 = info.Int1;
            Bitmap image1 = dollarBill.Apply(srcImg);
            photosInTheSky.info.Int1 = info.Int2;
            photosInTheSky.info.Bool1 = info.Bool1;
            // Clearing both flags makes PhotosInTheSky paint a cloudy sky with no extra frame
            // around each bill image.
            photosInTheSky.info.Bool2 = false;
            photosInTheSky.info.Bool3 = false;
            // Passes the export flag on so the inner filter builds the layers that are copied
            // below.
            photosInTheSky.ExportLayers(exportLayers);
            Bitmap ret = photosInTheSky.Apply(image1, language);
            if (info.ExportAsLayers && exportLayers && !isPreview)
            {
                // Layers come from the inner filter because this filter places no pieces itself.
                layerInfo = photosInTheSky.GetLayerInfo((int)language);
            }
            Utility.DisposeImage(ref image1);
            return ret;
        }
    }
}
