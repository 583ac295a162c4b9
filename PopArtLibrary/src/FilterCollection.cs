using System;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Keeps one lazily created IFilter per EffectType, each in its own field, and every case of
    /// Filter reads and writes exactly one of them. A slot is null until the first GetFilter for
    /// its kind, and again after a null filter is set or a replacement cast fails. The only place
    /// this class disposes a filter is when a different one replaces it in the same slot.
    /// </summary>
    public class FilterCollection : IFilterCollection
    {


        // Colors
        private BrightnessContrast filter1 = null;
        private Curves filter2 = null;
        private CyanMagentaYellowKey filter3 = null;
        private GammaCorrection filter4 = null;
        private GaussianBlur filter5 = null;
        private HSLFiltering filter6 = null;
        private HSLLinear filter7 = null;
        private HSLCorrection filter8 = null;
        private Levels filter9 = null;
        private Mean filter10 = null;
        private RedGreenBlue filter11 = null;
        private Sharpen filter12 = null;
        private TransparencyFromColor filter13 = null;
        private UnsharpMask filter14 = null;

        // Combined
        private Coupe filter15 = null;
        private BasicEffect filter16 = null;
        private BrooklynBridge1 filter17 = null;
        private BrooklynBridge2 filter18 = null;
        private BrooklynBridge3 filter19 = null;
        private Guns filter20 = null;
        private KarenKain filter21 = null;
        private MildredScheel filter22 = null;
        private Sachiko filter23 = null;
        /// <summary>
        /// A second Sachiko slot. Sachiko1 and Sachiko2 are separate instances of the same class,
        /// told apart by the EffectType handed to the constructor.
        /// </summary>
        private Sachiko filter24 = null;
        private SpeedSkater1 filter25 = null;
        private SpeedSkater filter26 = null;
        /// <summary>
        /// filter26 and filter27 both hold SpeedSkater, for SpeedSkater2 and SpeedSkater3.
        /// SpeedSkater1 uses its own SpeedSkater1 class in filter25.
        /// </summary>
        private SpeedSkater filter27 = null;
        private TripleElvis filter28 = null;
        private Vectorize filter29 = null;
        private WillyBrandt filter30 = null;

        // Jpg
        private GIFQuality filter31 = null;
        private JPGQuality filter32 = null;

        // Math
        private AdvancedMultiply filter33 = null;
        private CanvasSize filter34 = null;
        private ContentAwareScale filter35 = null;
        private Crop filter36 = null;
        private DropShadow filter37 = null;
        private ImageFill filter38 = null;
        private RotateFlip filter39 = null;
        /// <summary>
        /// filter39 and filter40 are both RotateFlip and differ only in the RotateFlipType given
        /// when they are built.
        /// </summary>
        private RotateFlip filter40 = null;
        private GalleryWrap filter41 = null;
        private Multiply filter42 = null;
        private Offset filter43 = null;
        private Resize filter44 = null;
        private Watermark filter45 = null;

        // Miscellaneous
        private MCGradient filter46 = null;
        private VectorThresholdBackground filter47 = null;
        private Banksy filter48 = null;
        private TripleElvis filter49 = null;
        private Buddha1 filter50 = null;
        private Buddha2 filter51 = null;
        private CocaCola2 filter52 = null;
        private Dots filter53 = null;
        private Elvis filter54 = null;
        private Elvis filter55 = null;
        private Elvis filter56 = null;
        private Halftone filter57 = null;
        private Martini filter58 = null;
        private NeonArt filter59 = null;
        private NeonGlow2 filter60 = null;
        private VectorThresholdBackground filter61 = null;
        private VectorThresholdBackground filter62 = null;
        private VectorThresholdBackground filter63 = null;
        private VectorThresholdBackground filter64 = null;
        private Lichtenstein filter65 = null;
        private EndlessSummer filter66 = null;
        private YesWeCan filter67 = null;
        private ClearImage filter68 = null;
        private RedEyeRemoval filter69 = null;
        private Vectorize filter70 = null;
        private AddNoise filter71 = null;
        private Despeckle filter72 = null;
        private EdgePreservingBlur filter73 = null;
        private Median filter74 = null;
        private ChannelFiltering filter75 = null;
        private ChannelFilter filter76 = null;
        private ChannelFilter filter77 = null;
        private MCGradient filter78 = null;
        private ChannelFilter filter79 = null;
        private Hue filter80 = null;
        private ChannelFilter filter81 = null;
        private ChannelFilter filter82 = null;
        private ChannelFilter filter83 = null;
        private BevelEdges filter84 = null;
        private Cube filter85 = null;
        private MapImage filter86 = null;
        private Photobend filter87 = null;
        private Photofold filter88 = null;
        private BlackPencil filter89 = null;
        private TomSlaughter filter90 = null;
        private TomSlaughter filter91 = null;
        private ColorAccent filter92 = null;
        private DiscoLights filter93 = null;
        private UnsharpMask filter94 = null;
        private Graffiti filter95 = null;
        private UnsharpMask filter96 = null;
        private PhotoMosaicSimple filter97 = null;
        private Posterize filter98 = null;
        private Psychedelic filter99 = null;
        private Sketch filter100 = null;
        private Solarize filter101 = null;
        private StainedGlass filter102 = null;
        private StreetArtStencil filter103 = null;
        private ThresholdLines filter104 = null;
        private UrbanInk filter105 = null;
        private Correlation filter106 = null;
        private MotionBlur filter107 = null;
        private RadialBlur filter108 = null;
        private SpinBlur filter109 = null;
        private ZoomBlur filter110 = null;
        private Polaroid filter111 = null;
        private Grayscale filter112 = null;
        private Holga filter113 = null;
        private Holga filter114 = null;
        private Invert filter115 = null;
        private InvertLuminance filter116 = null;
        private ReduceColors filter117 = null;
        private ReplaceColor filter118 = null;
        private RotateChannels filter119 = null;
        private Sepia filter120 = null;
        private BrickWall filter121 = null;
        private Checkerboard filter122 = null;
        private RenderWaves filter123 = null;
        private ColoredCircles filter124 = null;
        private Fifties filter125 = null;
        private Honeycomb filter126 = null;
        private RenderWaves filter127 = null;
        private ClipArtBackground filter128 = null;
        private Maze filter129 = null;
        private RandomSizedDots filter130 = null;
        private Rays filter131 = null;
        private RenderWaves filter132 = null;
        private RetroCircles filter133 = null;
        private RetroPopCircles filter134 = null;
        private RetroPopCircles filter135 = null;
        private RetroPopSquares filter136 = null;
        private RetroSquares filter137 = null;
        private TechnoDots filter138 = null;
        private TechnoSquares filter139 = null;
        private ValentineStripes filter140 = null;
        private RenderWaves filter141 = null;
        private BendImage filter142 = null;
        private Bulge filter143 = null;
        private CurledPage filter144 = null;
        private Curls filter145 = null;
        private DistortFlag filter146 = null;
        private Fold filter147 = null;
        private Glass filter148 = null;
        private InsideOut filter149 = null;
        private Pixelate filter150 = null;
        private PolarCoordinates filter151 = null;
        private PolarInversion filter152 = null;
        private Ripple filter153 = null;
        private Shift filter154 = null;
        private Skew filter155 = null;
        private Sphere filter156 = null;
        private Swirl filter157 = null;
        private TimeWarp filter158 = null;
        private Twist filter159 = null;
        private Waves filter160 = null;
        private Canny filter161 = null;
        private Contour filter162 = null;
        private GlowingEdges filter163 = null;
        private Laplace filter164 = null;
        private Outline filter165 = null;
        private Sobel filter166 = null;
        private Flags filter167 = null;
        private Flags filter168 = null;
        private FrameBrush filter169 = null;
        private InsideCircles filter170 = null;
        private FrameBrush filter171 = null;
        private FrameBrush filter172 = null;
        private Meander filter173 = null;
        private OutsideFrame filter174 = null;
        private PictureFrame filter175 = null;
        private Stripes filter176 = null;
        private InsideCircles filter177 = null;
        private Squares filter178 = null;
        private Stripes filter179 = null;
        private Vignette filter180 = null;
        private Lego filter181 = null;
        private Lego filter182 = null;
        private Puzzle filter183 = null;
        private SlidingPuzzle filter184 = null;
        private Tetris filter185 = null;
        private Kaleidoscope30 filter186 = null;
        private Kaleidoscope45 filter187 = null;
        private Kaleidoscope60 filter188 = null;
        private KaleidoscopeDouble filter189 = null;
        private KaleidoscopePattern filter190 = null;
        private RandomKaleidoscope filter191 = null;
        private KaleidoscopeSeamlessTile filter192 = null;
        private ArcadeStyle filter193 = null;
        private HexagonMaze filter194 = null;
        private MazeFromClipArt filter195 = null;
        private MazeFromShape filter196 = null;
        private MazeGenerator filter197 = null;
        private PacMan filter198 = null;
        private TankBattalion filter199 = null;
        private AboriginalArt filter200 = null;
        private Cubism filter201 = null;
        private Impressionism filter202 = null;
        private Klee filter203 = null;
        private Mondriaan filter204 = null;
        private MondriaanMosaic filter205 = null;
        private OilPainting filter206 = null;
        private Pointillism filter207 = null;
        private Galatea filter208 = null;
        private TridemK filter209 = null;
        private Polaroid filter210 = null;
        private Polaroid filter211 = null;
        private Polaroid filter212 = null;
        private Polaroid filter213 = null;
        private Polaroid filter214 = null;
        /// <summary>
        /// Photo6 is the one Photo slot typed PolaroidPhoto. The other Photo slots and Polaroid1
        /// are typed Polaroid.
        /// </summary>
        private PolaroidPhoto filter215 = null;
        private Polaroid filter216 = null;
        private Polaroid filter217 = null;
        private Polaroid filter218 = null;
        private Polaroid filter219 = null;
        private Mirror filter220 = null;
        private TileReflection filter221 = null;
        private WaterReflection filter222 = null;
        private WetFloorReflection filter223 = null;
        private BloodSplatters filter224 = null;
        private Canvas filter225 = null;
        private Clouds filter226 = null;
        private Clouds filter227 = null;
        private Rain filter228 = null;
        private Rainbow filter229 = null;
        private Sand filter230 = null;
        private Snow filter231 = null;
        private Stars filter232 = null;
        private WaterDrop filter233 = null;
        private WaterDrops filter234 = null;
        private BackgroundOfDollarBills filter235 = null;
        private Blueprint filter236 = null;
        private CloudsPortrait filter237 = null;
        private DiscoBall filter238 = null;
        private DollarBill filter239 = null;
        private DollarBillsInACircle filter240 = null;
        private DrosteEffect filter241 = null;
        private FadeToEffect filter242 = null;
        private MoneySky filter243 = null;
        private Movie filter244 = null;
        private NightVision filter245 = null;
        private OldPhoto filter246 = null;
        private OutOfBounds filter247 = null;
        private PhotosInTheSky filter248 = null;
        private Sand filter249 = null;
        private TheMatrix filter250 = null;
        private TiltShift filter251 = null;
        private BrokenGlass filter252 = null;
        private Extrude filter253 = null;
        private FrostedGlass filter254 = null;
        private ImageOnFire filter255 = null;
        private Shatter filter256 = null;
        private Smooth filter257 = null;
        private StarLens filter258 = null;
        private Wind filter259 = null;
        private Tessellation filter260 = null;
        private MCEscher filter261 = null;
        private Meander filter262 = null;
        private Tessellation filter263 = null;
        private Tessellation filter264 = null;
        private Emboss filter265 = null;
        private Engraved filter266 = null;
        private MosaicTiles filter267 = null;
        private PaintingOnCrackedWall filter268 = null;
        private ReliefMap filter269 = null;
        private SeamlessBackground filter270 = null;
        private SeamlessTile filter271 = null;
        private Texture filter272 = null;
        private Engraved filter273 = null;
        private WovenPhoto filter274 = null;
        private Dithering filter275 = null;
        private TechnoDots filter276 = null;
        private Dithering filter277 = null;
        private TechnoSquares filter278 = null;
        private Threshold filter279 = null;
        private AsciiArt filter280 = null;
        private BusinessWordArt filter281 = null;
        private GrammyArt filter282 = null;
        private SkyWriting filter283 = null;
        private TypoEffect filter284 = null;
        private TypographicPortrait filter285 = null;
        private WordArt filter286 = null;
        private RotateFlip filter287 = null;
        private RotateFlip filter288 = null;
        private RotateFlip filter289 = null;
        private RotateByAngle filter290 = null;
        private Panels filter291 = null;
        private Panels filter292 = null;
        private Panels filter293 = null;
        private Panels filter294 = null;
        private Panels filter295 = null;
        private Panels filter296 = null;
        private Panels filter297 = null;
        private PopArtGirls filter298 = null;
        private PopArtGirls filter299 = null;
        private PopArtGirls filter300 = null;
        private Ruminations filter301 = null;
        private Ruminations filter302 = null;
        private Ruminations filter303 = null;
        private TomSlaughter filter304 = null;
        private TomSlaughter filter305 = null;
        private TomSlaughter filter306 = null;
        private TomSlaughter filter307 = null;
        private TomSlaughter filter308 = null;
        private CornerPin filter309 = null;
        private MeshWarp filter310 = null;
        private FourColorGradient filter311 = null;
        private SolidColor filter312 = null;
        private ConicalGradient filter313 = null;
        private Gradient filter314 = null;
        private Gradient filter315 = null;
        private MCGradient filter316 = null;
        private RetroPen filter317 = null;
        private TetrisPen filter318 = null;
        private ContentAwareFill filter319 = null;
        private GridLines filter320 = null;
        private MCShape filter321 = null;
        private Shape filter322 = null;
        private Shape filter323 = null;
        private Whisky1 filter324 = null;
        /// <summary>
        /// Slot numbers follow the case order, not the numbers in the class names, so filter325
        /// holds a Whisky4.
        /// </summary>
        private Whisky4 filter325 = null;
        private Whisky3 filter326 = null;
        private Whisky6 filter327 = null;
        private Whisky2 filter328 = null;
        private Whisky5 filter329 = null;
        private FrameParty filter330 = null;
        private FrameParty filter331 = null;
        private FrameParty filter332 = null;
        private RotateChannels filter333 = null;
        private RotateChannels filter334 = null;
        private RotateChannels filter335 = null;
        private RotateChannels filter336 = null;
        private RotateChannels filter337 = null;
        private BlackMask filter338 = null;
        private Collage filter339 = null;

        /// <summary>
        /// Returns the cached filter for effectType, building it on the first request. Any
        /// exception thrown while building it is swallowed and null comes back. The slot is
        /// assigned only after the constructor returns, so it stays null and the next call tries to
        /// build it again. An effect type with no case also yields null.
        /// </summary>
        public IFilter GetFilter(EffectType effectType)
        {
            try
            {
                // The null filter argument is never read in get mode.
                return Filter(effectType, null, true);
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Installs filter as the cached instance for effectType and disposes the previous one
        /// unless Equals reports them equal. Passing null disposes the old filter and clears the
        /// slot, so the next GetFilter builds a fresh one. All exceptions are swallowed, so callers
        /// get no signal that a filter of the wrong class was rejected.
        /// </summary>
        public void SetFilter(EffectType effectType, IFilter filter)
        {
            try
            {
                // The returned filter is the one just stored, so SetFilter has no use for it.
                Filter(effectType, filter, false);
            }
            catch { }
        }

        /// <summary>
        /// Shared worker for both directions. With get true it lazily creates and returns the
        /// slot's filter and never reads filter. With get false it installs filter in the slot and
        /// returns it. Every case keeps the same order: create only when getting, then dispose and
        /// clear the old filter, then cast and store the new one. Adding an effect kind needs a
        /// field, a case here, and a cast to the exact class that case constructs.
        /// </summary>
        private IFilter Filter(EffectType effectType, IFilter filter, bool get)
        {
            // Each EffectType maps to exactly one slot. Several slots share a class and pass
            // effectType to its constructor, so each variant keeps its own instance and its own
            // settings.
            switch (effectType)
            {
                // Colors
                case EffectType.BrightnessContrast:
                    // Creation happens only in get mode. SetFilter on an empty slot never builds a
                    // default instance first.
                    if (get && (filter1 == null))
                        filter1 = new BrightnessContrast();
                    // Set mode replaces whatever the slot holds, even when the slot is still
                    // empty.
                    if (!get)
                    {
                        // Dispose is skipped when Equals reports the incoming filter equal to the
                        // cached one. So setting back the instance that GetFilter returned leaves
                        // it usable. A null incoming filter counts as different, so the cached
                        // filter is disposed and the slot ends up empty.
                        if ((filter1 != null) && !filter1.Equals(filter))
                        {
                            // The collection owns cached filters. A filter released here must not
                            // be used again by any caller that obtained it earlier through
                            // GetFilter.
                            filter1.Dispose();
                            // Clearing the slot before the cast below matters. If that cast
                            // throws, the slot holds null instead of the disposed filter, and the
                            // next GetFilter builds a fresh instance rather than returning a
                            // released one.
                            filter1 = null;
                        }

                        // A null filter passes this cast and leaves the slot empty. A filter that
                        // is not a BrightnessContrast throws InvalidCastException, which SetFilter
                        // swallows. By then the previous filter has already been disposed and the
                        // slot is null.
                        filter1 = ((BrightnessContrast)(filter));
                    }
                    // When reached in get mode this is never null, because an empty slot was
                    // filled above or the constructor threw.
                    return filter1;
                // The remaining cases repeat this pattern, each with its own slot and class.
                // Comments below mark only where the constructed class, its arguments or the
                // accepted class differ from what the case name suggests.
                case EffectType.Curves:
                    if (get && (filter2 == null))
                        filter2 = new Curves();
                    if (!get)
                    {
                        if ((filter2 != null) && !filter2.Equals(filter))
                        {
                            filter2.Dispose();
                            filter2 = null;
                        }

                        filter2 = ((Curves)(filter));
                    }
                    return filter2;
                case EffectType.CyanMagentaYellowKey:
                    if (get && (filter3 == null))
                        filter3 = new CyanMagentaYellowKey();
                    if (!get)
                    {
                        if ((filter3 != null) && !filter3.Equals(filter))
                        {
                            filter3.Dispose();
                            filter3 = null;
                        }

                        filter3 = ((CyanMagentaYellowKey)(filter));
                    }
                    return filter3;
                case EffectType.GammaCorrection:
                    if (get && (filter4 == null))
                        filter4 = new GammaCorrection();
                    if (!get)
                    {
                        if ((filter4 != null) && !filter4.Equals(filter))
                        {
                            filter4.Dispose();
                            filter4 = null;
                        }

                        filter4 = ((GammaCorrection)(filter));
                    }
                    return filter4;
                case EffectType.GaussianBlur:
                    if (get && (filter5 == null))
                        filter5 = new GaussianBlur();
                    if (!get)
                    {
                        if ((filter5 != null) && !filter5.Equals(filter))
                        {
                            filter5.Dispose();
                            filter5 = null;
                        }

                        filter5 = ((GaussianBlur)(filter));
                    }
                    return filter5;
                case EffectType.HSLFiltering:
                    if (get && (filter6 == null))
                        filter6 = new HSLFiltering();
                    if (!get)
                    {
                        if ((filter6 != null) && !filter6.Equals(filter))
                        {
                            filter6.Dispose();
                            filter6 = null;
                        }

                        filter6 = ((HSLFiltering)(filter));
                    }
                    return filter6;
                case EffectType.HSLLinear:
                    if (get && (filter7 == null))
                        filter7 = new HSLLinear();
                    if (!get)
                    {
                        if ((filter7 != null) && !filter7.Equals(filter))
                        {
                            filter7.Dispose();
                            filter7 = null;
                        }

                        filter7 = ((HSLLinear)(filter));
                    }
                    return filter7;
                case EffectType.HSLCorrection:
                    if (get && (filter8 == null))
                        filter8 = new HSLCorrection();
                    if (!get)
                    {
                        if ((filter8 != null) && !filter8.Equals(filter))
                        {
                            filter8.Dispose();
                            filter8 = null;
                        }

                        filter8 = ((HSLCorrection)(filter));
                    }
                    return filter8;
                case EffectType.Levels:
                    if (get && (filter9 == null))
                        filter9 = new Levels();
                    if (!get)
                    {
                        if ((filter9 != null) && !filter9.Equals(filter))
                        {
                            filter9.Dispose();
                            filter9 = null;
                        }

                        filter9 = ((Levels)(filter));
                    }
                    return filter9;
                case EffectType.Mean:
                    if (get && (filter10 == null))
                        filter10 = new Mean();
                    if (!get)
                    {
                        if ((filter10 != null) && !filter10.Equals(filter))
                        {
                            filter10.Dispose();
                            filter10 = null;
                        }

                        filter10 = ((Mean)(filter));
                    }
                    return filter10;
                case EffectType.RedGreenBlue:
                    if (get && (filter11 == null))
                        filter11 = new RedGreenBlue();
                    if (!get)
                    {
                        if ((filter11 != null) && !filter11.Equals(filter))
                        {
                            filter11.Dispose();
                            filter11 = null;
                        }

                        filter11 = ((RedGreenBlue)(filter));
                    }
                    return filter11;
                case EffectType.Sharpen:
                    if (get && (filter12 == null))
                        filter12 = new Sharpen();
                    if (!get)
                    {
                        if ((filter12 != null) && !filter12.Equals(filter))
                        {
                            filter12.Dispose();
                            filter12 = null;
                        }

                        filter12 = ((Sharpen)(filter));
                    }
                    return filter12;
                case EffectType.TransparencyFromColor:
                    if (get && (filter13 == null))
                        filter13 = new TransparencyFromColor();
                    if (!get)
                    {
                        if ((filter13 != null) && !filter13.Equals(filter))
                        {
                            filter13.Dispose();
                            filter13 = null;
                        }

                        filter13 = ((TransparencyFromColor)(filter));
                    }
                    return filter13;
                // UnsharpMask is built with effectType because the same class also backs
                // PopArt_EmbossedPencil and PopArt_GraffitiPencil, each in its own slot.
                case EffectType.UnsharpMask:
                    if (get && (filter14 == null))
                        filter14 = new UnsharpMask(effectType);
                    if (!get)
                    {
                        if ((filter14 != null) && !filter14.Equals(filter))
                        {
                            filter14.Dispose();
                            filter14 = null;
                        }

                        filter14 = ((UnsharpMask)(filter));
                    }
                    return filter14;

                // Combined
                case EffectType.Coupe:
                    if (get && (filter15 == null))
                        filter15 = new Coupe();
                    if (!get)
                    {
                        if ((filter15 != null) && !filter15.Equals(filter))
                        {
                            filter15.Dispose();
                            filter15 = null;
                        }

                        filter15 = ((Coupe)(filter));
                    }
                    return filter15;
                case EffectType.BasicEffect:
                    if (get && (filter16 == null))
                        filter16 = new BasicEffect();
                    if (!get)
                    {
                        if ((filter16 != null) && !filter16.Equals(filter))
                        {
                            filter16.Dispose();
                            filter16 = null;
                        }

                        filter16 = ((BasicEffect)(filter));
                    }
                    return filter16;
                case EffectType.BrooklynBridge1:
                    if (get && (filter17 == null))
                        filter17 = new BrooklynBridge1();
                    if (!get)
                    {
                        if ((filter17 != null) && !filter17.Equals(filter))
                        {
                            filter17.Dispose();
                            filter17 = null;
                        }

                        filter17 = ((BrooklynBridge1)(filter));
                    }
                    return filter17;
                case EffectType.BrooklynBridge2:
                    if (get && (filter18 == null))
                        filter18 = new BrooklynBridge2();
                    if (!get)
                    {
                        if ((filter18 != null) && !filter18.Equals(filter))
                        {
                            filter18.Dispose();
                            filter18 = null;
                        }

                        filter18 = ((BrooklynBridge2)(filter));
                    }
                    return filter18;
                case EffectType.BrooklynBridge3:
                    if (get && (filter19 == null))
                        filter19 = new BrooklynBridge3();
                    if (!get)
                    {
                        if ((filter19 != null) && !filter19.Equals(filter))
                        {
                            filter19.Dispose();
                            filter19 = null;
                        }

                        filter19 = ((BrooklynBridge3)(filter));
                    }
                    return filter19;
                case EffectType.Guns:
                    if (get && (filter20 == null))
                        filter20 = new Guns();
                    if (!get)
                    {
                        if ((filter20 != null) && !filter20.Equals(filter))
                        {
                            filter20.Dispose();
                            filter20 = null;
                        }

                        filter20 = ((Guns)(filter));
                    }
                    return filter20;
                case EffectType.KarenKain:
                    if (get && (filter21 == null))
                        filter21 = new KarenKain();
                    if (!get)
                    {
                        if ((filter21 != null) && !filter21.Equals(filter))
                        {
                            filter21.Dispose();
                            filter21 = null;
                        }

                        filter21 = ((KarenKain)(filter));
                    }
                    return filter21;
                case EffectType.MildredScheel:
                    if (get && (filter22 == null))
                        filter22 = new MildredScheel();
                    if (!get)
                    {
                        if ((filter22 != null) && !filter22.Equals(filter))
                        {
                            filter22.Dispose();
                            filter22 = null;
                        }

                        filter22 = ((MildredScheel)(filter));
                    }
                    return filter22;
                // Sachiko1 and Sachiko2 share the Sachiko class. effectType picks the variant, and
                // each keeps its own instance in filter23 or filter24.
                case EffectType.Sachiko1:
                    if (get && (filter23 == null))
                        filter23 = new Sachiko(effectType);
                    if (!get)
                    {
                        if ((filter23 != null) && !filter23.Equals(filter))
                        {
                            filter23.Dispose();
                            filter23 = null;
                        }

                        filter23 = ((Sachiko)(filter));
                    }
                    return filter23;
                // The cast in the set branch checks only the class. SetFilter for Sachiko2
                // therefore stores any Sachiko, whichever variant it was built as, and the same
                // holds for every shared class below.
                case EffectType.Sachiko2:
                    if (get && (filter24 == null))
                        filter24 = new Sachiko(effectType);
                    if (!get)
                    {
                        if ((filter24 != null) && !filter24.Equals(filter))
                        {
                            filter24.Dispose();
                            filter24 = null;
                        }

                        filter24 = ((Sachiko)(filter));
                    }
                    return filter24;
                // SpeedSkater1 has its own class with a parameterless constructor, unlike
                // SpeedSkater2 and SpeedSkater3, which share SpeedSkater.
                case EffectType.SpeedSkater1:
                    if (get && (filter25 == null))
                        filter25 = new SpeedSkater1();
                    if (!get)
                    {
                        if ((filter25 != null) && !filter25.Equals(filter))
                        {
                            filter25.Dispose();
                            filter25 = null;
                        }

                        filter25 = ((SpeedSkater1)(filter));
                    }
                    return filter25;
                // SpeedSkater2 and SpeedSkater3 are both SpeedSkater built with effectType.
                // SetFilter for either needs a SpeedSkater, not a SpeedSkater1.
                case EffectType.SpeedSkater2:
                    if (get && (filter26 == null))
                        filter26 = new SpeedSkater(effectType);
                    if (!get)
                    {
                        if ((filter26 != null) && !filter26.Equals(filter))
                        {
                            filter26.Dispose();
                            filter26 = null;
                        }

                        filter26 = ((SpeedSkater)(filter));
                    }
                    return filter26;
                case EffectType.SpeedSkater3:
                    if (get && (filter27 == null))
                        filter27 = new SpeedSkater(effectType);
                    if (!get)
                    {
                        if ((filter27 != null) && !filter27.Equals(filter))
                        {
                            filter27.Dispose();
                            filter27 = null;
                        }

                        filter27 = ((SpeedSkater)(filter));
                    }
                    return filter27;
                // TripleElvis is also the class behind BlueElvis. The two effect kinds keep
                // separate instances, told apart by effectType.
                case EffectType.TripleElvis:
                    if (get && (filter28 == null))
                        filter28 = new TripleElvis(effectType);
                    if (!get)
                    {
                        if ((filter28 != null) && !filter28.Equals(filter))
                        {
                            filter28.Dispose();
                            filter28 = null;
                        }

                        filter28 = ((TripleElvis)(filter));
                    }
                    return filter28;
                // Vectorize1 and Vectorize share the Vectorize class but not an instance; they
                // live in filter29 and filter70.
                case EffectType.Vectorize1:
                    if (get && (filter29 == null))
                        filter29 = new Vectorize(effectType);
                    if (!get)
                    {
                        if ((filter29 != null) && !filter29.Equals(filter))
                        {
                            filter29.Dispose();
                            filter29 = null;
                        }

                        filter29 = ((Vectorize)(filter));
                    }
                    return filter29;
                case EffectType.WillyBrandt:
                    if (get && (filter30 == null))
                        filter30 = new WillyBrandt();
                    if (!get)
                    {
                        if ((filter30 != null) && !filter30.Equals(filter))
                        {
                            filter30.Dispose();
                            filter30 = null;
                        }

                        filter30 = ((WillyBrandt)(filter));
                    }
                    return filter30;

                // Jpg
                case EffectType.GIF_Quality:
                    if (get && (filter31 == null))
                        filter31 = new GIFQuality();
                    if (!get)
                    {
                        if ((filter31 != null) && !filter31.Equals(filter))
                        {
                            filter31.Dispose();
                            filter31 = null;
                        }

                        filter31 = ((GIFQuality)(filter));
                    }
                    return filter31;
                case EffectType.JPG_Quality:
                    if (get && (filter32 == null))
                        filter32 = new JPGQuality();
                    if (!get)
                    {
                        if ((filter32 != null) && !filter32.Equals(filter))
                        {
                            filter32.Dispose();
                            filter32 = null;
                        }

                        filter32 = ((JPGQuality)(filter));
                    }
                    return filter32;

                // Math
                case EffectType.AdvancedMultiply:
                    if (get && (filter33 == null))
                        filter33 = new AdvancedMultiply();
                    if (!get)
                    {
                        if ((filter33 != null) && !filter33.Equals(filter))
                        {
                            filter33.Dispose();
                            filter33 = null;
                        }

                        filter33 = ((AdvancedMultiply)(filter));
                    }
                    return filter33;
                case EffectType.CanvasSize:
                    if (get && (filter34 == null))
                        filter34 = new CanvasSize();
                    if (!get)
                    {
                        if ((filter34 != null) && !filter34.Equals(filter))
                        {
                            filter34.Dispose();
                            filter34 = null;
                        }

                        filter34 = ((CanvasSize)(filter));
                    }
                    return filter34;
                case EffectType.ContentAwareScale:
                    if (get && (filter35 == null))
                        filter35 = new ContentAwareScale();
                    if (!get)
                    {
                        if ((filter35 != null) && !filter35.Equals(filter))
                        {
                            filter35.Dispose();
                            filter35 = null;
                        }

                        filter35 = ((ContentAwareScale)(filter));
                    }
                    return filter35;
                case EffectType.Crop:
                    if (get && (filter36 == null))
                        filter36 = new Crop();
                    if (!get)
                    {
                        if ((filter36 != null) && !filter36.Equals(filter))
                        {
                            filter36.Dispose();
                            filter36 = null;
                        }

                        filter36 = ((Crop)(filter));
                    }
                    return filter36;
                case EffectType.DropShadow:
                    if (get && (filter37 == null))
                        filter37 = new DropShadow();
                    if (!get)
                    {
                        if ((filter37 != null) && !filter37.Equals(filter))
                        {
                            filter37.Dispose();
                            filter37 = null;
                        }

                        filter37 = ((DropShadow)(filter));
                    }
                    return filter37;
                case EffectType.ImageFill:
                    if (get && (filter38 == null))
                        filter38 = new ImageFill();
                    if (!get)
                    {
                        if ((filter38 != null) && !filter38.Equals(filter))
                        {
                            filter38.Dispose();
                            filter38 = null;
                        }

                        filter38 = ((ImageFill)(filter));
                    }
                    return filter38;
                // The RotateFlipType passed here fixes the transform for this instance.
                // VerticalFlip, HorizontalFlip, Rotate_90, Rotate_180 and Rotate_270 each cache
                // their own RotateFlip.
                case EffectType.VerticalFlip:
                    if (get && (filter39 == null))
                        filter39 = new RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    if (!get)
                    {
                        if ((filter39 != null) && !filter39.Equals(filter))
                        {
                            filter39.Dispose();
                            filter39 = null;
                        }

                        filter39 = ((RotateFlip)(filter));
                    }
                    return filter39;
                // A RotateFlip passed to SetFilter for HorizontalFlip is stored as is. The
                // transform it applies is whatever it was built with, not necessarily
                // Rotate180FlipX.
                case EffectType.HorizontalFlip:
                    if (get && (filter40 == null))
                        filter40 = new RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    if (!get)
                    {
                        if ((filter40 != null) && !filter40.Equals(filter))
                        {
                            filter40.Dispose();
                            filter40 = null;
                        }

                        filter40 = ((RotateFlip)(filter));
                    }
                    return filter40;
                case EffectType.GalleryWrap:
                    if (get && (filter41 == null))
                        filter41 = new GalleryWrap();
                    if (!get)
                    {
                        if ((filter41 != null) && !filter41.Equals(filter))
                        {
                            filter41.Dispose();
                            filter41 = null;
                        }

                        filter41 = ((GalleryWrap)(filter));
                    }
                    return filter41;
                case EffectType.Multiply:
                    if (get && (filter42 == null))
                        filter42 = new Multiply();
                    if (!get)
                    {
                        if ((filter42 != null) && !filter42.Equals(filter))
                        {
                            filter42.Dispose();
                            filter42 = null;
                        }

                        filter42 = ((Multiply)(filter));
                    }
                    return filter42;
                case EffectType.Offset:
                    if (get && (filter43 == null))
                        filter43 = new Offset();
                    if (!get)
                    {
                        if ((filter43 != null) && !filter43.Equals(filter))
                        {
                            filter43.Dispose();
                            filter43 = null;
                        }

                        filter43 = ((Offset)(filter));
                    }
                    return filter43;
                case EffectType.Resize:
                    if (get && (filter44 == null))
                        filter44 = new Resize();
                    if (!get)
                    {
                        if ((filter44 != null) && !filter44.Equals(filter))
                        {
                            filter44.Dispose();
                            filter44 = null;
                        }

                        filter44 = ((Resize)(filter));
                    }
                    return filter44;
                case EffectType.Watermark:
                    if (get && (filter45 == null))
                        filter45 = new Watermark();
                    if (!get)
                    {
                        if ((filter45 != null) && !filter45.Equals(filter))
                        {
                            filter45.Dispose();
                            filter45 = null;
                        }

                        filter45 = ((Watermark)(filter));
                    }
                    return filter45;

                // Miscellaneous
                case EffectType.Afterglow:
                    // Afterglow, PopArt_ArrangementYellow and ULM4CG are all MCGradient built with
                    // their own effectType, kept in three separate slots.
                    if (get && (filter46 == null))
                        filter46 = new MCGradient(effectType);
                    if (!get)
                    {
                        if ((filter46 != null) && !filter46.Equals(filter))
                        {
                            filter46.Dispose();
                            filter46 = null;
                        }

                        filter46 = ((MCGradient)(filter));
                    }
                    return filter46;
                // AnotherDay, NewDay, NightAndDay, OldTimes and Pink share
                // VectorThresholdBackground, each slot built with its own effectType.
                case EffectType.AnotherDay:
                    if (get && (filter47 == null))
                        filter47 = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((filter47 != null) && !filter47.Equals(filter))
                        {
                            filter47.Dispose();
                            filter47 = null;
                        }

                        filter47 = ((VectorThresholdBackground)(filter));
                    }
                    return filter47;
                case EffectType.Banksy:
                    if (get && (filter48 == null))
                        filter48 = new Banksy();
                    if (!get)
                    {
                        if ((filter48 != null) && !filter48.Equals(filter))
                        {
                            filter48.Dispose();
                            filter48 = null;
                        }

                        filter48 = ((Banksy)(filter));
                    }
                    return filter48;
                // BlueElvis is built as a TripleElvis, not an Elvis, so SetFilter for it needs a
                // TripleElvis.
                case EffectType.BlueElvis:
                    if (get && (filter49 == null))
                        filter49 = new TripleElvis(effectType);
                    if (!get)
                    {
                        if ((filter49 != null) && !filter49.Equals(filter))
                        {
                            filter49.Dispose();
                            filter49 = null;
                        }

                        filter49 = ((TripleElvis)(filter));
                    }
                    return filter49;
                case EffectType.Buddha1:
                    if (get && (filter50 == null))
                        filter50 = new Buddha1();
                    if (!get)
                    {
                        if ((filter50 != null) && !filter50.Equals(filter))
                        {
                            filter50.Dispose();
                            filter50 = null;
                        }

                        filter50 = ((Buddha1)(filter));
                    }
                    return filter50;
                case EffectType.Buddha2:
                    if (get && (filter51 == null))
                        filter51 = new Buddha2();
                    if (!get)
                    {
                        if ((filter51 != null) && !filter51.Equals(filter))
                        {
                            filter51.Dispose();
                            filter51 = null;
                        }

                        filter51 = ((Buddha2)(filter));
                    }
                    return filter51;
                case EffectType.CocaCola2:
                    if (get && (filter52 == null))
                        filter52 = new CocaCola2();
                    if (!get)
                    {
                        if ((filter52 != null) && !filter52.Equals(filter))
                        {
                            filter52.Dispose();
                            filter52 = null;
                        }

                        filter52 = ((CocaCola2)(filter));
                    }
                    return filter52;
                case EffectType.Dots:
                    if (get && (filter53 == null))
                        filter53 = new Dots();
                    if (!get)
                    {
                        if ((filter53 != null) && !filter53.Equals(filter))
                        {
                            filter53.Dispose();
                            filter53 = null;
                        }

                        filter53 = ((Dots)(filter));
                    }
                    return filter53;
                // Elvis, PinkElvis and GreenElvis share the Elvis class and differ only in the
                // effectType given to the constructor.
                case EffectType.Elvis:
                    if (get && (filter54 == null))
                        filter54 = new Elvis(effectType);
                    if (!get)
                    {
                        if ((filter54 != null) && !filter54.Equals(filter))
                        {
                            filter54.Dispose();
                            filter54 = null;
                        }

                        filter54 = ((Elvis)(filter));
                    }
                    return filter54;
                case EffectType.PinkElvis:
                    if (get && (filter55 == null))
                        filter55 = new Elvis(effectType);
                    if (!get)
                    {
                        if ((filter55 != null) && !filter55.Equals(filter))
                        {
                            filter55.Dispose();
                            filter55 = null;
                        }

                        filter55 = ((Elvis)(filter));
                    }
                    return filter55;
                case EffectType.GreenElvis:
                    if (get && (filter56 == null))
                        filter56 = new Elvis(effectType);
                    if (!get)
                    {
                        if ((filter56 != null) && !filter56.Equals(filter))
                        {
                            filter56.Dispose();
                            filter56 = null;
                        }

                        filter56 = ((Elvis)(filter));
                    }
                    return filter56;
                case EffectType.Halftone:
                    if (get && (filter57 == null))
                        filter57 = new Halftone();
                    if (!get)
                    {
                        if ((filter57 != null) && !filter57.Equals(filter))
                        {
                            filter57.Dispose();
                            filter57 = null;
                        }

                        filter57 = ((Halftone)(filter));
                    }
                    return filter57;
                case EffectType.Martini:
                    if (get && (filter58 == null))
                        filter58 = new Martini();
                    if (!get)
                    {
                        if ((filter58 != null) && !filter58.Equals(filter))
                        {
                            filter58.Dispose();
                            filter58 = null;
                        }

                        filter58 = ((Martini)(filter));
                    }
                    return filter58;
                case EffectType.NeonArt:
                    if (get && (filter59 == null))
                        filter59 = new NeonArt();
                    if (!get)
                    {
                        if ((filter59 != null) && !filter59.Equals(filter))
                        {
                            filter59.Dispose();
                            filter59 = null;
                        }

                        filter59 = ((NeonArt)(filter));
                    }
                    return filter59;
                case EffectType.NeonGlow2:
                    if (get && (filter60 == null))
                        filter60 = new NeonGlow2();
                    if (!get)
                    {
                        if ((filter60 != null) && !filter60.Equals(filter))
                        {
                            filter60.Dispose();
                            filter60 = null;
                        }

                        filter60 = ((NeonGlow2)(filter));
                    }
                    return filter60;
                case EffectType.NewDay:
                    if (get && (filter61 == null))
                        filter61 = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((filter61 != null) && !filter61.Equals(filter))
                        {
                            filter61.Dispose();
                            filter61 = null;
                        }

                        filter61 = ((VectorThresholdBackground)(filter));
                    }
                    return filter61;
                case EffectType.NightAndDay:
                    if (get && (filter62 == null))
                        filter62 = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((filter62 != null) && !filter62.Equals(filter))
                        {
                            filter62.Dispose();
                            filter62 = null;
                        }

                        filter62 = ((VectorThresholdBackground)(filter));
                    }
                    return filter62;
                case EffectType.OldTimes:
                    if (get && (filter63 == null))
                        filter63 = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((filter63 != null) && !filter63.Equals(filter))
                        {
                            filter63.Dispose();
                            filter63 = null;
                        }

                        filter63 = ((VectorThresholdBackground)(filter));
                    }
                    return filter63;
                case EffectType.Pink:
                    if (get && (filter64 == null))
                        filter64 = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((filter64 != null) && !filter64.Equals(filter))
                        {
                            filter64.Dispose();
                            filter64 = null;
                        }

                        filter64 = ((VectorThresholdBackground)(filter));
                    }
                    return filter64;
                case EffectType.Lichtenstein:
                    if (get && (filter65 == null))
                        filter65 = new Lichtenstein();
                    if (!get)
                    {
                        if ((filter65 != null) && !filter65.Equals(filter))
                        {
                            filter65.Dispose();
                            filter65 = null;
                        }

                        filter65 = ((Lichtenstein)(filter));
                    }
                    return filter65;
                case EffectType.EndlessSummer:
                    if (get && (filter66 == null))
                        filter66 = new EndlessSummer();
                    if (!get)
                    {
                        if ((filter66 != null) && !filter66.Equals(filter))
                        {
                            filter66.Dispose();
                            filter66 = null;
                        }

                        filter66 = ((EndlessSummer)(filter));
                    }
                    return filter66;
                // The effect kind is YesWeCan1 but the class is YesWeCan with a parameterless
                // constructor, so SetFilter here needs a YesWeCan.
                case EffectType.YesWeCan1:
                    if (get && (filter67 == null))
                        filter67 = new YesWeCan();
                    if (!get)
                    {
                        if ((filter67 != null) && !filter67.Equals(filter))
                        {
                            filter67.Dispose();
                            filter67 = null;
                        }

                        filter67 = ((YesWeCan)(filter));
                    }
                    return filter67;
                // ClearImage receives effectType even though it is the only case here that
                // constructs a ClearImage.
                case EffectType.ClearImage:
                    if (get && (filter68 == null))
                        filter68 = new ClearImage(effectType);
                    if (!get)
                    {
                        if ((filter68 != null) && !filter68.Equals(filter))
                        {
                            filter68.Dispose();
                            filter68 = null;
                        }

                        filter68 = ((ClearImage)(filter));
                    }
                    return filter68;
                case EffectType.RedEyeRemoval:
                    if (get && (filter69 == null))
                        filter69 = new RedEyeRemoval();
                    if (!get)
                    {
                        if ((filter69 != null) && !filter69.Equals(filter))
                        {
                            filter69.Dispose();
                            filter69 = null;
                        }

                        filter69 = ((RedEyeRemoval)(filter));
                    }
                    return filter69;
                // This Vectorize instance is separate from the one cached for Vectorize1.
                case EffectType.Vectorize:
                    if (get && (filter70 == null))
                        filter70 = new Vectorize(effectType);
                    if (!get)
                    {
                        if ((filter70 != null) && !filter70.Equals(filter))
                        {
                            filter70.Dispose();
                            filter70 = null;
                        }

                        filter70 = ((Vectorize)(filter));
                    }
                    return filter70;

                // Noise
                case EffectType.AddNoise:
                    if (get && (filter71 == null))
                        filter71 = new AddNoise();
                    if (!get)
                    {
                        if ((filter71 != null) && !filter71.Equals(filter))
                        {
                            filter71.Dispose();
                            filter71 = null;
                        }

                        filter71 = ((AddNoise)(filter));
                    }
                    return filter71;
                case EffectType.Despeckle:
                    if (get && (filter72 == null))
                        filter72 = new Despeckle();
                    if (!get)
                    {
                        if ((filter72 != null) && !filter72.Equals(filter))
                        {
                            filter72.Dispose();
                            filter72 = null;
                        }

                        filter72 = ((Despeckle)(filter));
                    }
                    return filter72;
                case EffectType.EdgePreservingBlur:
                    if (get && (filter73 == null))
                        filter73 = new EdgePreservingBlur();
                    if (!get)
                    {
                        if ((filter73 != null) && !filter73.Equals(filter))
                        {
                            filter73.Dispose();
                            filter73 = null;
                        }

                        filter73 = ((EdgePreservingBlur)(filter));
                    }
                    return filter73;
                case EffectType.Median:
                    if (get && (filter74 == null))
                        filter74 = new Median();
                    if (!get)
                    {
                        if ((filter74 != null) && !filter74.Equals(filter))
                        {
                            filter74.Dispose();
                            filter74 = null;
                        }

                        filter74 = ((Median)(filter));
                    }
                    return filter74;

                // Popart Effects
                case EffectType.PopArt_Arrangement:
                    // PopArt_Arrangement is built as a ChannelFiltering, while most of its
                    // Arrangement siblings use ChannelFilter. SetFilter here needs a
                    // ChannelFiltering.
                    if (get && (filter75 == null))
                        filter75 = new ChannelFiltering();
                    if (!get)
                    {
                        if ((filter75 != null) && !filter75.Equals(filter))
                        {
                            filter75.Dispose();
                            filter75 = null;
                        }

                        filter75 = ((ChannelFiltering)(filter));
                    }
                    return filter75;
                // Cyan, Magenta, Key, R, G and B each hold their own ChannelFilter built with
                // their own effectType.
                case EffectType.PopArt_ArrangementCyan:
                    if (get && (filter76 == null))
                        filter76 = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((filter76 != null) && !filter76.Equals(filter))
                        {
                            filter76.Dispose();
                            filter76 = null;
                        }

                        filter76 = ((ChannelFilter)(filter));
                    }
                    return filter76;
                case EffectType.PopArt_ArrangementMagenta:
                    if (get && (filter77 == null))
                        filter77 = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((filter77 != null) && !filter77.Equals(filter))
                        {
                            filter77.Dispose();
                            filter77 = null;
                        }

                        filter77 = ((ChannelFilter)(filter));
                    }
                    return filter77;
                // Yellow is the one member of this set built as an MCGradient, not a
                // ChannelFilter. SetFilter for it needs an MCGradient.
                case EffectType.PopArt_ArrangementYellow:
                    if (get && (filter78 == null))
                        filter78 = new MCGradient(effectType);
                    if (!get)
                    {
                        if ((filter78 != null) && !filter78.Equals(filter))
                        {
                            filter78.Dispose();
                            filter78 = null;
                        }

                        filter78 = ((MCGradient)(filter));
                    }
                    return filter78;
                case EffectType.PopArt_ArrangementKey:
                    if (get && (filter79 == null))
                        filter79 = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((filter79 != null) && !filter79.Equals(filter))
                        {
                            filter79.Dispose();
                            filter79 = null;
                        }

                        filter79 = ((ChannelFilter)(filter));
                    }
                    return filter79;
                // Hue uses its own parameterless class, unlike the channel-based Arrangement cases
                // around it.
                case EffectType.PopArt_ArrangementHue:
                    if (get && (filter80 == null))
                        filter80 = new Hue();
                    if (!get)
                    {
                        if ((filter80 != null) && !filter80.Equals(filter))
                        {
                            filter80.Dispose();
                            filter80 = null;
                        }

                        filter80 = ((Hue)(filter));
                    }
                    return filter80;
                case EffectType.PopArt_ArrangementR:
                    if (get && (filter81 == null))
                        filter81 = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((filter81 != null) && !filter81.Equals(filter))
                        {
                            filter81.Dispose();
                            filter81 = null;
                        }

                        filter81 = ((ChannelFilter)(filter));
                    }
                    return filter81;
                case EffectType.PopArt_ArrangementG:
                    if (get && (filter82 == null))
                        filter82 = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((filter82 != null) && !filter82.Equals(filter))
                        {
                            filter82.Dispose();
                            filter82 = null;
                        }

                        filter82 = ((ChannelFilter)(filter));
                    }
                    return filter82;
                case EffectType.PopArt_ArrangementB:
                    if (get && (filter83 == null))
                        filter83 = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((filter83 != null) && !filter83.Equals(filter))
                        {
                            filter83.Dispose();
                            filter83 = null;
                        }

                        filter83 = ((ChannelFilter)(filter));
                    }
                    return filter83;
                case EffectType.PopArt_BevelEdges:
                    if (get && (filter84 == null))
                        filter84 = new BevelEdges();
                    if (!get)
                    {
                        if ((filter84 != null) && !filter84.Equals(filter))
                        {
                            filter84.Dispose();
                            filter84 = null;
                        }

                        filter84 = ((BevelEdges)(filter));
                    }
                    return filter84;
                case EffectType.PopArt_Cube:
                    if (get && (filter85 == null))
                        filter85 = new Cube();
                    if (!get)
                    {
                        if ((filter85 != null) && !filter85.Equals(filter))
                        {
                            filter85.Dispose();
                            filter85 = null;
                        }

                        filter85 = ((Cube)(filter));
                    }
                    return filter85;
                case EffectType.PopArt_MapImage:
                    if (get && (filter86 == null))
                        filter86 = new MapImage();
                    if (!get)
                    {
                        if ((filter86 != null) && !filter86.Equals(filter))
                        {
                            filter86.Dispose();
                            filter86 = null;
                        }

                        filter86 = ((MapImage)(filter));
                    }
                    return filter86;
                case EffectType.PopArt_Photobend:
                    if (get && (filter87 == null))
                        filter87 = new Photobend();
                    if (!get)
                    {
                        if ((filter87 != null) && !filter87.Equals(filter))
                        {
                            filter87.Dispose();
                            filter87 = null;
                        }

                        filter87 = ((Photobend)(filter));
                    }
                    return filter87;
                case EffectType.PopArt_Photofold:
                    if (get && (filter88 == null))
                        filter88 = new Photofold();
                    if (!get)
                    {
                        if ((filter88 != null) && !filter88.Equals(filter))
                        {
                            filter88.Dispose();
                            filter88 = null;
                        }

                        filter88 = ((Photofold)(filter));
                    }
                    return filter88;
                case EffectType.PopArt_BlackPencil:
                    if (get && (filter89 == null))
                        filter89 = new BlackPencil();
                    if (!get)
                    {
                        if ((filter89 != null) && !filter89.Equals(filter))
                        {
                            filter89.Dispose();
                            filter89 = null;
                        }

                        filter89 = ((BlackPencil)(filter));
                    }
                    return filter89;
                // PopArt_Morphology1 and PopArt_Morphology2 are TomSlaughter instances built with
                // effectType, the same class as TomSlaughter1 to TomSlaughter5. All seven keep
                // separate slots.
                case EffectType.PopArt_Morphology1:
                    if (get && (filter90 == null))
                        filter90 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((filter90 != null) && !filter90.Equals(filter))
                        {
                            filter90.Dispose();
                            filter90 = null;
                        }

                        filter90 = ((TomSlaughter)(filter));
                    }
                    return filter90;
                case EffectType.PopArt_Morphology2:
                    if (get && (filter91 == null))
                        filter91 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((filter91 != null) && !filter91.Equals(filter))
                        {
                            filter91.Dispose();
                            filter91 = null;
                        }

                        filter91 = ((TomSlaughter)(filter));
                    }
                    return filter91;
                case EffectType.PopArt_ColorAccent:
                    if (get && (filter92 == null))
                        filter92 = new ColorAccent();
                    if (!get)
                    {
                        if ((filter92 != null) && !filter92.Equals(filter))
                        {
                            filter92.Dispose();
                            filter92 = null;
                        }

                        filter92 = ((ColorAccent)(filter));
                    }
                    return filter92;
                case EffectType.PopArt_DiscoLights:
                    if (get && (filter93 == null))
                        filter93 = new DiscoLights();
                    if (!get)
                    {
                        if ((filter93 != null) && !filter93.Equals(filter))
                        {
                            filter93.Dispose();
                            filter93 = null;
                        }

                        filter93 = ((DiscoLights)(filter));
                    }
                    return filter93;
                // A third UnsharpMask slot, next to filter14 and filter96, built with this case's
                // effectType.
                case EffectType.PopArt_EmbossedPencil:
                    if (get && (filter94 == null))
                        filter94 = new UnsharpMask(effectType);
                    if (!get)
                    {
                        if ((filter94 != null) && !filter94.Equals(filter))
                        {
                            filter94.Dispose();
                            filter94 = null;
                        }

                        filter94 = ((UnsharpMask)(filter));
                    }
                    return filter94;
                case EffectType.PopArt_Graffiti:
                    if (get && (filter95 == null))
                        filter95 = new Graffiti();
                    if (!get)
                    {
                        if ((filter95 != null) && !filter95.Equals(filter))
                        {
                            filter95.Dispose();
                            filter95 = null;
                        }

                        filter95 = ((Graffiti)(filter));
                    }
                    return filter95;
                case EffectType.PopArt_GraffitiPencil:
                    if (get && (filter96 == null))
                        filter96 = new UnsharpMask(effectType);
                    if (!get)
                    {
                        if ((filter96 != null) && !filter96.Equals(filter))
                        {
                            filter96.Dispose();
                            filter96 = null;
                        }

                        filter96 = ((UnsharpMask)(filter));
                    }
                    return filter96;
                case EffectType.PopArt_PhotoMosaicSimple:
                    if (get && (filter97 == null))
                        filter97 = new PhotoMosaicSimple();
                    if (!get)
                    {
                        if ((filter97 != null) && !filter97.Equals(filter))
                        {
                            filter97.Dispose();
                            filter97 = null;
                        }

                        filter97 = ((PhotoMosaicSimple)(filter));
                    }
                    return filter97;
                case EffectType.PopArt_Posterize:
                    if (get && (filter98 == null))
                        filter98 = new Posterize();
                    if (!get)
                    {
                        if ((filter98 != null) && !filter98.Equals(filter))
                        {
                            filter98.Dispose();
                            filter98 = null;
                        }

                        filter98 = ((Posterize)(filter));
                    }
                    return filter98;
                case EffectType.PopArt_Psychedelic:
                    if (get && (filter99 == null))
                        filter99 = new Psychedelic();
                    if (!get)
                    {
                        if ((filter99 != null) && !filter99.Equals(filter))
                        {
                            filter99.Dispose();
                            filter99 = null;
                        }

                        filter99 = ((Psychedelic)(filter));
                    }
                    return filter99;
                case EffectType.PopArt_Sketch:
                    if (get && (filter100 == null))
                        filter100 = new Sketch();
                    if (!get)
                    {
                        if ((filter100 != null) && !filter100.Equals(filter))
                        {
                            filter100.Dispose();
                            filter100 = null;
                        }

                        filter100 = ((Sketch)(filter));
                    }
                    return filter100;
                case EffectType.PopArt_Solarize:
                    if (get && (filter101 == null))
                        filter101 = new Solarize();
                    if (!get)
                    {
                        if ((filter101 != null) && !filter101.Equals(filter))
                        {
                            filter101.Dispose();
                            filter101 = null;
                        }

                        filter101 = ((Solarize)(filter));
                    }
                    return filter101;
                case EffectType.PopArt_StainedGlass:
                    if (get && (filter102 == null))
                        filter102 = new StainedGlass();
                    if (!get)
                    {
                        if ((filter102 != null) && !filter102.Equals(filter))
                        {
                            filter102.Dispose();
                            filter102 = null;
                        }

                        filter102 = ((StainedGlass)(filter));
                    }
                    return filter102;
                case EffectType.PopArt_StreetArtStencil:
                    if (get && (filter103 == null))
                        filter103 = new StreetArtStencil();
                    if (!get)
                    {
                        if ((filter103 != null) && !filter103.Equals(filter))
                        {
                            filter103.Dispose();
                            filter103 = null;
                        }

                        filter103 = ((StreetArtStencil)(filter));
                    }
                    return filter103;
                case EffectType.PopArt_ThresholdLines:
                    if (get && (filter104 == null))
                        filter104 = new ThresholdLines();
                    if (!get)
                    {
                        if ((filter104 != null) && !filter104.Equals(filter))
                        {
                            filter104.Dispose();
                            filter104 = null;
                        }

                        filter104 = ((ThresholdLines)(filter));
                    }
                    return filter104;
                case EffectType.PopArt_UrbanInk:
                    if (get && (filter105 == null))
                        filter105 = new UrbanInk();
                    if (!get)
                    {
                        if ((filter105 != null) && !filter105.Equals(filter))
                        {
                            filter105.Dispose();
                            filter105 = null;
                        }

                        filter105 = ((UrbanInk)(filter));
                    }
                    return filter105;

                //Blur
                case EffectType.Correlation:
                    // Correlation takes effectType even though it is the only Correlation case in
                    // this switch.
                    if (get && (filter106 == null))
                        filter106 = new Correlation(effectType);
                    if (!get)
                    {
                        if ((filter106 != null) && !filter106.Equals(filter))
                        {
                            filter106.Dispose();
                            filter106 = null;
                        }

                        filter106 = ((Correlation)(filter));
                    }
                    return filter106;
                case EffectType.MotionBlur:
                    if (get && (filter107 == null))
                        filter107 = new MotionBlur();
                    if (!get)
                    {
                        if ((filter107 != null) && !filter107.Equals(filter))
                        {
                            filter107.Dispose();
                            filter107 = null;
                        }

                        filter107 = ((MotionBlur)(filter));
                    }
                    return filter107;
                case EffectType.RadialBlur:
                    if (get && (filter108 == null))
                        filter108 = new RadialBlur();
                    if (!get)
                    {
                        if ((filter108 != null) && !filter108.Equals(filter))
                        {
                            filter108.Dispose();
                            filter108 = null;
                        }

                        filter108 = ((RadialBlur)(filter));
                    }
                    return filter108;
                case EffectType.SpinBlur:
                    if (get && (filter109 == null))
                        filter109 = new SpinBlur();
                    if (!get)
                    {
                        if ((filter109 != null) && !filter109.Equals(filter))
                        {
                            filter109.Dispose();
                            filter109 = null;
                        }

                        filter109 = ((SpinBlur)(filter));
                    }
                    return filter109;
                case EffectType.ZoomBlur:
                    if (get && (filter110 == null))
                        filter110 = new ZoomBlur();
                    if (!get)
                    {
                        if ((filter110 != null) && !filter110.Equals(filter))
                        {
                            filter110.Dispose();
                            filter110 = null;
                        }

                        filter110 = ((ZoomBlur)(filter));
                    }
                    return filter110;

                // Stylize
                case EffectType.Polaroid1:
                    // Polaroid1 shares the Polaroid class with Photo1 to Photo5 and Photo7 to
                    // Photo10. Each is a separate instance built with its own effectType.
                    if (get && (filter111 == null))
                        filter111 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter111 != null) && !filter111.Equals(filter))
                        {
                            filter111.Dispose();
                            filter111 = null;
                        }

                        filter111 = ((Polaroid)(filter));
                    }
                    return filter111;
                case EffectType.Grayscale:
                    if (get && (filter112 == null))
                        filter112 = new Grayscale();
                    if (!get)
                    {
                        if ((filter112 != null) && !filter112.Equals(filter))
                        {
                            filter112.Dispose();
                            filter112 = null;
                        }

                        filter112 = ((Grayscale)(filter));
                    }
                    return filter112;
                // Holga1 and Holga2 share Holga and are told apart by effectType.
                case EffectType.Holga1:
                    if (get && (filter113 == null))
                        filter113 = new Holga(effectType);
                    if (!get)
                    {
                        if ((filter113 != null) && !filter113.Equals(filter))
                        {
                            filter113.Dispose();
                            filter113 = null;
                        }

                        filter113 = ((Holga)(filter));
                    }
                    return filter113;
                case EffectType.Holga2:
                    if (get && (filter114 == null))
                        filter114 = new Holga(effectType);
                    if (!get)
                    {
                        if ((filter114 != null) && !filter114.Equals(filter))
                        {
                            filter114.Dispose();
                            filter114 = null;
                        }

                        filter114 = ((Holga)(filter));
                    }
                    return filter114;
                case EffectType.Invert:
                    if (get && (filter115 == null))
                        filter115 = new Invert();
                    if (!get)
                    {
                        if ((filter115 != null) && !filter115.Equals(filter))
                        {
                            filter115.Dispose();
                            filter115 = null;
                        }

                        filter115 = ((Invert)(filter));
                    }
                    return filter115;
                case EffectType.InvertLuminance:
                    if (get && (filter116 == null))
                        filter116 = new InvertLuminance();
                    if (!get)
                    {
                        if ((filter116 != null) && !filter116.Equals(filter))
                        {
                            filter116.Dispose();
                            filter116 = null;
                        }

                        filter116 = ((InvertLuminance)(filter));
                    }
                    return filter116;
                case EffectType.ReduceColors:
                    if (get && (filter117 == null))
                        filter117 = new ReduceColors();
                    if (!get)
                    {
                        if ((filter117 != null) && !filter117.Equals(filter))
                        {
                            filter117.Dispose();
                            filter117 = null;
                        }

                        filter117 = ((ReduceColors)(filter));
                    }
                    return filter117;
                case EffectType.ReplaceColor:
                    if (get && (filter118 == null))
                        filter118 = new ReplaceColor();
                    if (!get)
                    {
                        if ((filter118 != null) && !filter118.Equals(filter))
                        {
                            filter118.Dispose();
                            filter118 = null;
                        }

                        filter118 = ((ReplaceColor)(filter));
                    }
                    return filter118;
                // The RotateChannels class also backs Blue, BlueGreen, BlueMagenta, BlueOrange and
                // BlueYellow. This slot serves only the RotateChannels effect kind.
                case EffectType.RotateChannels:
                    if (get && (filter119 == null))
                        filter119 = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((filter119 != null) && !filter119.Equals(filter))
                        {
                            filter119.Dispose();
                            filter119 = null;
                        }

                        filter119 = ((RotateChannels)(filter));
                    }
                    return filter119;
                case EffectType.Sepia:
                    if (get && (filter120 == null))
                        filter120 = new Sepia();
                    if (!get)
                    {
                        if ((filter120 != null) && !filter120.Equals(filter))
                        {
                            filter120.Dispose();
                            filter120 = null;
                        }

                        filter120 = ((Sepia)(filter));
                    }
                    return filter120;

                // Texture
                case EffectType.BrickWall:
                    if (get && (filter121 == null))
                        filter121 = new BrickWall();
                    if (!get)
                    {
                        if ((filter121 != null) && !filter121.Equals(filter))
                        {
                            filter121.Dispose();
                            filter121 = null;
                        }

                        filter121 = ((BrickWall)(filter));
                    }
                    return filter121;
                case EffectType.Checkerboard:
                    if (get && (filter122 == null))
                        filter122 = new Checkerboard();
                    if (!get)
                    {
                        if ((filter122 != null) && !filter122.Equals(filter))
                        {
                            filter122.Dispose();
                            filter122 = null;
                        }

                        filter122 = ((Checkerboard)(filter));
                    }
                    return filter122;
                // RenderWaves1 to RenderWaves4 are four RenderWaves instances, each built with its
                // own effectType and scattered through this group.
                case EffectType.RenderWaves1:
                    if (get && (filter123 == null))
                        filter123 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((filter123 != null) && !filter123.Equals(filter))
                        {
                            filter123.Dispose();
                            filter123 = null;
                        }

                        filter123 = ((RenderWaves)(filter));
                    }
                    return filter123;
                case EffectType.ColoredCircles:
                    if (get && (filter124 == null))
                        filter124 = new ColoredCircles();
                    if (!get)
                    {
                        if ((filter124 != null) && !filter124.Equals(filter))
                        {
                            filter124.Dispose();
                            filter124 = null;
                        }

                        filter124 = ((ColoredCircles)(filter));
                    }
                    return filter124;
                case EffectType.Fifties:
                    if (get && (filter125 == null))
                        filter125 = new Fifties();
                    if (!get)
                    {
                        if ((filter125 != null) && !filter125.Equals(filter))
                        {
                            filter125.Dispose();
                            filter125 = null;
                        }

                        filter125 = ((Fifties)(filter));
                    }
                    return filter125;
                case EffectType.Honeycomb:
                    if (get && (filter126 == null))
                        filter126 = new Honeycomb();
                    if (!get)
                    {
                        if ((filter126 != null) && !filter126.Equals(filter))
                        {
                            filter126.Dispose();
                            filter126 = null;
                        }

                        filter126 = ((Honeycomb)(filter));
                    }
                    return filter126;
                case EffectType.RenderWaves2:
                    if (get && (filter127 == null))
                        filter127 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((filter127 != null) && !filter127.Equals(filter))
                        {
                            filter127.Dispose();
                            filter127 = null;
                        }

                        filter127 = ((RenderWaves)(filter));
                    }
                    return filter127;
                case EffectType.ClipArtBackground:
                    if (get && (filter128 == null))
                        filter128 = new ClipArtBackground();
                    if (!get)
                    {
                        if ((filter128 != null) && !filter128.Equals(filter))
                        {
                            filter128.Dispose();
                            filter128 = null;
                        }

                        filter128 = ((ClipArtBackground)(filter));
                    }
                    return filter128;
                case EffectType.Maze:
                    if (get && (filter129 == null))
                        filter129 = new Maze();
                    if (!get)
                    {
                        if ((filter129 != null) && !filter129.Equals(filter))
                        {
                            filter129.Dispose();
                            filter129 = null;
                        }

                        filter129 = ((Maze)(filter));
                    }
                    return filter129;
                case EffectType.RandomSizedDots:
                    if (get && (filter130 == null))
                        filter130 = new RandomSizedDots();
                    if (!get)
                    {
                        if ((filter130 != null) && !filter130.Equals(filter))
                        {
                            filter130.Dispose();
                            filter130 = null;
                        }

                        filter130 = ((RandomSizedDots)(filter));
                    }
                    return filter130;
                case EffectType.Rays:
                    if (get && (filter131 == null))
                        filter131 = new Rays();
                    if (!get)
                    {
                        if ((filter131 != null) && !filter131.Equals(filter))
                        {
                            filter131.Dispose();
                            filter131 = null;
                        }

                        filter131 = ((Rays)(filter));
                    }
                    return filter131;
                case EffectType.RenderWaves3:
                    if (get && (filter132 == null))
                        filter132 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((filter132 != null) && !filter132.Equals(filter))
                        {
                            filter132.Dispose();
                            filter132 = null;
                        }

                        filter132 = ((RenderWaves)(filter));
                    }
                    return filter132;
            case EffectType.RetroCircles:
                    if (get && (filter133 == null))
                        filter133 = new RetroCircles();
                    if (!get)
                    {
                        if ((filter133 != null) && !filter133.Equals(filter))
                        {
                            filter133.Dispose();
                            filter133 = null;
                        }

                        filter133 = ((RetroCircles)(filter));
                    }
                    return filter133;
                // RetroPopCircles1 and RetroPopCircles2 share one class. RetroCircles,
                // RetroPopSquares and RetroSquares are separate classes.
                case EffectType.RetroPopCircles1:
                    if (get && (filter134 == null))
                        filter134 = new RetroPopCircles(effectType);
                    if (!get)
                    {
                        if ((filter134 != null) && !filter134.Equals(filter))
                        {
                            filter134.Dispose();
                            filter134 = null;
                        }

                        filter134 = ((RetroPopCircles)(filter));
                    }
                    return filter134;
                case EffectType.RetroPopCircles2:
                    if (get && (filter135 == null))
                        filter135 = new RetroPopCircles(effectType);
                    if (!get)
                    {
                        if ((filter135 != null) && !filter135.Equals(filter))
                        {
                            filter135.Dispose();
                            filter135 = null;
                        }

                        filter135 = ((RetroPopCircles)(filter));
                    }
                    return filter135;
                case EffectType.RetroPopSquares:
                    if (get && (filter136 == null))
                        filter136 = new RetroPopSquares();
                    if (!get)
                    {
                        if ((filter136 != null) && !filter136.Equals(filter))
                        {
                            filter136.Dispose();
                            filter136 = null;
                        }

                        filter136 = ((RetroPopSquares)(filter));
                    }
                    return filter136;
                case EffectType.RetroSquares:
                    if (get && (filter137 == null))
                        filter137 = new RetroSquares();
                    if (!get)
                    {
                        if ((filter137 != null) && !filter137.Equals(filter))
                        {
                            filter137.Dispose();
                            filter137 = null;
                        }

                        filter137 = ((RetroSquares)(filter));
                    }
                    return filter137;
                // TechnoDots1 here and TechnoDots2 under Arcade Shapes are separate TechnoDots
                // instances, each built with its own effectType.
                case EffectType.TechnoDots1:
                    if (get && (filter138 == null))
                        filter138 = new TechnoDots(effectType);
                    if (!get)
                    {
                        if ((filter138 != null) && !filter138.Equals(filter))
                        {
                            filter138.Dispose();
                            filter138 = null;
                        }

                        filter138 = ((TechnoDots)(filter));
                    }
                    return filter138;
                // TechnoSquares1 here and TechnoSquares2 under Arcade Shapes are likewise separate
                // TechnoSquares instances.
                case EffectType.TechnoSquares1:
                    if (get && (filter139 == null))
                        filter139 = new TechnoSquares(effectType);
                    if (!get)
                    {
                        if ((filter139 != null) && !filter139.Equals(filter))
                        {
                            filter139.Dispose();
                            filter139 = null;
                        }

                        filter139 = ((TechnoSquares)(filter));
                    }
                    return filter139;
                case EffectType.ValentineStripes:
                    if (get && (filter140 == null))
                        filter140 = new ValentineStripes();
                    if (!get)
                    {
                        if ((filter140 != null) && !filter140.Equals(filter))
                        {
                            filter140.Dispose();
                            filter140 = null;
                        }

                        filter140 = ((ValentineStripes)(filter));
                    }
                    return filter140;
                case EffectType.RenderWaves4:
                    if (get && (filter141 == null))
                        filter141 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((filter141 != null) && !filter141.Equals(filter))
                        {
                            filter141.Dispose();
                            filter141 = null;
                        }

                        filter141 = ((RenderWaves)(filter));
                    }
                    return filter141;

                // Warp
                case EffectType.BendImage:
                    if (get && (filter142 == null))
                        filter142 = new BendImage();
                    if (!get)
                    {
                        if ((filter142 != null) && !filter142.Equals(filter))
                        {
                            filter142.Dispose();
                            filter142 = null;
                        }

                        filter142 = ((BendImage)(filter));
                    }
                    return filter142;
                case EffectType.Bulge:
                    if (get && (filter143 == null))
                        filter143 = new Bulge();
                    if (!get)
                    {
                        if ((filter143 != null) && !filter143.Equals(filter))
                        {
                            filter143.Dispose();
                            filter143 = null;
                        }

                        filter143 = ((Bulge)(filter));
                    }
                    return filter143;
                case EffectType.CurledPage:
                    if (get && (filter144 == null))
                        filter144 = new CurledPage();
                    if (!get)
                    {
                        if ((filter144 != null) && !filter144.Equals(filter))
                        {
                            filter144.Dispose();
                            filter144 = null;
                        }

                        filter144 = ((CurledPage)(filter));
                    }
                    return filter144;
                case EffectType.Curls:
                    if (get && (filter145 == null))
                        filter145 = new Curls();
                    if (!get)
                    {
                        if ((filter145 != null) && !filter145.Equals(filter))
                        {
                            filter145.Dispose();
                            filter145 = null;
                        }

                        filter145 = ((Curls)(filter));
                    }
                    return filter145;
                case EffectType.DistortFlag:
                    if (get && (filter146 == null))
                        filter146 = new DistortFlag();
                    if (!get)
                    {
                        if ((filter146 != null) && !filter146.Equals(filter))
                        {
                            filter146.Dispose();
                            filter146 = null;
                        }

                        filter146 = ((DistortFlag)(filter));
                    }
                    return filter146;
                case EffectType.Fold:
                    if (get && (filter147 == null))
                        filter147 = new Fold();
                    if (!get)
                    {
                        if ((filter147 != null) && !filter147.Equals(filter))
                        {
                            filter147.Dispose();
                            filter147 = null;
                        }

                        filter147 = ((Fold)(filter));
                    }
                    return filter147;
                case EffectType.Glass:
                    if (get && (filter148 == null))
                        filter148 = new Glass();
                    if (!get)
                    {
                        if ((filter148 != null) && !filter148.Equals(filter))
                        {
                            filter148.Dispose();
                            filter148 = null;
                        }

                        filter148 = ((Glass)(filter));
                    }
                    return filter148;
                case EffectType.InsideOut:
                    if (get && (filter149 == null))
                        filter149 = new InsideOut();
                    if (!get)
                    {
                        if ((filter149 != null) && !filter149.Equals(filter))
                        {
                            filter149.Dispose();
                            filter149 = null;
                        }

                        filter149 = ((InsideOut)(filter));
                    }
                    return filter149;
                case EffectType.Pixelate:
                    if (get && (filter150 == null))
                        filter150 = new Pixelate();
                    if (!get)
                    {
                        if ((filter150 != null) && !filter150.Equals(filter))
                        {
                            filter150.Dispose();
                            filter150 = null;
                        }

                        filter150 = ((Pixelate)(filter));
                    }
                    return filter150;
                case EffectType.PolarCoordinates:
                    if (get && (filter151 == null))
                        filter151 = new PolarCoordinates();
                    if (!get)
                    {
                        if ((filter151 != null) && !filter151.Equals(filter))
                        {
                            filter151.Dispose();
                            filter151 = null;
                        }

                        filter151 = ((PolarCoordinates)(filter));
                    }
                    return filter151;
                case EffectType.PolarInversion:
                    if (get && (filter152 == null))
                        filter152 = new PolarInversion();
                    if (!get)
                    {
                        if ((filter152 != null) && !filter152.Equals(filter))
                        {
                            filter152.Dispose();
                            filter152 = null;
                        }

                        filter152 = ((PolarInversion)(filter));
                    }
                    return filter152;
                case EffectType.Ripple:
                    if (get && (filter153 == null))
                        filter153 = new Ripple();
                    if (!get)
                    {
                        if ((filter153 != null) && !filter153.Equals(filter))
                        {
                            filter153.Dispose();
                            filter153 = null;
                        }

                        filter153 = ((Ripple)(filter));
                    }
                    return filter153;
                case EffectType.Shift:
                    if (get && (filter154 == null))
                        filter154 = new Shift();
                    if (!get)
                    {
                        if ((filter154 != null) && !filter154.Equals(filter))
                        {
                            filter154.Dispose();
                            filter154 = null;
                        }

                        filter154 = ((Shift)(filter));
                    }
                    return filter154;
                case EffectType.Skew:
                    if (get && (filter155 == null))
                        filter155 = new Skew();
                    if (!get)
                    {
                        if ((filter155 != null) && !filter155.Equals(filter))
                        {
                            filter155.Dispose();
                            filter155 = null;
                        }

                        filter155 = ((Skew)(filter));
                    }
                    return filter155;
                case EffectType.Sphere:
                    if (get && (filter156 == null))
                        filter156 = new Sphere();
                    if (!get)
                    {
                        if ((filter156 != null) && !filter156.Equals(filter))
                        {
                            filter156.Dispose();
                            filter156 = null;
                        }

                        filter156 = ((Sphere)(filter));
                    }
                    return filter156;
                case EffectType.Swirl:
                    if (get && (filter157 == null))
                        filter157 = new Swirl();
                    if (!get)
                    {
                        if ((filter157 != null) && !filter157.Equals(filter))
                        {
                            filter157.Dispose();
                            filter157 = null;
                        }

                        filter157 = ((Swirl)(filter));
                    }
                    return filter157;
                case EffectType.TimeWarp:
                    if (get && (filter158 == null))
                        filter158 = new TimeWarp();
                    if (!get)
                    {
                        if ((filter158 != null) && !filter158.Equals(filter))
                        {
                            filter158.Dispose();
                            filter158 = null;
                        }

                        filter158 = ((TimeWarp)(filter));
                    }
                    return filter158;
                case EffectType.Twist:
                    if (get && (filter159 == null))
                        filter159 = new Twist();
                    if (!get)
                    {
                        if ((filter159 != null) && !filter159.Equals(filter))
                        {
                            filter159.Dispose();
                            filter159 = null;
                        }

                        filter159 = ((Twist)(filter));
                    }
                    return filter159;
                case EffectType.Waves:
                    if (get && (filter160 == null))
                        filter160 = new Waves();
                    if (!get)
                    {
                        if ((filter160 != null) && !filter160.Equals(filter))
                        {
                            filter160.Dispose();
                            filter160 = null;
                        }

                        filter160 = ((Waves)(filter));
                    }
                    return filter160;

                // Analysis
                case EffectType.Canny:
                    if (get && (filter161 == null))
                        filter161 = new Canny();
                    if (!get)
                    {
                        if ((filter161 != null) && !filter161.Equals(filter))
                        {
                            filter161.Dispose();
                            filter161 = null;
                        }

                        filter161 = ((Canny)(filter));
                    }
                    return filter161;
                case EffectType.Contour:
                    if (get && (filter162 == null))
                        filter162 = new Contour();
                    if (!get)
                    {
                        if ((filter162 != null) && !filter162.Equals(filter))
                        {
                            filter162.Dispose();
                            filter162 = null;
                        }

                        filter162 = ((Contour)(filter));
                    }
                    return filter162;
                case EffectType.GlowingEdges:
                    if (get && (filter163 == null))
                        filter163 = new GlowingEdges();
                    if (!get)
                    {
                        if ((filter163 != null) && !filter163.Equals(filter))
                        {
                            filter163.Dispose();
                            filter163 = null;
                        }

                        filter163 = ((GlowingEdges)(filter));
                    }
                    return filter163;
                case EffectType.Laplace:
                    if (get && (filter164 == null))
                        filter164 = new Laplace();
                    if (!get)
                    {
                        if ((filter164 != null) && !filter164.Equals(filter))
                        {
                            filter164.Dispose();
                            filter164 = null;
                        }

                        filter164 = ((Laplace)(filter));
                    }
                    return filter164;
                case EffectType.Outline:
                    if (get && (filter165 == null))
                        filter165 = new Outline();
                    if (!get)
                    {
                        if ((filter165 != null) && !filter165.Equals(filter))
                        {
                            filter165.Dispose();
                            filter165 = null;
                        }

                        filter165 = ((Outline)(filter));
                    }
                    return filter165;
                case EffectType.Sobel:
                    if (get && (filter166 == null))
                        filter166 = new Sobel();
                    if (!get)
                    {
                        if ((filter166 != null) && !filter166.Equals(filter))
                        {
                            filter166.Dispose();
                            filter166 = null;
                        }

                        filter166 = ((Sobel)(filter));
                    }
                    return filter166;

                // Frame Effects
                case EffectType.Flags1:
                    // Flags1 and Flags2 share the Flags class and are told apart by effectType.
                    if (get && (filter167 == null))
                        filter167 = new Flags(effectType);
                    if (!get)
                    {
                        if ((filter167 != null) && !filter167.Equals(filter))
                        {
                            filter167.Dispose();
                            filter167 = null;
                        }

                        filter167 = ((Flags)(filter));
                    }
                    return filter167;
                case EffectType.Flags2:
                    if (get && (filter168 == null))
                        filter168 = new Flags(effectType);
                    if (!get)
                    {
                        if ((filter168 != null) && !filter168.Equals(filter))
                        {
                            filter168.Dispose();
                            filter168 = null;
                        }

                        filter168 = ((Flags)(filter));
                    }
                    return filter168;
                // FrameBrush1, FrameBrush2 and FrameBrush3 share FrameBrush, though their cases
                // are not adjacent in this group.
                case EffectType.FrameBrush1:
                    if (get && (filter169 == null))
                        filter169 = new FrameBrush(effectType);
                    if (!get)
                    {
                        if ((filter169 != null) && !filter169.Equals(filter))
                        {
                            filter169.Dispose();
                            filter169 = null;
                        }

                        filter169 = ((FrameBrush)(filter));
                    }
                    return filter169;
                // InsideCircles1 and InsideCircles2 share InsideCircles, each in its own slot.
                case EffectType.InsideCircles1:
                    if (get && (filter170 == null))
                        filter170 = new InsideCircles(effectType);
                    if (!get)
                    {
                        if ((filter170 != null) && !filter170.Equals(filter))
                        {
                            filter170.Dispose();
                            filter170 = null;
                        }

                        filter170 = ((InsideCircles)(filter));
                    }
                    return filter170;
                case EffectType.FrameBrush2:
                    if (get && (filter171 == null))
                        filter171 = new FrameBrush(effectType);
                    if (!get)
                    {
                        if ((filter171 != null) && !filter171.Equals(filter))
                        {
                            filter171.Dispose();
                            filter171 = null;
                        }

                        filter171 = ((FrameBrush)(filter));
                    }
                    return filter171;
                case EffectType.FrameBrush3:
                    if (get && (filter172 == null))
                        filter172 = new FrameBrush(effectType);
                    if (!get)
                    {
                        if ((filter172 != null) && !filter172.Equals(filter))
                        {
                            filter172.Dispose();
                            filter172 = null;
                        }

                        filter172 = ((FrameBrush)(filter));
                    }
                    return filter172;
                // Meander here is built with effectType. Meander2 under Tessellations is a second,
                // separate Meander instance.
                case EffectType.Meander:
                    if (get && (filter173 == null))
                        filter173 = new Meander(effectType);
                    if (!get)
                    {
                        if ((filter173 != null) && !filter173.Equals(filter))
                        {
                            filter173.Dispose();
                            filter173 = null;
                        }

                        filter173 = ((Meander)(filter));
                    }
                    return filter173;
                case EffectType.OutsideFrame:
                    if (get && (filter174 == null))
                        filter174 = new OutsideFrame();
                    if (!get)
                    {
                        if ((filter174 != null) && !filter174.Equals(filter))
                        {
                            filter174.Dispose();
                            filter174 = null;
                        }

                        filter174 = ((OutsideFrame)(filter));
                    }
                    return filter174;
                case EffectType.PictureFrame:
                    if (get && (filter175 == null))
                        filter175 = new PictureFrame();
                    if (!get)
                    {
                        if ((filter175 != null) && !filter175.Equals(filter))
                        {
                            filter175.Dispose();
                            filter175 = null;
                        }

                        filter175 = ((PictureFrame)(filter));
                    }
                    return filter175;
                // Stripes1 and Stripes2 share the Stripes class and are told apart by effectType.
                case EffectType.Stripes1:
                    if (get && (filter176 == null))
                        filter176 = new Stripes(effectType);
                    if (!get)
                    {
                        if ((filter176 != null) && !filter176.Equals(filter))
                        {
                            filter176.Dispose();
                            filter176 = null;
                        }

                        filter176 = ((Stripes)(filter));
                    }
                    return filter176;
                case EffectType.InsideCircles2:
                    if (get && (filter177 == null))
                        filter177 = new InsideCircles(effectType);
                    if (!get)
                    {
                        if ((filter177 != null) && !filter177.Equals(filter))
                        {
                            filter177.Dispose();
                            filter177 = null;
                        }

                        filter177 = ((InsideCircles)(filter));
                    }
                    return filter177;
                case EffectType.Squares:
                    if (get && (filter178 == null))
                        filter178 = new Squares();
                    if (!get)
                    {
                        if ((filter178 != null) && !filter178.Equals(filter))
                        {
                            filter178.Dispose();
                            filter178 = null;
                        }

                        filter178 = ((Squares)(filter));
                    }
                    return filter178;
                case EffectType.Stripes2:
                    if (get && (filter179 == null))
                        filter179 = new Stripes(effectType);
                    if (!get)
                    {
                        if ((filter179 != null) && !filter179.Equals(filter))
                        {
                            filter179.Dispose();
                            filter179 = null;
                        }

                        filter179 = ((Stripes)(filter));
                    }
                    return filter179;
                case EffectType.Vignette:
                    if (get && (filter180 == null))
                        filter180 = new Vignette();
                    if (!get)
                    {
                        if ((filter180 != null) && !filter180.Equals(filter))
                        {
                            filter180.Dispose();
                            filter180 = null;
                        }

                        filter180 = ((Vignette)(filter));
                    }
                    return filter180;

                // Mosaic
                case EffectType.Lego1:
                    // Lego1 and Lego2 share the Lego class and are told apart by effectType.
                    if (get && (filter181 == null))
                        filter181 = new Lego(effectType);
                    if (!get)
                    {
                        if ((filter181 != null) && !filter181.Equals(filter))
                        {
                            filter181.Dispose();
                            filter181 = null;
                        }

                        filter181 = ((Lego)(filter));
                    }
                    return filter181;
                case EffectType.Lego2:
                    if (get && (filter182 == null))
                        filter182 = new Lego(effectType);
                    if (!get)
                    {
                        if ((filter182 != null) && !filter182.Equals(filter))
                        {
                            filter182.Dispose();
                            filter182 = null;
                        }

                        filter182 = ((Lego)(filter));
                    }
                    return filter182;
                case EffectType.Puzzle:
                    if (get && (filter183 == null))
                        filter183 = new Puzzle();
                    if (!get)
                    {
                        if ((filter183 != null) && !filter183.Equals(filter))
                        {
                            filter183.Dispose();
                            filter183 = null;
                        }

                        filter183 = ((Puzzle)(filter));
                    }
                    return filter183;
                case EffectType.SlidingPuzzle:
                    if (get && (filter184 == null))
                        filter184 = new SlidingPuzzle();
                    if (!get)
                    {
                        if ((filter184 != null) && !filter184.Equals(filter))
                        {
                            filter184.Dispose();
                            filter184 = null;
                        }

                        filter184 = ((SlidingPuzzle)(filter));
                    }
                    return filter184;
                case EffectType.Tetris:
                    if (get && (filter185 == null))
                        filter185 = new Tetris();
                    if (!get)
                    {
                        if ((filter185 != null) && !filter185.Equals(filter))
                        {
                            filter185.Dispose();
                            filter185 = null;
                        }

                        filter185 = ((Tetris)(filter));
                    }
                    return filter185;

                // Patterns
                case EffectType.Kaleidoscope30:
                    if (get && (filter186 == null))
                        filter186 = new Kaleidoscope30();
                    if (!get)
                    {
                        if ((filter186 != null) && !filter186.Equals(filter))
                        {
                            filter186.Dispose();
                            filter186 = null;
                        }

                        filter186 = ((Kaleidoscope30)(filter));
                    }
                    return filter186;
                case EffectType.Kaleidoscope45:
                    if (get && (filter187 == null))
                        filter187 = new Kaleidoscope45();
                    if (!get)
                    {
                        if ((filter187 != null) && !filter187.Equals(filter))
                        {
                            filter187.Dispose();
                            filter187 = null;
                        }

                        filter187 = ((Kaleidoscope45)(filter));
                    }
                    return filter187;
                case EffectType.Kaleidoscope60:
                    if (get && (filter188 == null))
                        filter188 = new Kaleidoscope60();
                    if (!get)
                    {
                        if ((filter188 != null) && !filter188.Equals(filter))
                        {
                            filter188.Dispose();
                            filter188 = null;
                        }

                        filter188 = ((Kaleidoscope60)(filter));
                    }
                    return filter188;
                case EffectType.KaleidoscopeDouble:
                    if (get && (filter189 == null))
                        filter189 = new KaleidoscopeDouble();
                    if (!get)
                    {
                        if ((filter189 != null) && !filter189.Equals(filter))
                        {
                            filter189.Dispose();
                            filter189 = null;
                        }

                        filter189 = ((KaleidoscopeDouble)(filter));
                    }
                    return filter189;
                case EffectType.KaleidoscopePattern:
                    if (get && (filter190 == null))
                        filter190 = new KaleidoscopePattern();
                    if (!get)
                    {
                        if ((filter190 != null) && !filter190.Equals(filter))
                        {
                            filter190.Dispose();
                            filter190 = null;
                        }

                        filter190 = ((KaleidoscopePattern)(filter));
                    }
                    return filter190;
                case EffectType.RandomKaleidoscope:
                    if (get && (filter191 == null))
                        filter191 = new RandomKaleidoscope();
                    if (!get)
                    {
                        if ((filter191 != null) && !filter191.Equals(filter))
                        {
                            filter191.Dispose();
                            filter191 = null;
                        }

                        filter191 = ((RandomKaleidoscope)(filter));
                    }
                    return filter191;
                case EffectType.KaleidoscopeSeamlessTile:
                    if (get && (filter192 == null))
                        filter192 = new KaleidoscopeSeamlessTile();
                    if (!get)
                    {
                        if ((filter192 != null) && !filter192.Equals(filter))
                        {
                            filter192.Dispose();
                            filter192 = null;
                        }

                        filter192 = ((KaleidoscopeSeamlessTile)(filter));
                    }
                    return filter192;
                case EffectType.ArcadeStyle:
                    if (get && (filter193 == null))
                        filter193 = new ArcadeStyle();
                    if (!get)
                    {
                        if ((filter193 != null) && !filter193.Equals(filter))
                        {
                            filter193.Dispose();
                            filter193 = null;
                        }

                        filter193 = ((ArcadeStyle)(filter));
                    }
                    return filter193;
                case EffectType.HexagonMaze:
                    if (get && (filter194 == null))
                        filter194 = new HexagonMaze();
                    if (!get)
                    {
                        if ((filter194 != null) && !filter194.Equals(filter))
                        {
                            filter194.Dispose();
                            filter194 = null;
                        }

                        filter194 = ((HexagonMaze)(filter));
                    }
                    return filter194;
                case EffectType.MazeFromClipArt:
                    if (get && (filter195 == null))
                        filter195 = new MazeFromClipArt();
                    if (!get)
                    {
                        if ((filter195 != null) && !filter195.Equals(filter))
                        {
                            filter195.Dispose();
                            filter195 = null;
                        }

                        filter195 = ((MazeFromClipArt)(filter));
                    }
                    return filter195;
                case EffectType.MazeFromShape:
                    if (get && (filter196 == null))
                        filter196 = new MazeFromShape();
                    if (!get)
                    {
                        if ((filter196 != null) && !filter196.Equals(filter))
                        {
                            filter196.Dispose();
                            filter196 = null;
                        }

                        filter196 = ((MazeFromShape)(filter));
                    }
                    return filter196;
                case EffectType.MazeGenerator:
                    if (get && (filter197 == null))
                        filter197 = new MazeGenerator();
                    if (!get)
                    {
                        if ((filter197 != null) && !filter197.Equals(filter))
                        {
                            filter197.Dispose();
                            filter197 = null;
                        }

                        filter197 = ((MazeGenerator)(filter));
                    }
                    return filter197;
                case EffectType.PacMan:
                    if (get && (filter198 == null))
                        filter198 = new PacMan();
                    if (!get)
                    {
                        if ((filter198 != null) && !filter198.Equals(filter))
                        {
                            filter198.Dispose();
                            filter198 = null;
                        }

                        filter198 = ((PacMan)(filter));
                    }
                    return filter198;
                case EffectType.TankBattalion:
                    if (get && (filter199 == null))
                        filter199 = new TankBattalion();
                    if (!get)
                    {
                        if ((filter199 != null) && !filter199.Equals(filter))
                        {
                            filter199.Dispose();
                            filter199 = null;
                        }

                        filter199 = ((TankBattalion)(filter));
                    }
                    return filter199;

                // paintings
                case EffectType.AboriginalArt:
                    if (get && (filter200 == null))
                        filter200 = new AboriginalArt();
                    if (!get)
                    {
                        if ((filter200 != null) && !filter200.Equals(filter))
                        {
                            filter200.Dispose();
                            filter200 = null;
                        }

                        filter200 = ((AboriginalArt)(filter));
                    }
                    return filter200;
                case EffectType.Cubism:
                    if (get && (filter201 == null))
                        filter201 = new Cubism();
                    if (!get)
                    {
                        if ((filter201 != null) && !filter201.Equals(filter))
                        {
                            filter201.Dispose();
                            filter201 = null;
                        }

                        filter201 = ((Cubism)(filter));
                    }
                    return filter201;
                case EffectType.Impressionism:
                    if (get && (filter202 == null))
                        filter202 = new Impressionism();
                    if (!get)
                    {
                        if ((filter202 != null) && !filter202.Equals(filter))
                        {
                            filter202.Dispose();
                            filter202 = null;
                        }

                        filter202 = ((Impressionism)(filter));
                    }
                    return filter202;
                case EffectType.Klee:
                    if (get && (filter203 == null))
                        filter203 = new Klee();
                    if (!get)
                    {
                        if ((filter203 != null) && !filter203.Equals(filter))
                        {
                            filter203.Dispose();
                            filter203 = null;
                        }

                        filter203 = ((Klee)(filter));
                    }
                    return filter203;
                case EffectType.Mondriaan:
                    if (get && (filter204 == null))
                        filter204 = new Mondriaan();
                    if (!get)
                    {
                        if ((filter204 != null) && !filter204.Equals(filter))
                        {
                            filter204.Dispose();
                            filter204 = null;
                        }

                        filter204 = ((Mondriaan)(filter));
                    }
                    return filter204;
                case EffectType.MondriaanMosaic:
                    if (get && (filter205 == null))
                        filter205 = new MondriaanMosaic();
                    if (!get)
                    {
                        if ((filter205 != null) && !filter205.Equals(filter))
                        {
                            filter205.Dispose();
                            filter205 = null;
                        }

                        filter205 = ((MondriaanMosaic)(filter));
                    }
                    return filter205;
                case EffectType.OilPainting:
                    if (get && (filter206 == null))
                        filter206 = new OilPainting();
                    if (!get)
                    {
                        if ((filter206 != null) && !filter206.Equals(filter))
                        {
                            filter206.Dispose();
                            filter206 = null;
                        }

                        filter206 = ((OilPainting)(filter));
                    }
                    return filter206;
                case EffectType.Pointillism:
                    if (get && (filter207 == null))
                        filter207 = new Pointillism();
                    if (!get)
                    {
                        if ((filter207 != null) && !filter207.Equals(filter))
                        {
                            filter207.Dispose();
                            filter207 = null;
                        }

                        filter207 = ((Pointillism)(filter));
                    }
                    return filter207;

                // Photo Effects
                case EffectType.FilmStrip:
                    // FilmStrip is served by the Galatea class, so SetFilter for FilmStrip needs a
                    // Galatea.
                    if (get && (filter208 == null))
                        filter208 = new Galatea();
                    if (!get)
                    {
                        if ((filter208 != null) && !filter208.Equals(filter))
                        {
                            filter208.Dispose();
                            filter208 = null;
                        }

                        filter208 = ((Galatea)(filter));
                    }
                    return filter208;
                // Hexagon is served by the TridemK class, so SetFilter for Hexagon needs a
                // TridemK.
                case EffectType.Hexagon:
                    if (get && (filter209 == null))
                        filter209 = new TridemK();
                    if (!get)
                    {
                        if ((filter209 != null) && !filter209.Equals(filter))
                        {
                            filter209.Dispose();
                            filter209 = null;
                        }

                        filter209 = ((TridemK)(filter));
                    }
                    return filter209;
                // Photo1 is a Polaroid built with effectType, not a PolaroidPhoto.
                case EffectType.Photo1:
                    if (get && (filter210 == null))
                        filter210 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter210 != null) && !filter210.Equals(filter))
                        {
                            filter210.Dispose();
                            filter210 = null;
                        }

                        filter210 = ((Polaroid)(filter));
                    }
                    return filter210;
                case EffectType.Photo2:
                    if (get && (filter211 == null))
                        filter211 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter211 != null) && !filter211.Equals(filter))
                        {
                            filter211.Dispose();
                            filter211 = null;
                        }

                        filter211 = ((Polaroid)(filter));
                    }
                    return filter211;
                case EffectType.Photo3:
                    if (get && (filter212 == null))
                        filter212 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter212 != null) && !filter212.Equals(filter))
                        {
                            filter212.Dispose();
                            filter212 = null;
                        }

                        filter212 = ((Polaroid)(filter));
                    }
                    return filter212;
                case EffectType.Photo4:
                    if (get && (filter213 == null))
                        filter213 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter213 != null) && !filter213.Equals(filter))
                        {
                            filter213.Dispose();
                            filter213 = null;
                        }

                        filter213 = ((Polaroid)(filter));
                    }
                    return filter213;
                case EffectType.Photo5:
                    if (get && (filter214 == null))
                        filter214 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter214 != null) && !filter214.Equals(filter))
                        {
                            filter214.Dispose();
                            filter214 = null;
                        }

                        filter214 = ((Polaroid)(filter));
                    }
                    return filter214;
                // Photo6 is the only Photo case built from the parameterless PolaroidPhoto.
                // SetFilter for it needs a PolaroidPhoto rather than a Polaroid.
                case EffectType.Photo6:
                    if (get && (filter215 == null))
                        filter215 = new PolaroidPhoto();
                    if (!get)
                    {
                        if ((filter215 != null) && !filter215.Equals(filter))
                        {
                            filter215.Dispose();
                            filter215 = null;
                        }

                        filter215 = ((PolaroidPhoto)(filter));
                    }
                    return filter215;
                case EffectType.Photo7:
                    if (get && (filter216 == null))
                        filter216 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter216 != null) && !filter216.Equals(filter))
                        {
                            filter216.Dispose();
                            filter216 = null;
                        }

                        filter216 = ((Polaroid)(filter));
                    }
                    return filter216;
                case EffectType.Photo8:
                    if (get && (filter217 == null))
                        filter217 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter217 != null) && !filter217.Equals(filter))
                        {
                            filter217.Dispose();
                            filter217 = null;
                        }

                        filter217 = ((Polaroid)(filter));
                    }
                    return filter217;
                case EffectType.Photo9:
                    if (get && (filter218 == null))
                        filter218 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter218 != null) && !filter218.Equals(filter))
                        {
                            filter218.Dispose();
                            filter218 = null;
                        }

                        filter218 = ((Polaroid)(filter));
                    }
                    return filter218;
                case EffectType.Photo10:
                    if (get && (filter219 == null))
                        filter219 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((filter219 != null) && !filter219.Equals(filter))
                        {
                            filter219.Dispose();
                            filter219 = null;
                        }

                        filter219 = ((Polaroid)(filter));
                    }
                    return filter219;

                // Reflections
                case EffectType.Mirror:
                    if (get && (filter220 == null))
                        filter220 = new Mirror();
                    if (!get)
                    {
                        if ((filter220 != null) && !filter220.Equals(filter))
                        {
                            filter220.Dispose();
                            filter220 = null;
                        }

                        filter220 = ((Mirror)(filter));
                    }
                    return filter220;
                case EffectType.TileReflection:
                    if (get && (filter221 == null))
                        filter221 = new TileReflection();
                    if (!get)
                    {
                        if ((filter221 != null) && !filter221.Equals(filter))
                        {
                            filter221.Dispose();
                            filter221 = null;
                        }

                        filter221 = ((TileReflection)(filter));
                    }
                    return filter221;
                case EffectType.WaterReflection:
                    if (get && (filter222 == null))
                        filter222 = new WaterReflection();
                    if (!get)
                    {
                        if ((filter222 != null) && !filter222.Equals(filter))
                        {
                            filter222.Dispose();
                            filter222 = null;
                        }

                        filter222 = ((WaterReflection)(filter));
                    }
                    return filter222;
                case EffectType.WetFloorReflection:
                    if (get && (filter223 == null))
                        filter223 = new WetFloorReflection();
                    if (!get)
                    {
                        if ((filter223 != null) && !filter223.Equals(filter))
                        {
                            filter223.Dispose();
                            filter223 = null;
                        }

                        filter223 = ((WetFloorReflection)(filter));
                    }
                    return filter223;

                // Special Effect
                case EffectType.BloodSplatters:
                    if (get && (filter224 == null))
                        filter224 = new BloodSplatters();
                    if (!get)
                    {
                        if ((filter224 != null) && !filter224.Equals(filter))
                        {
                            filter224.Dispose();
                            filter224 = null;
                        }

                        filter224 = ((BloodSplatters)(filter));
                    }
                    return filter224;
                case EffectType.Canvas:
                    if (get && (filter225 == null))
                        filter225 = new Canvas();
                    if (!get)
                    {
                        if ((filter225 != null) && !filter225.Equals(filter))
                        {
                            filter225.Dispose();
                            filter225 = null;
                        }

                        filter225 = ((Canvas)(filter));
                    }
                    return filter225;
                // Clouds1 and Clouds2 share Clouds. CloudsPortrait is a separate class in its own
                // slot.
                case EffectType.Clouds1:
                    if (get && (filter226 == null))
                        filter226 = new Clouds(effectType);
                    if (!get)
                    {
                        if ((filter226 != null) && !filter226.Equals(filter))
                        {
                            filter226.Dispose();
                            filter226 = null;
                        }

                        filter226 = ((Clouds)(filter));
                    }
                    return filter226;
                case EffectType.Clouds2:
                    if (get && (filter227 == null))
                        filter227 = new Clouds(effectType);
                    if (!get)
                    {
                        if ((filter227 != null) && !filter227.Equals(filter))
                        {
                            filter227.Dispose();
                            filter227 = null;
                        }

                        filter227 = ((Clouds)(filter));
                    }
                    return filter227;
                case EffectType.Rain:
                    if (get && (filter228 == null))
                        filter228 = new Rain();
                    if (!get)
                    {
                        if ((filter228 != null) && !filter228.Equals(filter))
                        {
                            filter228.Dispose();
                            filter228 = null;
                        }

                        filter228 = ((Rain)(filter));
                    }
                    return filter228;
                case EffectType.Rainbow:
                    if (get && (filter229 == null))
                        filter229 = new Rainbow();
                    if (!get)
                    {
                        if ((filter229 != null) && !filter229.Equals(filter))
                        {
                            filter229.Dispose();
                            filter229 = null;
                        }

                        filter229 = ((Rainbow)(filter));
                    }
                    return filter229;
                // Sand1 and Sand2 share the Sand class. Sand2 sits further down in this group.
                case EffectType.Sand1:
                    if (get && (filter230 == null))
                        filter230 = new Sand(effectType);
                    if (!get)
                    {
                        if ((filter230 != null) && !filter230.Equals(filter))
                        {
                            filter230.Dispose();
                            filter230 = null;
                        }

                        filter230 = ((Sand)(filter));
                    }
                    return filter230;
                case EffectType.Snow:
                    if (get && (filter231 == null))
                        filter231 = new Snow();
                    if (!get)
                    {
                        if ((filter231 != null) && !filter231.Equals(filter))
                        {
                            filter231.Dispose();
                            filter231 = null;
                        }

                        filter231 = ((Snow)(filter));
                    }
                    return filter231;
                case EffectType.Stars:
                    if (get && (filter232 == null))
                        filter232 = new Stars();
                    if (!get)
                    {
                        if ((filter232 != null) && !filter232.Equals(filter))
                        {
                            filter232.Dispose();
                            filter232 = null;
                        }

                        filter232 = ((Stars)(filter));
                    }
                    return filter232;
                case EffectType.WaterDrop:
                    if (get && (filter233 == null))
                        filter233 = new WaterDrop();
                    if (!get)
                    {
                        if ((filter233 != null) && !filter233.Equals(filter))
                        {
                            filter233.Dispose();
                            filter233 = null;
                        }

                        filter233 = ((WaterDrop)(filter));
                    }
                    return filter233;
                case EffectType.WaterDrops:
                    if (get && (filter234 == null))
                        filter234 = new WaterDrops();
                    if (!get)
                    {
                        if ((filter234 != null) && !filter234.Equals(filter))
                        {
                            filter234.Dispose();
                            filter234 = null;
                        }

                        filter234 = ((WaterDrops)(filter));
                    }
                    return filter234;
                case EffectType.BackgroundOfDollarBills:
                    if (get && (filter235 == null))
                        filter235 = new BackgroundOfDollarBills();
                    if (!get)
                    {
                        if ((filter235 != null) && !filter235.Equals(filter))
                        {
                            filter235.Dispose();
                            filter235 = null;
                        }

                        filter235 = ((BackgroundOfDollarBills)(filter));
                    }
                    return filter235;
                // BlueprintDarkBackground uses the parameterless Blueprint class, so SetFilter
                // here needs a Blueprint.
                case EffectType.BlueprintDarkBackground:
                    if (get && (filter236 == null))
                        filter236 = new Blueprint();
                    if (!get)
                    {
                        if ((filter236 != null) && !filter236.Equals(filter))
                        {
                            filter236.Dispose();
                            filter236 = null;
                        }

                        filter236 = ((Blueprint)(filter));
                    }
                    return filter236;
                case EffectType.CloudsPortrait:
                    if (get && (filter237 == null))
                        filter237 = new CloudsPortrait();
                    if (!get)
                    {
                        if ((filter237 != null) && !filter237.Equals(filter))
                        {
                            filter237.Dispose();
                            filter237 = null;
                        }

                        filter237 = ((CloudsPortrait)(filter));
                    }
                    return filter237;
                case EffectType.DiscoBall:
                    if (get && (filter238 == null))
                        filter238 = new DiscoBall();
                    if (!get)
                    {
                        if ((filter238 != null) && !filter238.Equals(filter))
                        {
                            filter238.Dispose();
                            filter238 = null;
                        }

                        filter238 = ((DiscoBall)(filter));
                    }
                    return filter238;
                case EffectType.DollarBill:
                    if (get && (filter239 == null))
                        filter239 = new DollarBill();
                    if (!get)
                    {
                        if ((filter239 != null) && !filter239.Equals(filter))
                        {
                            filter239.Dispose();
                            filter239 = null;
                        }

                        filter239 = ((DollarBill)(filter));
                    }
                    return filter239;
                case EffectType.DollarBillsInACircle:
                    if (get && (filter240 == null))
                        filter240 = new DollarBillsInACircle();
                    if (!get)
                    {
                        if ((filter240 != null) && !filter240.Equals(filter))
                        {
                            filter240.Dispose();
                            filter240 = null;
                        }

                        filter240 = ((DollarBillsInACircle)(filter));
                    }
                    return filter240;
                case EffectType.DrosteEffect:
                    if (get && (filter241 == null))
                        filter241 = new DrosteEffect();
                    if (!get)
                    {
                        if ((filter241 != null) && !filter241.Equals(filter))
                        {
                            filter241.Dispose();
                            filter241 = null;
                        }

                        filter241 = ((DrosteEffect)(filter));
                    }
                    return filter241;
                case EffectType.FadeToEffect:
                    if (get && (filter242 == null))
                        filter242 = new FadeToEffect();
                    if (!get)
                    {
                        if ((filter242 != null) && !filter242.Equals(filter))
                        {
                            filter242.Dispose();
                            filter242 = null;
                        }

                        filter242 = ((FadeToEffect)(filter));
                    }
                    return filter242;
                case EffectType.MoneySky:
                    if (get && (filter243 == null))
                        filter243 = new MoneySky();
                    if (!get)
                    {
                        if ((filter243 != null) && !filter243.Equals(filter))
                        {
                            filter243.Dispose();
                            filter243 = null;
                        }

                        filter243 = ((MoneySky)(filter));
                    }
                    return filter243;
                case EffectType.Movie:
                    if (get && (filter244 == null))
                        filter244 = new Movie();
                    if (!get)
                    {
                        if ((filter244 != null) && !filter244.Equals(filter))
                        {
                            filter244.Dispose();
                            filter244 = null;
                        }

                        filter244 = ((Movie)(filter));
                    }
                    return filter244;
                case EffectType.NightVision:
                    if (get && (filter245 == null))
                        filter245 = new NightVision();
                    if (!get)
                    {
                        if ((filter245 != null) && !filter245.Equals(filter))
                        {
                            filter245.Dispose();
                            filter245 = null;
                        }

                        filter245 = ((NightVision)(filter));
                    }
                    return filter245;
                case EffectType.OldPhoto:
                    if (get && (filter246 == null))
                        filter246 = new OldPhoto();
                    if (!get)
                    {
                        if ((filter246 != null) && !filter246.Equals(filter))
                        {
                            filter246.Dispose();
                            filter246 = null;
                        }

                        filter246 = ((OldPhoto)(filter));
                    }
                    return filter246;
                case EffectType.OutOfBounds:
                    if (get && (filter247 == null))
                        filter247 = new OutOfBounds();
                    if (!get)
                    {
                        if ((filter247 != null) && !filter247.Equals(filter))
                        {
                            filter247.Dispose();
                            filter247 = null;
                        }

                        filter247 = ((OutOfBounds)(filter));
                    }
                    return filter247;
                case EffectType.PhotosInTheSky:
                    if (get && (filter248 == null))
                        filter248 = new PhotosInTheSky();
                    if (!get)
                    {
                        if ((filter248 != null) && !filter248.Equals(filter))
                        {
                            filter248.Dispose();
                            filter248 = null;
                        }

                        filter248 = ((PhotosInTheSky)(filter));
                    }
                    return filter248;
                case EffectType.Sand2:
                    if (get && (filter249 == null))
                        filter249 = new Sand(effectType);
                    if (!get)
                    {
                        if ((filter249 != null) && !filter249.Equals(filter))
                        {
                            filter249.Dispose();
                            filter249 = null;
                        }

                        filter249 = ((Sand)(filter));
                    }
                    return filter249;
                case EffectType.TheMatrix:
                    if (get && (filter250 == null))
                        filter250 = new TheMatrix();
                    if (!get)
                    {
                        if ((filter250 != null) && !filter250.Equals(filter))
                        {
                            filter250.Dispose();
                            filter250 = null;
                        }

                        filter250 = ((TheMatrix)(filter));
                    }
                    return filter250;
                case EffectType.TiltShift:
                    if (get && (filter251 == null))
                        filter251 = new TiltShift();
                    if (!get)
                    {
                        if ((filter251 != null) && !filter251.Equals(filter))
                        {
                            filter251.Dispose();
                            filter251 = null;
                        }

                        filter251 = ((TiltShift)(filter));
                    }
                    return filter251;

                // Stylize
                case EffectType.BrokenGlass:
                    if (get && (filter252 == null))
                        filter252 = new BrokenGlass();
                    if (!get)
                    {
                        if ((filter252 != null) && !filter252.Equals(filter))
                        {
                            filter252.Dispose();
                            filter252 = null;
                        }

                        filter252 = ((BrokenGlass)(filter));
                    }
                    return filter252;
                case EffectType.Extrude:
                    if (get && (filter253 == null))
                        filter253 = new Extrude();
                    if (!get)
                    {
                        if ((filter253 != null) && !filter253.Equals(filter))
                        {
                            filter253.Dispose();
                            filter253 = null;
                        }

                        filter253 = ((Extrude)(filter));
                    }
                    return filter253;
                case EffectType.FrostedGlass:
                    if (get && (filter254 == null))
                        filter254 = new FrostedGlass();
                    if (!get)
                    {
                        if ((filter254 != null) && !filter254.Equals(filter))
                        {
                            filter254.Dispose();
                            filter254 = null;
                        }

                        filter254 = ((FrostedGlass)(filter));
                    }
                    return filter254;
                case EffectType.ImageOnFire:
                    if (get && (filter255 == null))
                        filter255 = new ImageOnFire();
                    if (!get)
                    {
                        if ((filter255 != null) && !filter255.Equals(filter))
                        {
                            filter255.Dispose();
                            filter255 = null;
                        }

                        filter255 = ((ImageOnFire)(filter));
                    }
                    return filter255;
                case EffectType.Shatter:
                    if (get && (filter256 == null))
                        filter256 = new Shatter();
                    if (!get)
                    {
                        if ((filter256 != null) && !filter256.Equals(filter))
                        {
                            filter256.Dispose();
                            filter256 = null;
                        }

                        filter256 = ((Shatter)(filter));
                    }
                    return filter256;
                case EffectType.Smooth:
                    if (get && (filter257 == null))
                        filter257 = new Smooth();
                    if (!get)
                    {
                        if ((filter257 != null) && !filter257.Equals(filter))
                        {
                            filter257.Dispose();
                            filter257 = null;
                        }

                        filter257 = ((Smooth)(filter));
                    }
                    return filter257;
                case EffectType.StarLens:
                    if (get && (filter258 == null))
                        filter258 = new StarLens();
                    if (!get)
                    {
                        if ((filter258 != null) && !filter258.Equals(filter))
                        {
                            filter258.Dispose();
                            filter258 = null;
                        }

                        filter258 = ((StarLens)(filter));
                    }
                    return filter258;
                case EffectType.Wind:
                    if (get && (filter259 == null))
                        filter259 = new Wind();
                    if (!get)
                    {
                        if ((filter259 != null) && !filter259.Equals(filter))
                        {
                            filter259.Dispose();
                            filter259 = null;
                        }

                        filter259 = ((Wind)(filter));
                    }
                    return filter259;

                // Tessellations
                case EffectType.Tessellation:
                    // Tessellation, Tessellation2 and Tessellation3 share the Tessellation class,
                    // each built with its own effectType.
                    if (get && (filter260 == null))
                        filter260 = new Tessellation(effectType);
                    if (!get)
                    {
                        if ((filter260 != null) && !filter260.Equals(filter))
                        {
                            filter260.Dispose();
                            filter260 = null;
                        }

                        filter260 = ((Tessellation)(filter));
                    }
                    return filter260;
                case EffectType.MCEscher:
                    if (get && (filter261 == null))
                        filter261 = new MCEscher();
                    if (!get)
                    {
                        if ((filter261 != null) && !filter261.Equals(filter))
                        {
                            filter261.Dispose();
                            filter261 = null;
                        }

                        filter261 = ((MCEscher)(filter));
                    }
                    return filter261;
                // Meander2 is a Meander like the Meander effect kind under Frame Effects, but in
                // its own slot.
                case EffectType.Meander2:
                    if (get && (filter262 == null))
                        filter262 = new Meander(effectType);
                    if (!get)
                    {
                        if ((filter262 != null) && !filter262.Equals(filter))
                        {
                            filter262.Dispose();
                            filter262 = null;
                        }

                        filter262 = ((Meander)(filter));
                    }
                    return filter262;
                case EffectType.Tessellation2:
                    if (get && (filter263 == null))
                        filter263 = new Tessellation(effectType);
                    if (!get)
                    {
                        if ((filter263 != null) && !filter263.Equals(filter))
                        {
                            filter263.Dispose();
                            filter263 = null;
                        }

                        filter263 = ((Tessellation)(filter));
                    }
                    return filter263;
                case EffectType.Tessellation3:
                    if (get && (filter264 == null))
                        filter264 = new Tessellation(effectType);
                    if (!get)
                    {
                        if ((filter264 != null) && !filter264.Equals(filter))
                        {
                            filter264.Dispose();
                            filter264 = null;
                        }

                        filter264 = ((Tessellation)(filter));
                    }
                    return filter264;

                // Tiles
                case EffectType.Emboss:
                    if (get && (filter265 == null))
                        filter265 = new Emboss();
                    if (!get)
                    {
                        if ((filter265 != null) && !filter265.Equals(filter))
                        {
                            filter265.Dispose();
                            filter265 = null;
                        }

                        filter265 = ((Emboss)(filter));
                    }
                    return filter265;
                // Engraved and Engraved2 share the Engraved class and are told apart by
                // effectType.
                case EffectType.Engraved:
                    if (get && (filter266 == null))
                        filter266 = new Engraved(effectType);
                    if (!get)
                    {
                        if ((filter266 != null) && !filter266.Equals(filter))
                        {
                            filter266.Dispose();
                            filter266 = null;
                        }

                        filter266 = ((Engraved)(filter));
                    }
                    return filter266;
                case EffectType.MosaicTiles:
                    if (get && (filter267 == null))
                        filter267 = new MosaicTiles();
                    if (!get)
                    {
                        if ((filter267 != null) && !filter267.Equals(filter))
                        {
                            filter267.Dispose();
                            filter267 = null;
                        }

                        filter267 = ((MosaicTiles)(filter));
                    }
                    return filter267;
                case EffectType.PaintingOnCrackedWall:
                    if (get && (filter268 == null))
                        filter268 = new PaintingOnCrackedWall();
                    if (!get)
                    {
                        if ((filter268 != null) && !filter268.Equals(filter))
                        {
                            filter268.Dispose();
                            filter268 = null;
                        }

                        filter268 = ((PaintingOnCrackedWall)(filter));
                    }
                    return filter268;
                case EffectType.ReliefMap:
                    if (get && (filter269 == null))
                        filter269 = new ReliefMap();
                    if (!get)
                    {
                        if ((filter269 != null) && !filter269.Equals(filter))
                        {
                            filter269.Dispose();
                            filter269 = null;
                        }

                        filter269 = ((ReliefMap)(filter));
                    }
                    return filter269;
                case EffectType.SeamlessBackground:
                    if (get && (filter270 == null))
                        filter270 = new SeamlessBackground();
                    if (!get)
                    {
                        if ((filter270 != null) && !filter270.Equals(filter))
                        {
                            filter270.Dispose();
                            filter270 = null;
                        }

                        filter270 = ((SeamlessBackground)(filter));
                    }
                    return filter270;
                case EffectType.SeamlessTile:
                    if (get && (filter271 == null))
                        filter271 = new SeamlessTile();
                    if (!get)
                    {
                        if ((filter271 != null) && !filter271.Equals(filter))
                        {
                            filter271.Dispose();
                            filter271 = null;
                        }

                        filter271 = ((SeamlessTile)(filter));
                    }
                    return filter271;
                case EffectType.Texture:
                    if (get && (filter272 == null))
                        filter272 = new Texture();
                    if (!get)
                    {
                        if ((filter272 != null) && !filter272.Equals(filter))
                        {
                            filter272.Dispose();
                            filter272 = null;
                        }

                        filter272 = ((Texture)(filter));
                    }
                    return filter272;
                case EffectType.Engraved2:
                    if (get && (filter273 == null))
                        filter273 = new Engraved(effectType);
                    if (!get)
                    {
                        if ((filter273 != null) && !filter273.Equals(filter))
                        {
                            filter273.Dispose();
                            filter273 = null;
                        }

                        filter273 = ((Engraved)(filter));
                    }
                    return filter273;
                case EffectType.WovenPhoto:
                    if (get && (filter274 == null))
                        filter274 = new WovenPhoto();
                    if (!get)
                    {
                        if ((filter274 != null) && !filter274.Equals(filter))
                        {
                            filter274.Dispose();
                            filter274 = null;
                        }

                        filter274 = ((WovenPhoto)(filter));
                    }
                    return filter274;

                // Arcade Shapes
                case EffectType.Dithering1:
                    // Unlike Dithering2, this Dithering is constructed with the fixed
                    // EffectType.VectorThresholdDithering, not with effectType. The instance
                    // therefore does not receive Dithering1 as its kind. It is still cached in its
                    // own slot, separate from Dithering2's.
                    if (get && (filter275 == null))
                        filter275 = new Dithering(EffectType.VectorThresholdDithering);
                    if (!get)
                    {
                        if ((filter275 != null) && !filter275.Equals(filter))
                        {
                            filter275.Dispose();
                            filter275 = null;
                        }

                        filter275 = ((Dithering)(filter));
                    }
                    return filter275;
                case EffectType.TechnoDots2:
                    if (get && (filter276 == null))
                        filter276 = new TechnoDots(effectType);
                    if (!get)
                    {
                        if ((filter276 != null) && !filter276.Equals(filter))
                        {
                            filter276.Dispose();
                            filter276 = null;
                        }

                        filter276 = ((TechnoDots)(filter));
                    }
                    return filter276;
                // Dithering2 passes its own effectType and keeps an instance separate from
                // Dithering1's.
                case EffectType.Dithering2:
                    if (get && (filter277 == null))
                        filter277 = new Dithering(effectType);
                    if (!get)
                    {
                        if ((filter277 != null) && !filter277.Equals(filter))
                        {
                            filter277.Dispose();
                            filter277 = null;
                        }

                        filter277 = ((Dithering)(filter));
                    }
                    return filter277;
                case EffectType.TechnoSquares2:
                    if (get && (filter278 == null))
                        filter278 = new TechnoSquares(effectType);
                    if (!get)
                    {
                        if ((filter278 != null) && !filter278.Equals(filter))
                        {
                            filter278.Dispose();
                            filter278 = null;
                        }

                        filter278 = ((TechnoSquares)(filter));
                    }
                    return filter278;
                case EffectType.Threshold:
                    if (get && (filter279 == null))
                        filter279 = new Threshold();
                    if (!get)
                    {
                        if ((filter279 != null) && !filter279.Equals(filter))
                        {
                            filter279.Dispose();
                            filter279 = null;
                        }

                        filter279 = ((Threshold)(filter));
                    }
                    return filter279;

                // Word Art Effects
                case EffectType.AsciiArt:
                    if (get && (filter280 == null))
                        filter280 = new AsciiArt();
                    if (!get)
                    {
                        if ((filter280 != null) && !filter280.Equals(filter))
                        {
                            filter280.Dispose();
                            filter280 = null;
                        }

                        filter280 = ((AsciiArt)(filter));
                    }
                    return filter280;
                case EffectType.BusinessWordArt:
                    if (get && (filter281 == null))
                        filter281 = new BusinessWordArt();
                    if (!get)
                    {
                        if ((filter281 != null) && !filter281.Equals(filter))
                        {
                            filter281.Dispose();
                            filter281 = null;
                        }

                        filter281 = ((BusinessWordArt)(filter));
                    }
                    return filter281;
                case EffectType.GrammyArt:
                    if (get && (filter282 == null))
                        filter282 = new GrammyArt();
                    if (!get)
                    {
                        if ((filter282 != null) && !filter282.Equals(filter))
                        {
                            filter282.Dispose();
                            filter282 = null;
                        }

                        filter282 = ((GrammyArt)(filter));
                    }
                    return filter282;
                case EffectType.SkyWriting:
                    if (get && (filter283 == null))
                        filter283 = new SkyWriting();
                    if (!get)
                    {
                        if ((filter283 != null) && !filter283.Equals(filter))
                        {
                            filter283.Dispose();
                            filter283 = null;
                        }

                        filter283 = ((SkyWriting)(filter));
                    }
                    return filter283;
                case EffectType.TypoEffect:
                    if (get && (filter284 == null))
                        filter284 = new TypoEffect();
                    if (!get)
                    {
                        if ((filter284 != null) && !filter284.Equals(filter))
                        {
                            filter284.Dispose();
                            filter284 = null;
                        }

                        filter284 = ((TypoEffect)(filter));
                    }
                    return filter284;
                case EffectType.TypographicPortrait:
                    if (get && (filter285 == null))
                        filter285 = new TypographicPortrait();
                    if (!get)
                    {
                        if ((filter285 != null) && !filter285.Equals(filter))
                        {
                            filter285.Dispose();
                            filter285 = null;
                        }

                        filter285 = ((TypographicPortrait)(filter));
                    }
                    return filter285;
                case EffectType.WordArt:
                    if (get && (filter286 == null))
                        filter286 = new WordArt();
                    if (!get)
                    {
                        if ((filter286 != null) && !filter286.Equals(filter))
                        {
                            filter286.Dispose();
                            filter286 = null;
                        }

                        filter286 = ((WordArt)(filter));
                    }
                    return filter286;
                // Rotates
                case EffectType.Rotate_180:
                    // Rotate_180, Rotate_270 and Rotate_90 each fix one RotateFlipType without a
                    // flip.
                    if (get && (filter287 == null))
                        filter287 = new RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    if (!get)
                    {
                        if ((filter287 != null) && !filter287.Equals(filter))
                        {
                            filter287.Dispose();
                            filter287 = null;
                        }

                        filter287 = ((RotateFlip)(filter));
                    }
                    return filter287;
                case EffectType.Rotate_270:
                    if (get && (filter288 == null))
                        filter288 = new RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    if (!get)
                    {
                        if ((filter288 != null) && !filter288.Equals(filter))
                        {
                            filter288.Dispose();
                            filter288 = null;
                        }

                        filter288 = ((RotateFlip)(filter));
                    }
                    return filter288;
                case EffectType.Rotate_90:
                    if (get && (filter289 == null))
                        filter289 = new RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    if (!get)
                    {
                        if ((filter289 != null) && !filter289.Equals(filter))
                        {
                            filter289.Dispose();
                            filter289 = null;
                        }

                        filter289 = ((RotateFlip)(filter));
                    }
                    return filter289;
                case EffectType.RotateByAngle:
                    if (get && (filter290 == null))
                        filter290 = new RotateByAngle();
                    if (!get)
                    {
                        if ((filter290 != null) && !filter290.Equals(filter))
                        {
                            filter290.Dispose();
                            filter290 = null;
                        }

                        filter290 = ((RotateByAngle)(filter));
                    }
                    return filter290;

                // Comic Book Art Effects
                case EffectType.Panels1:
                    // Panels1 to Panels7 are seven Panels instances, one per effectType.
                    if (get && (filter291 == null))
                        filter291 = new Panels(effectType);
                    if (!get)
                    {
                        if ((filter291 != null) && !filter291.Equals(filter))
                        {
                            filter291.Dispose();
                            filter291 = null;
                        }

                        filter291 = ((Panels)(filter));
                    }
                    return filter291;
                case EffectType.Panels2:
                    if (get && (filter292 == null))
                        filter292 = new Panels(effectType);
                    if (!get)
                    {
                        if ((filter292 != null) && !filter292.Equals(filter))
                        {
                            filter292.Dispose();
                            filter292 = null;
                        }

                        filter292 = ((Panels)(filter));
                    }
                    return filter292;
                case EffectType.Panels3:
                    if (get && (filter293 == null))
                        filter293 = new Panels(effectType);
                    if (!get)
                    {
                        if ((filter293 != null) && !filter293.Equals(filter))
                        {
                            filter293.Dispose();
                            filter293 = null;
                        }

                        filter293 = ((Panels)(filter));
                    }
                    return filter293;
                case EffectType.Panels4:
                    if (get && (filter294 == null))
                        filter294 = new Panels(effectType);
                    if (!get)
                    {
                        if ((filter294 != null) && !filter294.Equals(filter))
                        {
                            filter294.Dispose();
                            filter294 = null;
                        }

                        filter294 = ((Panels)(filter));
                    }
                    return filter294;
                case EffectType.Panels5:
                    if (get && (filter295 == null))
                        filter295 = new Panels(effectType);
                    if (!get)
                    {
                        if ((filter295 != null) && !filter295.Equals(filter))
                        {
                            filter295.Dispose();
                            filter295 = null;
                        }

                        filter295 = ((Panels)(filter));
                    }
                    return filter295;
                case EffectType.Panels6:
                    if (get && (filter296 == null))
                        filter296 = new Panels(effectType);
                    if (!get)
                    {
                        if ((filter296 != null) && !filter296.Equals(filter))
                        {
                            filter296.Dispose();
                            filter296 = null;
                        }

                        filter296 = ((Panels)(filter));
                    }
                    return filter296;
                case EffectType.Panels7:
                    if (get && (filter297 == null))
                        filter297 = new Panels(effectType);
                    if (!get)
                    {
                        if ((filter297 != null) && !filter297.Equals(filter))
                        {
                            filter297.Dispose();
                            filter297 = null;
                        }

                        filter297 = ((Panels)(filter));
                    }
                    return filter297;
                // PopArtGirls1 to PopArtGirls3 share PopArtGirls, each built with its own
                // effectType.
                case EffectType.PopArtGirls1:
                    if (get && (filter298 == null))
                        filter298 = new PopArtGirls(effectType);
                    if (!get)
                    {
                        if ((filter298 != null) && !filter298.Equals(filter))
                        {
                            filter298.Dispose();
                            filter298 = null;
                        }

                        filter298 = ((PopArtGirls)(filter));
                    }
                    return filter298;
                case EffectType.PopArtGirls2:
                    if (get && (filter299 == null))
                        filter299 = new PopArtGirls(effectType);
                    if (!get)
                    {
                        if ((filter299 != null) && !filter299.Equals(filter))
                        {
                            filter299.Dispose();
                            filter299 = null;
                        }

                        filter299 = ((PopArtGirls)(filter));
                    }
                    return filter299;
                case EffectType.PopArtGirls3:
                    if (get && (filter300 == null))
                        filter300 = new PopArtGirls(effectType);
                    if (!get)
                    {
                        if ((filter300 != null) && !filter300.Equals(filter))
                        {
                            filter300.Dispose();
                            filter300 = null;
                        }

                        filter300 = ((PopArtGirls)(filter));
                    }
                    return filter300;
                // Rumination1 to Rumination3 use the Ruminations class, each built with its own
                // effectType.
                case EffectType.Rumination1:
                    if (get && (filter301 == null))
                        filter301 = new Ruminations(effectType);
                    if (!get)
                    {
                        if ((filter301 != null) && !filter301.Equals(filter))
                        {
                            filter301.Dispose();
                            filter301 = null;
                        }

                        filter301 = ((Ruminations)(filter));
                    }
                    return filter301;
                case EffectType.Rumination2:
                    if (get && (filter302 == null))
                        filter302 = new Ruminations(effectType);
                    if (!get)
                    {
                        if ((filter302 != null) && !filter302.Equals(filter))
                        {
                            filter302.Dispose();
                            filter302 = null;
                        }

                        filter302 = ((Ruminations)(filter));
                    }
                    return filter302;
                case EffectType.Rumination3:
                    if (get && (filter303 == null))
                        filter303 = new Ruminations(effectType);
                    if (!get)
                    {
                        if ((filter303 != null) && !filter303.Equals(filter))
                        {
                            filter303.Dispose();
                            filter303 = null;
                        }

                        filter303 = ((Ruminations)(filter));
                    }
                    return filter303;
                // TomSlaughter1 to TomSlaughter5 use TomSlaughter, the same class that serves
                // PopArt_Morphology1 and PopArt_Morphology2.
                case EffectType.TomSlaughter1:
                    if (get && (filter304 == null))
                        filter304 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((filter304 != null) && !filter304.Equals(filter))
                        {
                            filter304.Dispose();
                            filter304 = null;
                        }

                        filter304 = ((TomSlaughter)(filter));
                    }
                    return filter304;
                case EffectType.TomSlaughter2:
                    if (get && (filter305 == null))
                        filter305 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((filter305 != null) && !filter305.Equals(filter))
                        {
                            filter305.Dispose();
                            filter305 = null;
                        }

                        filter305 = ((TomSlaughter)(filter));
                    }
                    return filter305;
                case EffectType.TomSlaughter3:
                    if (get && (filter306 == null))
                        filter306 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((filter306 != null) && !filter306.Equals(filter))
                        {
                            filter306.Dispose();
                            filter306 = null;
                        }

                        filter306 = ((TomSlaughter)(filter));
                    }
                    return filter306;
                case EffectType.TomSlaughter4:
                    if (get && (filter307 == null))
                        filter307 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((filter307 != null) && !filter307.Equals(filter))
                        {
                            filter307.Dispose();
                            filter307 = null;
                        }

                        filter307 = ((TomSlaughter)(filter));
                    }
                    return filter307;
                case EffectType.TomSlaughter5:
                    if (get && (filter308 == null))
                        filter308 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((filter308 != null) && !filter308.Equals(filter))
                        {
                            filter308.Dispose();
                            filter308 = null;
                        }

                        filter308 = ((TomSlaughter)(filter));
                    }
                    return filter308;

                // Envelope
                case EffectType.CornerPin:
                    if (get && (filter309 == null))
                        filter309 = new CornerPin();
                    if (!get)
                    {
                        if ((filter309 != null) && !filter309.Equals(filter))
                        {
                            filter309.Dispose();
                            filter309 = null;
                        }

                        filter309 = ((CornerPin)(filter));
                    }
                    return filter309;
                case EffectType.MeshWarp:
                    if (get && (filter310 == null))
                        filter310 = new MeshWarp();
                    if (!get)
                    {
                        if ((filter310 != null) && !filter310.Equals(filter))
                        {
                            filter310.Dispose();
                            filter310 = null;
                        }

                        filter310 = ((MeshWarp)(filter));
                    }
                    return filter310;

                // Gradients
                case EffectType.FourColorGradient:
                    // FourColorGradient takes effectType even though it has a single case.
                    if (get && (filter311 == null))
                        filter311 = new FourColorGradient(effectType);
                    if (!get)
                    {
                        if ((filter311 != null) && !filter311.Equals(filter))
                        {
                            filter311.Dispose();
                            filter311 = null;
                        }

                        filter311 = ((FourColorGradient)(filter));
                    }
                    return filter311;
                case EffectType.SolidColor:
                    if (get && (filter312 == null))
                        filter312 = new SolidColor();
                    if (!get)
                    {
                        if ((filter312 != null) && !filter312.Equals(filter))
                        {
                            filter312.Dispose();
                            filter312 = null;
                        }

                        filter312 = ((SolidColor)(filter));
                    }
                    return filter312;
                case EffectType.ConicalGradient:
                    if (get && (filter313 == null))
                        filter313 = new ConicalGradient();
                    if (!get)
                    {
                        if ((filter313 != null) && !filter313.Equals(filter))
                        {
                            filter313.Dispose();
                            filter313 = null;
                        }

                        filter313 = ((ConicalGradient)(filter));
                    }
                    return filter313;
                // Gradient and ReflectedGradient share the Gradient class, and effectType tells
                // them apart.
                case EffectType.Gradient:
                    if (get && (filter314 == null))
                        filter314 = new Gradient(effectType);
                    if (!get)
                    {
                        if ((filter314 != null) && !filter314.Equals(filter))
                        {
                            filter314.Dispose();
                            filter314 = null;
                        }

                        filter314 = ((Gradient)(filter));
                    }
                    return filter314;
                case EffectType.ReflectedGradient:
                    if (get && (filter315 == null))
                        filter315 = new Gradient(effectType);
                    if (!get)
                    {
                        if ((filter315 != null) && !filter315.Equals(filter))
                        {
                            filter315.Dispose();
                            filter315 = null;
                        }

                        filter315 = ((Gradient)(filter));
                    }
                    return filter315;
                // ULM4CG is the third MCGradient, next to Afterglow and PopArt_ArrangementYellow.
                case EffectType.ULM4CG:
                    if (get && (filter316 == null))
                        filter316 = new MCGradient(effectType);
                    if (!get)
                    {
                        if ((filter316 != null) && !filter316.Equals(filter))
                        {
                            filter316.Dispose();
                            filter316 = null;
                        }

                        filter316 = ((MCGradient)(filter));
                    }
                    return filter316;

                // 8-bit Arts
                case EffectType.RetroPen:
                    if (get && (filter317 == null))
                        filter317 = new RetroPen();
                    if (!get)
                    {
                        if ((filter317 != null) && !filter317.Equals(filter))
                        {
                            filter317.Dispose();
                            filter317 = null;
                        }

                        filter317 = ((RetroPen)(filter));
                    }
                    return filter317;
                case EffectType.TetrisPen:
                    if (get && (filter318 == null))
                        filter318 = new TetrisPen();
                    if (!get)
                    {
                        if ((filter318 != null) && !filter318.Equals(filter))
                        {
                            filter318.Dispose();
                            filter318 = null;
                        }

                        filter318 = ((TetrisPen)(filter));
                    }
                    return filter318;

                // Photoshop CS5 Features
                case EffectType.ContentAwareFill:
                    if (get && (filter319 == null))
                        filter319 = new ContentAwareFill();
                    if (!get)
                    {
                        if ((filter319 != null) && !filter319.Equals(filter))
                        {
                            filter319.Dispose();
                            filter319 = null;
                        }

                        filter319 = ((ContentAwareFill)(filter));
                    }
                    return filter319;

                // Shapes
                case EffectType.GridLines:
                    if (get && (filter320 == null))
                        filter320 = new GridLines();
                    if (!get)
                    {
                        if ((filter320 != null) && !filter320.Equals(filter))
                        {
                            filter320.Dispose();
                            filter320 = null;
                        }

                        filter320 = ((GridLines)(filter));
                    }
                    return filter320;
                // ULM4Shape uses the parameterless MCShape class, so SetFilter here needs an
                // MCShape rather than a Shape.
                case EffectType.ULM4Shape:
                    if (get && (filter321 == null))
                        filter321 = new MCShape();
                    if (!get)
                    {
                        if ((filter321 != null) && !filter321.Equals(filter))
                        {
                            filter321.Dispose();
                            filter321 = null;
                        }

                        filter321 = ((MCShape)(filter));
                    }
                    return filter321;
                // Shape1 and Shape2 share the Shape class and are told apart by effectType.
                case EffectType.Shape1:
                    if (get && (filter322 == null))
                        filter322 = new Shape(effectType);
                    if (!get)
                    {
                        if ((filter322 != null) && !filter322.Equals(filter))
                        {
                            filter322.Dispose();
                            filter322 = null;
                        }

                        filter322 = ((Shape)(filter));
                    }
                    return filter322;
                case EffectType.Shape2:
                    if (get && (filter323 == null))
                        filter323 = new Shape(effectType);
                    if (!get)
                    {
                        if ((filter323 != null) && !filter323.Equals(filter))
                        {
                            filter323.Dispose();
                            filter323 = null;
                        }

                        filter323 = ((Shape)(filter));
                    }
                    return filter323;

                // Popart Effects
                case EffectType.Whisky1:
                    // Each Whisky case has its own parameterless class.
                    if (get && (filter324 == null))
                        filter324 = new Whisky1();
                    if (!get)
                    {
                        if ((filter324 != null) && !filter324.Equals(filter))
                        {
                            filter324.Dispose();
                            filter324 = null;
                        }

                        filter324 = ((Whisky1)(filter));
                    }
                    return filter324;
                case EffectType.Whisky4:
                    if (get && (filter325 == null))
                        filter325 = new Whisky4();
                    if (!get)
                    {
                        if ((filter325 != null) && !filter325.Equals(filter))
                        {
                            filter325.Dispose();
                            filter325 = null;
                        }

                        filter325 = ((Whisky4)(filter));
                    }
                    return filter325;
                case EffectType.Whisky3:
                    if (get && (filter326 == null))
                        filter326 = new Whisky3();
                    if (!get)
                    {
                        if ((filter326 != null) && !filter326.Equals(filter))
                        {
                            filter326.Dispose();
                            filter326 = null;
                        }

                        filter326 = ((Whisky3)(filter));
                    }
                    return filter326;
                case EffectType.Whisky6:
                    if (get && (filter327 == null))
                        filter327 = new Whisky6();
                    if (!get)
                    {
                        if ((filter327 != null) && !filter327.Equals(filter))
                        {
                            filter327.Dispose();
                            filter327 = null;
                        }

                        filter327 = ((Whisky6)(filter));
                    }
                    return filter327;
                case EffectType.Whisky2:
                    if (get && (filter328 == null))
                        filter328 = new Whisky2();
                    if (!get)
                    {
                        if ((filter328 != null) && !filter328.Equals(filter))
                        {
                            filter328.Dispose();
                            filter328 = null;
                        }

                        filter328 = ((Whisky2)(filter));
                    }
                    return filter328;
                case EffectType.Whisky5:
                    if (get && (filter329 == null))
                        filter329 = new Whisky5();
                    if (!get)
                    {
                        if ((filter329 != null) && !filter329.Equals(filter))
                        {
                            filter329.Dispose();
                            filter329 = null;
                        }

                        filter329 = ((Whisky5)(filter));
                    }
                    return filter329;

                // Picture FrameParty Effects
                case EffectType.FrameParty1:
                    // FrameParty1 to FrameParty3 share FrameParty, each built with its own
                    // effectType.
                    if (get && (filter330 == null))
                        filter330 = new FrameParty(effectType);
                    if (!get)
                    {
                        if ((filter330 != null) && !filter330.Equals(filter))
                        {
                            filter330.Dispose();
                            filter330 = null;
                        }

                        filter330 = ((FrameParty)(filter));
                    }
                    return filter330;
                case EffectType.FrameParty2:
                    if (get && (filter331 == null))
                        filter331 = new FrameParty(effectType);
                    if (!get)
                    {
                        if ((filter331 != null) && !filter331.Equals(filter))
                        {
                            filter331.Dispose();
                            filter331 = null;
                        }

                        filter331 = ((FrameParty)(filter));
                    }
                    return filter331;
                case EffectType.FrameParty3:
                    if (get && (filter332 == null))
                        filter332 = new FrameParty(effectType);
                    if (!get)
                    {
                        if ((filter332 != null) && !filter332.Equals(filter))
                        {
                            filter332.Dispose();
                            filter332 = null;
                        }

                        filter332 = ((FrameParty)(filter));
                    }
                    return filter332;
                // Photo Styles
                case EffectType.Blue:
                    // Blue, BlueGreen, BlueMagenta, BlueOrange and BlueYellow are five
                    // RotateChannels instances built with their own effectType. They are separate
                    // from the instance kept for the RotateChannels effect kind.
                    if (get && (filter333 == null))
                        filter333 = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((filter333 != null) && !filter333.Equals(filter))
                        {
                            filter333.Dispose();
                            filter333 = null;
                        }

                        filter333 = ((RotateChannels)(filter));
                    }
                    return filter333;
                case EffectType.BlueGreen:
                    if (get && (filter334 == null))
                        filter334 = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((filter334 != null) && !filter334.Equals(filter))
                        {
                            filter334.Dispose();
                            filter334 = null;
                        }

                        filter334 = ((RotateChannels)(filter));
                    }
                    return filter334;
                case EffectType.BlueMagenta:
                    if (get && (filter335 == null))
                        filter335 = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((filter335 != null) && !filter335.Equals(filter))
                        {
                            filter335.Dispose();
                            filter335 = null;
                        }

                        filter335 = ((RotateChannels)(filter));
                    }
                    return filter335;
                case EffectType.BlueOrange:
                    if (get && (filter336 == null))
                        filter336 = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((filter336 != null) && !filter336.Equals(filter))
                        {
                            filter336.Dispose();
                            filter336 = null;
                        }

                        filter336 = ((RotateChannels)(filter));
                    }
                    return filter336;
                case EffectType.BlueYellow:
                    if (get && (filter337 == null))
                        filter337 = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((filter337 != null) && !filter337.Equals(filter))
                        {
                            filter337.Dispose();
                            filter337 = null;
                        }

                        filter337 = ((RotateChannels)(filter));
                    }
                    return filter337;

                // Silhouette Effect
                case EffectType.BlackMask:
                    if (get && (filter338 == null))
                        filter338 = new BlackMask();
                    if (!get)
                    {
                        if ((filter338 != null) && !filter338.Equals(filter))
                        {
                            filter338.Dispose();
                            filter338 = null;
                        }

                        filter338 = ((BlackMask)(filter));
                    }
                    return filter338;

                // Holiday Scrapbook
                case EffectType.Collage:
                    if (get && (filter339 == null))
                        filter339 = new Collage();
                    if (!get)
                    {
                        if ((filter339 != null) && !filter339.Equals(filter))
                        {
                            filter339.Dispose();
                            filter339 = null;
                        }

                        filter339 = ((Collage)(filter));
                    }
                    return filter339;

                // An EffectType with no case lands here in both modes. GetFilter returns null, and
                // SetFilter stores nothing and leaves the passed filter undisposed, so releasing
                // it stays with the caller.
                default:
                    return null;
            }
        }
    }
}
