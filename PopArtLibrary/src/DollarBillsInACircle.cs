using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    // 525
    /// <summary>
    /// The DollarBillsInACircle effect
    /// </summary>
    public class DollarBillsInACircle : Filter
    {
        /// <summary>
        /// Settings that are forwarded from this filter at apply time; the drawing itself is
        /// delegated to DollarBill.ApplyDollar.
        /// </summary>
        private DollarBill dollarBill = new DollarBill();

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="effectType"></param>
        public DollarBillsInACircle(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DollarBillsInACircle()
        {
            Init();
        }
        #endregion

        public override void Init()
        {
            if (effectType != EffectType.FanOfDollarBill)
                effectType = EffectType.dollarBillsInACircle;
            // Slot order matters: Int1 balance 0..100, Int2 spacing 1..100, Int3 orientation
            // 0..360 degrees, Bool1 randomize, Bool2 notOnEdge, Color1 background.
            info.Initialize(effectType, false, true, false,
                new IntParameter(LanguageItem.balance, 40, 0, 100, LanguageItem.percent),

                new IntParameter(LanguageItem.spacing, 20, 1, 100, LanguageItem.quantity),
                new IntParameter(LanguageItem.orientation, 315, 0, 360, LanguageItem.degree),
                null,

                new BoolParameter(LanguageItem.none, false, LanguageItem.randomize),
                new BoolParameter(LanguageItem.notOnEdge, true, LanguageItem.removeImagesOnEdge),
                null,
                null,

                new ColorParameter(LanguageItem.background, System.Drawing.Color.FromArgb(32, 90, 32), LanguageItem.backgroundColor),
                null,
                null,
                null,
                null);
            // Lets Apply hand back the bills as separate layers when layer export is requested.
            info.ExportAsLayers = true;
        }

        /// <summary>
        /// Make a copy
        /// </summary>
        /// <returns>Returns the copied IFilter object</returns>
        public override IFilter Clone()
        {
            return base.Clone(new DollarBillsInACircle());
        }

        /// <summary>
        /// Gets the number of parameter combinations that can be applied to the filter
        /// </summary>
        /// <returns>Returns an integer</returns>
        public override int GetParamCount()
        {
            // Must match the index range SetParam accepts, 0..19.
            return 20;
        }

        /// <summary>
        /// Sets the parameters using values from the index
        /// </summary>
        /// <param name="index">Index to use</param>
        public override void SetParam(int index)
        {
            info.Int1 = 40;
            // Spacing runs 5..24 and orientation 45..330 degrees over the 20 presets; index 19
            // gives 24 and 330, inside both ranges.
            info.Int2 = 5 + index;
            info.Int3 = 45 + 15 * index;
            info.Bool1 = false;
            info.Bool2 = true;
        }

        /// <summary>
        /// Helps generate the HTML content
        /// </summary>
        /// <param name="language">Language to use</param>
        /// <param name="index">Parameter combination index</param>
        /// <returns>Returns the string</returns>
        public override string GetParamName(int language, int index)
        {
            // SetParam mutates info, so naming a preset leaves that preset's values in place
            // afterwards.
            SetParam(index);
            return info.TextInt2(language, 2, 3);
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
            // Copied on every call, so changes to the online settings between applies are picked
            // up.
            dollarBill.isOnline = this.isOnline;
            dollarBill.serverPath = this.serverPath;
            return DollarBill.ApplyDollar(srcImg, effectType, this, rand, dollarBill, language);
        }
    }
}
