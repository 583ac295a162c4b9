/*
 * Abstract base for filters that first reduce the source to a two-colour image and then let a
 * subclass build the final picture from it through ApplyEffect. The reduction uses either a plain
 * Threshold filter or the shared Vectorize instance, which VectorSettings configures from the info
 * slots declared in Init. The constructor must create vectorize and store effectType before it
 * calls Init, because Init configures vectorize and reads the effect type. ApplyThreshold
 * overrides some vectorize settings only for the length of one call and then restores them.
 */
using System.Drawing;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary
{
    public abstract class VectorThreshold : Filter
    {
        /// <summary>
        /// Holds the vectorizing state; SetXML and the Step methods work directly on it.
        /// </summary>
        public Vectorize vectorize;
        public bool hasColorPalette;
        public Bitmap bgImg;

        /// <summary>
        /// Receives the source and its two-colour version; Apply passes language 0.
        /// </summary>
        public abstract Bitmap ApplyEffect(Bitmap srcImg, Bitmap thresholdImg, int language);
        public override void Init()
        {
            // The parameter order sets the info slots: Int1 is the threshold, Int2 the shape size
            // (1 to 50), Bool1 (no box of its own) chooses vectorizing over thresholding, Bool2
            // curves, Bool3 inverts, Color1 and Color2 are foreground and background.
            info.Initialize(effectType, false, false, false,
                new IntParameter[] {
                    new IntParameter(LanguageItem.linesize, LanguageItem.coarse, false),
                    new IntParameter(LanguageItem.shapesize, isOnline?7:5, 1, 50, LanguageItem.insingleradiuspixels, "px")
                },
                new BoolParameter[] {
                    null,
                    new BoolParameter(LanguageItem.curved, isOnline?true:false, LanguageItem.tooltip_pa_curved),
                    new BoolParameter(LanguageItem.invert, true, LanguageItem.tooltip_pa_invert)
                },
                new ColorParameter[] {
                    new ColorParameter(LanguageItem.foregroundcolor, Color.Black, LanguageItem.tooltip_pa_tcolor),
                    new ColorParameter(LanguageItem.backgroundcolor, Color.White, LanguageItem.tooltip_background)
                },
                null
            );
            vectorize.Init();
            vectorize.isOnline = isOnline;
            VectorSettings(true);

            // Default values
            info.ExportAsLayers = true;
            info.ExportAsSVG = false;
        }

        public override void RandomValues()
        {
            // Retain previous values
            var threshold = info.Int1;
            var polysize = info.Int2;
            var invert = info.Bool1;
            // The three values read above are written back after the base call, so they survive
            // whatever it changes.
            base.RandomValues();
            info.Int1 = threshold;
            info.Int2 = polysize;
            info.Bool1 = invert;
        }

        public VectorThreshold(EffectType effectType)
        {
            this.effectType = effectType;
            vectorize = new Vectorize(effectType);
            Init();
        }

        /// <summary>
        /// Only the vectorize state is saved or loaded here; this method writes nothing from info.
        /// </summary>
        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            if (vectorize != null)
                vectorize.SetXML(save, xmlDoc, xmlCustomData);
        }

        /// <summary>
        /// True only for the four popart_vt_bg types, which force black on white and take inversion
        /// from Bool3.
        /// </summary>
        bool IsPopArtBackground { get { return (effectType == EffectType.popart_vt_bg1 ||
                                               effectType == EffectType.popart_vt_bg2 ||
                                               effectType == EffectType.popart_vt_bg3 ||
                                               effectType == EffectType.popart_vt_bg4); } }

        /// <summary>
        /// With initial true, transparency is reset to on and inversion to off; with false, those
        /// two keep their current values, except that pop-art backgrounds always take inversion
        /// from Bool3. Example: a popart_vt_bg2 filter with Bool3 true ends with Invert true in
        /// both cases.
        /// </summary>
        public void VectorSettings(bool initial)
        {
            vectorize.ColorCount = 2;
            vectorize.PolygonSize = info.Int2;
            vectorize.Threshold = info.Int1;
            vectorize.Curve = info.Bool2;
            vectorize.FindCircles = false;
            vectorize.FindRectangles = false;
            vectorize.PopArtColors = false;
            vectorize.Grayscale = false;
            if (initial)
                vectorize.TransparentBackground = true;
            if (initial)
                vectorize.Invert = false;
            if (IsPopArtBackground)
                vectorize.Invert = info.Bool3;
            vectorize.Color1 = info.Color1;
            vectorize.Color2 = info.Color2;
            vectorize.isVectorThresholdBackground = (IsPopArtBackground  ||
                                                     effectType == EffectType.mgptPortrait2 ||
                                                     effectType == EffectType.mgptPortrait3 ||
                                                     effectType == EffectType.mgptPortrait4 ||
                                                     effectType == EffectType.mgptPortrait5);
        }

        /// <summary>
        /// StepCount and the Step methods pass straight through to vectorize, for callers that run
        /// the vectorizing stages one at a time.
        /// </summary>
        public int StepCount { get { return vectorize.StepCount; } }

        public Bitmap Step1_ColorImage(Bitmap srcImg)
        {
            return vectorize.Step1_ColorImage(srcImg);
        }

        public Bitmap Step2_ColorSegments(Bitmap srcImg, int count, out bool finished)
        {
            return vectorize.Step2_ColorSegments(srcImg, count, out finished);
        }

        public void Step3_Polygons(Bitmap srcImg)
        {
            vectorize.Step3_Polygons(srcImg);
        }

        public Bitmap Step4_DrawPolygons(Bitmap srcImg)
        {
            return vectorize.Step4_DrawPolygons(srcImg);
        }

        /// <summary>
        /// With isOnline false, doThreshold is true and the plain threshold path runs whatever
        /// Bool1 says; online, Bool1 decides. The threshold image is disposed once ApplyEffect
        /// returns, so subclasses must not keep it.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            using (Bitmap thresholdImg = ApplyThreshold(srcImg, !isOnline))
            {
                return ApplyEffect(srcImg, thresholdImg, 0);

            }
        }
        /// <summary>
        /// Uses info.Color1 with the transparency and inversion currently set on vectorize.
        /// </summary>
        public Bitmap ApplyThreshold(Bitmap srcImg, bool doThreshold = false)
        {
            return ApplyThreshold(srcImg, info.Color1, vectorize.TransparentBackground, vectorize.Invert, false, doThreshold);
        }

        /// <summary>
        /// The caller picks the colour; doThreshold stays false, so Bool1 can still select
        /// vectorizing.
        /// </summary>
        public Bitmap ApplyThreshold(Bitmap srcImg, Color color)
        {
            return ApplyThreshold(srcImg, color, vectorize.TransparentBackground, vectorize.Invert, false);
        }

        public Bitmap ApplyThreshold(Bitmap srcImg, Color color, bool transparent, bool invert, bool paletteChanged, bool doThreshold=false)
        {
            // Vectorizing runs only when Bool1 is set and the caller has not forced thresholding.
            if (info.Bool1 && !doThreshold)
            {
                // Use vectorization color1 and color2 for gradients, and custom main and background for polygon
                VectorSettings(false);
                // These three are restored after Apply, so later calls see the values
                // VectorSettings chose.
                var oldColor1 = vectorize.Color1;
                var oldTrans = vectorize.TransparentBackground;
                var oldInvert = vectorize.Invert;
                vectorize.Color2 = Color.White;
                // Pop-art backgrounds ignore the color, transparent and invert arguments.
                if (IsPopArtBackground)
                {
                    vectorize.Invert = info.Bool3;
                    vectorize.Color1 = Color.Black;
                    vectorize.TransparentBackground = false;
                }
                else
                {
                    vectorize.Invert = invert;
                    vectorize.Color1 = color;
                    vectorize.TransparentBackground = transparent;
                }
                var result = vectorize.Apply(srcImg);
                vectorize.Color1 = oldColor1;
                vectorize.TransparentBackground = oldTrans;
                vectorize.Invert = oldInvert;
                return result;
            }
            else
            {
                // Use threshold
                Threshold thresholdFilter;
                // Same split as above: pop-art backgrounds get opaque black on white with Bool3
                // inversion, and other effects use the caller's colour, transparency and
                // inversion.
                if (IsPopArtBackground)
                { 
                    thresholdFilter = new Threshold(info.Int1, Color.Black, Color.White, false, true, true, info.Bool3);
                }
                else
                {
                   thresholdFilter = new Threshold(info.Int1, color, Color.White, transparent, true, true, invert);
                }
                return thresholdFilter.Apply(srcImg);
            }
        }

        /// <summary>
        /// When layers are exported outside preview, the polygon is recorded as a LayerInfo named
        /// with the localized layer text plus i, and nothing is drawn on g; otherwise it is filled
        /// directly.
        /// </summary>
        protected void AddPolygon(Graphics g, SolidBrush brush, PointF[] points, int language, int i)
        {
            if (exportLayers && !isPreview)
                layerInfo.Add(new LayerInfo(points, brush.Color, false, LP.Text(language, LanguageItem.layer) + i.ToString()));
            else
                g.FillPolygon(brush, points);
        }
    }
}
