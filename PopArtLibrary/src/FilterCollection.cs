/*
 * Caches one image filter per EffectType behind IFilterCollection, builds each filter on its first
 * request and lets callers swap in their own instance. GetFilter and SetFilter both call the
 * private Filter method, passing a get flag, and Filter's switch sends each effect kind to the
 * single field that serves as its slot. In get mode an empty slot is filled by calling that kind's
 * constructor. In set mode the displaced filter is disposed before the new one is cast and stored.
 * Both public methods catch every exception, so a failing constructor or a rejected cast shows up
 * only as a null result from GetFilter or an emptied slot after SetFilter. The slots are plain
 * fields read and written with no locking.
 */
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
        private BrightnessContrast brightnessContrast = null;
        /// <summary>
        /// Each field's declared type is the class its case casts to in set mode. So an argument to
        /// SetFilter must be that class or derive from it, or the cast throws and the slot ends up
        /// null.
        /// </summary>
        private Curves curves = null;
        private CyanMagentaYellowKey cyanMagentaYellowKey = null;
        private GammaCorrection gammaCorrection = null;
        private GaussianBlur gaussianBlur = null;
        private HSLFiltering hslFiltering = null;
        private HSLLinear hslLinear = null;
        private HSLCorrection hslCorrection = null;
        private Levels levels = null;
        private Mean mean = null;
        private RedGreenBlue redGreenBlue = null;
        private Sharpen sharpen = null;
        private TransparencyFromColor transparencyFromColor = null;
        private UnsharpMask unsharpMask = null;

        // Combined
        private Coupe coupe = null;
        private BasicEffect basicEffect = null;
        /// <summary>
        /// BrooklynBridge1 to BrooklynBridge3 are three distinct classes, each with a parameterless
        /// constructor. The numbered kinds further down instead share one class and pass effectType
        /// to tell the variants apart.
        /// </summary>
        private BrooklynBridge1 brooklynBridge1 = null;
        private BrooklynBridge2 brooklynBridge2 = null;
        private BrooklynBridge3 brooklynBridge3 = null;
        private Guns guns = null;
        private KarenKain karenKain = null;
        private MildredScheel mildredScheel = null;
        private Sachiko sachiko1 = null;
        /// <summary>
        /// A second Sachiko slot. Sachiko1 and Sachiko2 are separate instances of the same class,
        /// told apart by the EffectType handed to the constructor.
        /// </summary>
        private Sachiko sachiko2 = null;
        private SpeedSkater1 speedSkater1 = null;
        private SpeedSkater speedSkater2 = null;
        /// <summary>
        /// speedSkater2 and speedSkater3 both hold SpeedSkater, for SpeedSkater2 and SpeedSkater3.
        /// SpeedSkater1 uses its own SpeedSkater1 class in speedSkater1.
        /// </summary>
        private SpeedSkater speedSkater3 = null;
        private TripleElvis tripleElvis = null;
        /// <summary>
        /// Filled for EffectType.Vectorize1. The vectorize field further down is a second Vectorize
        /// for EffectType.Vectorize, so the two keep separate settings and separate disposal.
        /// </summary>
        private Vectorize vectorize1 = null;
        private WillyBrandt willyBrandt = null;

        // Jpg
        private GIFQuality gifQuality = null;
        /// <summary>
        /// GIF_Quality and JPG_Quality map to gifQuality and this field. The enum members carry
        /// underscores and the classes do not.
        /// </summary>
        private JPGQuality jpgQuality = null;

        // Math
        private AdvancedMultiply advancedMultiply = null;
        private CanvasSize canvasSize = null;
        private ContentAwareScale contentAwareScale = null;
        private Crop crop = null;
        private DropShadow dropShadow = null;
        private ImageFill imageFill = null;
        /// <summary>
        /// verticalFlip is built with RotateNoneFlipX, a mirror with no rotation, and keeps that
        /// transform for as long as it stays in the slot.
        /// </summary>
        private RotateFlip verticalFlip = null;
        /// <summary>
        /// verticalFlip and horizontalFlip are both RotateFlip and differ only in the RotateFlipType given
        /// when they are built.
        /// </summary>
        private RotateFlip horizontalFlip = null;
        private GalleryWrap galleryWrap = null;
        private Multiply multiply = null;
        private Offset offset = null;
        private Resize resize = null;
        private Watermark watermark = null;

        // Miscellaneous
        private MCGradient afterglow = null;
        /// <summary>
        /// This is the first of five VectorThresholdBackground slots. anotherDay, newDay,
        /// nightAndDay, oldTimes and pink each get their own instance, built with their own
        /// effectType.
        /// </summary>
        private VectorThresholdBackground anotherDay = null;
        private Banksy banksy = null;
        /// <summary>
        /// Typed TripleElvis, not Elvis, because that is the class the BlueElvis case constructs
        /// and casts to.
        /// </summary>
        private TripleElvis blueElvis = null;
        private Buddha1 buddha1 = null;
        private Buddha2 buddha2 = null;
        private CocaCola2 cocaCola2 = null;
        private Dots dots = null;
        private Elvis elvis = null;
        /// <summary>
        /// pinkElvis and greenElvis share the class of elvis above. Only the EffectType passed at
        /// construction separates the three instances.
        /// </summary>
        private Elvis pinkElvis = null;
        private Elvis greenElvis = null;
        private Halftone halftone = null;
        private Martini martini = null;
        private NeonArt neonArt = null;
        private NeonGlow2 neonGlow2 = null;
        private VectorThresholdBackground newDay = null;
        private VectorThresholdBackground nightAndDay = null;
        private VectorThresholdBackground oldTimes = null;
        private VectorThresholdBackground pink = null;
        private Lichtenstein lichtenstein = null;
        private EndlessSummer endlessSummer = null;
        /// <summary>
        /// The field name carries a 1, but it holds the unnumbered YesWeCan class, built without
        /// arguments.
        /// </summary>
        private YesWeCan yesWeCan1 = null;
        private ClearImage clearImage = null;
        private RedEyeRemoval redEyeRemoval = null;
        /// <summary>
        /// This is the second Vectorize slot, used for EffectType.Vectorize. Replacing it never
        /// disposes the instance in vectorize1.
        /// </summary>
        private Vectorize vectorize = null;
        private AddNoise addNoise = null;
        private Despeckle despeckle = null;
        private EdgePreservingBlur edgePreservingBlur = null;
        private Median median = null;
        /// <summary>
        /// Typed ChannelFiltering, a different class from the ChannelFilter used by most of the
        /// arrangement slots that follow.
        /// </summary>
        private ChannelFiltering popArtArrangement = null;
        private ChannelFilter popArtArrangementCyan = null;
        private ChannelFilter popArtArrangementMagenta = null;
        /// <summary>
        /// The yellow arrangement slot is typed MCGradient, unlike the ChannelFilter slots for the
        /// other colour channels around it.
        /// </summary>
        private MCGradient popArtArrangementYellow = null;
        private ChannelFilter popArtArrangementKey = null;
        /// <summary>
        /// Typed Hue and built without arguments. SetFilter for this kind therefore rejects a
        /// ChannelFilter unless that object also derives from Hue.
        /// </summary>
        private Hue popArtArrangementHue = null;
        private ChannelFilter popArtArrangementR = null;
        private ChannelFilter popArtArrangementG = null;
        private ChannelFilter popArtArrangementB = null;
        private BevelEdges popArtBevelEdges = null;
        private Cube popArtCube = null;
        private MapImage popArtMapImage = null;
        private Photobend popArtPhotobend = null;
        private Photofold popArtPhotofold = null;
        private BlackPencil popArtBlackPencil = null;
        /// <summary>
        /// Both morphology slots use the class behind the five numbered slots in the comic book
        /// group, so seven slots hold objects of one class.
        /// </summary>
        private TomSlaughter popArtMorphology1 = null;
        private TomSlaughter popArtMorphology2 = null;
        private ColorAccent popArtColorAccent = null;
        private DiscoLights popArtDiscoLights = null;
        /// <summary>
        /// Typed UnsharpMask. Together with unsharpMask and popArtGraffitiPencil, three slots hold
        /// that class, each built with its own effectType.
        /// </summary>
        private UnsharpMask popArtEmbossedPencil = null;
        private Graffiti popArtGraffiti = null;
        private UnsharpMask popArtGraffitiPencil = null;
        private PhotoMosaicSimple popArtPhotoMosaicSimple = null;
        private Posterize popArtPosterize = null;
        private Psychedelic popArtPsychedelic = null;
        private Sketch popArtSketch = null;
        private Solarize popArtSolarize = null;
        private StainedGlass popArtStainedGlass = null;
        private StreetArtStencil popArtStreetArtStencil = null;
        private ThresholdLines popArtThresholdLines = null;
        private UrbanInk popArtUrbanInk = null;
        private Correlation correlation = null;
        private MotionBlur motionBlur = null;
        private RadialBlur radialBlur = null;
        private SpinBlur spinBlur = null;
        private ZoomBlur zoomBlur = null;
        private Polaroid polaroid1 = null;
        private Grayscale grayscale = null;
        private Holga holga1 = null;
        private Holga holga2 = null;
        private Invert invert = null;
        private InvertLuminance invertLuminance = null;
        private ReduceColors reduceColors = null;
        private ReplaceColor replaceColor = null;
        private RotateChannels rotateChannels = null;
        private Sepia sepia = null;
        private BrickWall brickWall = null;
        private Checkerboard checkerboard = null;
        /// <summary>
        /// This is the first of four RenderWaves slots. The other three sit between unrelated
        /// fields, in the same scattered order as their cases in Filter.
        /// </summary>
        private RenderWaves renderWaves1 = null;
        private ColoredCircles coloredCircles = null;
        private Fifties fifties = null;
        private Honeycomb honeycomb = null;
        private RenderWaves renderWaves2 = null;
        private ClipArtBackground clipArtBackground = null;
        private Maze maze = null;
        private RandomSizedDots randomSizedDots = null;
        private Rays rays = null;
        private RenderWaves renderWaves3 = null;
        private RetroCircles retroCircles = null;
        private RetroPopCircles retroPopCircles1 = null;
        private RetroPopCircles retroPopCircles2 = null;
        private RetroPopSquares retroPopSquares = null;
        private RetroSquares retroSquares = null;
        private TechnoDots technoDots1 = null;
        private TechnoSquares technoSquares1 = null;
        private ValentineStripes valentineStripes = null;
        private RenderWaves renderWaves4 = null;
        private BendImage bendImage = null;
        private Bulge bulge = null;
        private CurledPage curledPage = null;
        private Curls curls = null;
        private DistortFlag distortFlag = null;
        private Fold fold = null;
        private Glass glass = null;
        private InsideOut insideOut = null;
        private Pixelate pixelate = null;
        private PolarCoordinates polarCoordinates = null;
        private PolarInversion polarInversion = null;
        private Ripple ripple = null;
        private Shift shift = null;
        private Skew skew = null;
        private Sphere sphere = null;
        private Swirl swirl = null;
        private TimeWarp timeWarp = null;
        private Twist twist = null;
        private Waves waves = null;
        private Canny canny = null;
        private Contour contour = null;
        private GlowingEdges glowingEdges = null;
        private Laplace laplace = null;
        private Outline outline = null;
        private Sobel sobel = null;
        private Flags flags1 = null;
        private Flags flags2 = null;
        private FrameBrush frameBrush1 = null;
        private InsideCircles insideCircles1 = null;
        private FrameBrush frameBrush2 = null;
        private FrameBrush frameBrush3 = null;
        private Meander meander = null;
        private OutsideFrame outsideFrame = null;
        private PictureFrame pictureFrame = null;
        private Stripes stripes1 = null;
        private InsideCircles insideCircles2 = null;
        private Squares squares = null;
        private Stripes stripes2 = null;
        private Vignette vignette = null;
        private Lego lego1 = null;
        private Lego lego2 = null;
        private Puzzle puzzle = null;
        private SlidingPuzzle slidingPuzzle = null;
        private Tetris tetris = null;
        private Kaleidoscope30 kaleidoscope30 = null;
        private Kaleidoscope45 kaleidoscope45 = null;
        private Kaleidoscope60 kaleidoscope60 = null;
        private KaleidoscopeDouble kaleidoscopeDouble = null;
        private KaleidoscopePattern kaleidoscopePattern = null;
        private RandomKaleidoscope randomKaleidoscope = null;
        private KaleidoscopeSeamlessTile kaleidoscopeSeamlessTile = null;
        private ArcadeStyle arcadeStyle = null;
        private HexagonMaze hexagonMaze = null;
        private MazeFromClipArt mazeFromClipArt = null;
        private MazeFromShape mazeFromShape = null;
        private MazeGenerator mazeGenerator = null;
        private PacMan pacMan = null;
        private TankBattalion tankBattalion = null;
        private AboriginalArt aboriginalArt = null;
        private Cubism cubism = null;
        private Impressionism impressionism = null;
        private Klee klee = null;
        private Mondriaan mondriaan = null;
        private MondriaanMosaic mondriaanMosaic = null;
        private OilPainting oilPainting = null;
        private Pointillism pointillism = null;
        /// <summary>
        /// Serves the FilmStrip kind, but the field is typed Galatea because that is the class its
        /// case constructs.
        /// </summary>
        private Galatea filmStrip = null;
        /// <summary>
        /// Serves the Hexagon kind with the TridemK class. SetFilter for Hexagon has to pass a
        /// TridemK.
        /// </summary>
        private TridemK hexagon = null;
        private Polaroid photo1 = null;
        private Polaroid photo2 = null;
        private Polaroid photo3 = null;
        private Polaroid photo4 = null;
        private Polaroid photo5 = null;
        /// <summary>
        /// Photo6 is the one Photo slot typed PolaroidPhoto. The other Photo slots and Polaroid1
        /// are typed Polaroid.
        /// </summary>
        private PolaroidPhoto photo6 = null;
        private Polaroid photo7 = null;
        private Polaroid photo8 = null;
        private Polaroid photo9 = null;
        private Polaroid photo10 = null;
        private Mirror mirror = null;
        private TileReflection tileReflection = null;
        private WaterReflection waterReflection = null;
        private WetFloorReflection wetFloorReflection = null;
        private BloodSplatters bloodSplatters = null;
        private Canvas canvas = null;
        private Clouds clouds1 = null;
        private Clouds clouds2 = null;
        private Rain rain = null;
        private Rainbow rainbow = null;
        private Sand sand1 = null;
        private Snow snow = null;
        private Stars stars = null;
        private WaterDrop waterDrop = null;
        private WaterDrops waterDrops = null;
        private BackgroundOfDollarBills backgroundOfDollarBills = null;
        /// <summary>
        /// Serves BlueprintDarkBackground with the parameterless Blueprint class.
        /// </summary>
        private Blueprint blueprintDarkBackground = null;
        private CloudsPortrait cloudsPortrait = null;
        private DiscoBall discoBall = null;
        private DollarBill dollarBill = null;
        private DollarBillsInACircle dollarBillsInACircle = null;
        private DrosteEffect drosteEffect = null;
        private FadeToEffect fadeToEffect = null;
        private MoneySky moneySky = null;
        private Movie movie = null;
        private NightVision nightVision = null;
        private OldPhoto oldPhoto = null;
        private OutOfBounds outOfBounds = null;
        private PhotosInTheSky photosInTheSky = null;
        private Sand sand2 = null;
        private TheMatrix theMatrix = null;
        private TiltShift tiltShift = null;
        private BrokenGlass brokenGlass = null;
        private Extrude extrude = null;
        private FrostedGlass frostedGlass = null;
        private ImageOnFire imageOnFire = null;
        private Shatter shatter = null;
        private Smooth smooth = null;
        private StarLens starLens = null;
        private Wind wind = null;
        private Tessellation tessellation = null;
        private MCEscher mcEscher = null;
        /// <summary>
        /// A second Meander slot, separate from meander. SetFilter on one kind never disposes the
        /// object held for the other.
        /// </summary>
        private Meander meander2 = null;
        private Tessellation tessellation2 = null;
        private Tessellation tessellation3 = null;
        private Emboss emboss = null;
        private Engraved engraved = null;
        private MosaicTiles mosaicTiles = null;
        private PaintingOnCrackedWall paintingOnCrackedWall = null;
        private ReliefMap reliefMap = null;
        private SeamlessBackground seamlessBackground = null;
        private SeamlessTile seamlessTile = null;
        private Texture texture = null;
        private Engraved engraved2 = null;
        private WovenPhoto wovenPhoto = null;
        /// <summary>
        /// Holds the Dithering that serves the Dithering1 kind. Its case passes a fixed EffectType
        /// rather than effectType, unlike dithering2.
        /// </summary>
        private Dithering dithering1 = null;
        private TechnoDots technoDots2 = null;
        private Dithering dithering2 = null;
        private TechnoSquares technoSquares2 = null;
        private Threshold threshold = null;
        private AsciiArt asciiArt = null;
        private BusinessWordArt businessWordArt = null;
        private GrammyArt grammyArt = null;
        private SkyWriting skyWriting = null;
        private TypoEffect typoEffect = null;
        private TypographicPortrait typographicPortrait = null;
        private WordArt wordArt = null;
        /// <summary>
        /// rotate180, rotate270 and rotate90 are RotateFlip instances like verticalFlip and
        /// horizontalFlip. That makes five RotateFlip slots, each fixed to one RotateFlipType when
        /// built.
        /// </summary>
        private RotateFlip rotate180 = null;
        private RotateFlip rotate270 = null;
        private RotateFlip rotate90 = null;
        private RotateByAngle rotateByAngle = null;
        private Panels panels1 = null;
        private Panels panels2 = null;
        private Panels panels3 = null;
        private Panels panels4 = null;
        private Panels panels5 = null;
        private Panels panels6 = null;
        private Panels panels7 = null;
        private PopArtGirls popArtGirls1 = null;
        private PopArtGirls popArtGirls2 = null;
        private PopArtGirls popArtGirls3 = null;
        private Ruminations rumination1 = null;
        private Ruminations rumination2 = null;
        private Ruminations rumination3 = null;
        private TomSlaughter tomSlaughter1 = null;
        private TomSlaughter tomSlaughter2 = null;
        private TomSlaughter tomSlaughter3 = null;
        private TomSlaughter tomSlaughter4 = null;
        private TomSlaughter tomSlaughter5 = null;
        private CornerPin cornerPin = null;
        private MeshWarp meshWarp = null;
        private FourColorGradient fourColorGradient = null;
        private SolidColor solidColor = null;
        private ConicalGradient conicalGradient = null;
        private Gradient gradient = null;
        private Gradient reflectedGradient = null;
        private MCGradient ulm4cg = null;
        private RetroPen retroPen = null;
        private TetrisPen tetrisPen = null;
        private ContentAwareFill contentAwareFill = null;
        private GridLines gridLines = null;
        private MCShape ulm4Shape = null;
        private Shape shape1 = null;
        private Shape shape2 = null;
        /// <summary>
        /// The six Whisky fields are declared out of numeric order, in the same order as their
        /// cases in Filter. Each one is typed with its own class.
        /// </summary>
        private Whisky1 whisky1 = null;
        private Whisky4 whisky4 = null;
        private Whisky3 whisky3 = null;
        private Whisky6 whisky6 = null;
        private Whisky2 whisky2 = null;
        private Whisky5 whisky5 = null;
        private FrameParty frameParty1 = null;
        private FrameParty frameParty2 = null;
        private FrameParty frameParty3 = null;
        private RotateChannels blue = null;
        private RotateChannels blueGreen = null;
        private RotateChannels blueMagenta = null;
        private RotateChannels blueOrange = null;
        private RotateChannels blueYellow = null;
        private BlackMask blackMask = null;
        /// <summary>
        /// The last slot. Its case is the final one before the default branch of the switch.
        /// </summary>
        private Collage collage = null;

        /// <summary>
        /// Returns the cached filter for effectType, building it on the first request. Any
        /// exception thrown while building it is swallowed and null comes back. The slot is
        /// assigned only after the constructor returns, so it stays null and the next call tries to
        /// build it again. An effect type with no case also yields null.
        /// </summary>
        public IFilter GetFilter(EffectType effectType)
        {
            // A throwing constructor is caught here and the caller gets null, the same result as
            // an EffectType that has no case. Callers cannot tell the two apart.
            try
            {
                // The null filter argument is never read in get mode.
                return Filter(effectType, null, true);
            }
            catch { }

            // Reached only after a caught exception. A normal return, including the null from the
            // default branch, leaves through the try.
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
            // Trace: SetFilter(Curves, someLevels) disposes a cached Curves, sets curves to null
            // and then throws at the cast. This catch hides that, so curves stays null and the
            // Levels object stays with the caller, undisposed.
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
                    if (get && (brightnessContrast == null))
                        brightnessContrast = new BrightnessContrast();
                    // Set mode replaces whatever the slot holds, even when the slot is still
                    // empty.
                    if (!get)
                    {
                        // Dispose is skipped when Equals reports the incoming filter equal to the
                        // cached one. So setting back the instance that GetFilter returned leaves
                        // it usable. A null incoming filter counts as different, so the cached
                        // filter is disposed and the slot ends up empty.
                        if ((brightnessContrast != null) && !brightnessContrast.Equals(filter))
                        {
                            // The collection owns cached filters. A filter released here must not
                            // be used again by any caller that obtained it earlier through
                            // GetFilter.
                            brightnessContrast.Dispose();
                            // Clearing the slot before the cast below matters. If that cast
                            // throws, the slot holds null instead of the disposed filter, and the
                            // next GetFilter builds a fresh instance rather than returning a
                            // released one.
                            brightnessContrast = null;
                        }

                        // A null filter passes this cast and leaves the slot empty. A filter that
                        // is not a BrightnessContrast throws InvalidCastException, which SetFilter
                        // swallows. By then the previous filter has already been disposed and the
                        // slot is null.
                        brightnessContrast = ((BrightnessContrast)(filter));
                    }
                    // When reached in get mode this is never null, because an empty slot was
                    // filled above or the constructor threw.
                    return brightnessContrast;
                // The remaining cases repeat this pattern, each with its own slot and class.
                // Comments below mark only where the constructed class, its arguments or the
                // accepted class differ from what the case name suggests.
                case EffectType.Curves:
                    // Trace: the first GetFilter(Curves) finds curves null, constructs a Curves
                    // and returns it. A second call skips construction and returns the same
                    // reference, so settings a caller changed on it are still there for later
                    // callers.
                    if (get && (curves == null))
                        curves = new Curves();
                    if (!get)
                    {
                        if ((curves != null) && !curves.Equals(filter))
                        {
                            // If Dispose itself throws, the assignment that follows never runs.
                            // curves then keeps the disposed instance, and SetFilter's catch hides
                            // the failure.
                            curves.Dispose();
                            curves = null;
                        }

                        curves = ((Curves)(filter));
                    }
                    return curves;
                // Trace with an empty slot: SetFilter(CyanMagentaYellowKey, f) skips creation and
                // skips the dispose block because the slot is null, then casts f and stores it.
                // The next GetFilter returns f rather than a fresh instance.
                case EffectType.CyanMagentaYellowKey:
                    if (get && (cyanMagentaYellowKey == null))
                        cyanMagentaYellowKey = new CyanMagentaYellowKey();
                    if (!get)
                    {
                        if ((cyanMagentaYellowKey != null) && !cyanMagentaYellowKey.Equals(filter))
                        {
                            cyanMagentaYellowKey.Dispose();
                            cyanMagentaYellowKey = null;
                        }

                        cyanMagentaYellowKey = ((CyanMagentaYellowKey)(filter));
                    }
                    return cyanMagentaYellowKey;
                // Trace: the cached g and an incoming h are both GammaCorrection and g.Equals(h)
                // is false. g is disposed, the slot is cleared and h is stored. A reference to g
                // that a caller still holds now points at a disposed filter.
                case EffectType.GammaCorrection:
                    if (get && (gammaCorrection == null))
                        gammaCorrection = new GammaCorrection();
                    if (!get)
                    {
                        if ((gammaCorrection != null) && !gammaCorrection.Equals(filter))
                        {
                            gammaCorrection.Dispose();
                            gammaCorrection = null;
                        }

                        gammaCorrection = ((GammaCorrection)(filter));
                    }
                    return gammaCorrection;
                case EffectType.GaussianBlur:
                    if (get && (gaussianBlur == null))
                        gaussianBlur = new GaussianBlur();
                    if (!get)
                    {
                        if ((gaussianBlur != null) && !gaussianBlur.Equals(filter))
                        {
                            gaussianBlur.Dispose();
                            gaussianBlur = null;
                        }

                        // An object whose class derives from GaussianBlur also passes this cast.
                        // So the slot can hold a subtype, not only the class that get mode builds.
                        gaussianBlur = ((GaussianBlur)(filter));
                    }
                    return gaussianBlur;
                // One call never both builds and replaces. With get true the set block below is
                // skipped, and with get false the creation line is skipped.
                case EffectType.HSLFiltering:
                    if (get && (hslFiltering == null))
                        hslFiltering = new HSLFiltering();
                    if (!get)
                    {
                        if ((hslFiltering != null) && !hslFiltering.Equals(filter))
                        {
                            hslFiltering.Dispose();
                            hslFiltering = null;
                        }

                        hslFiltering = ((HSLFiltering)(filter));
                    }
                    return hslFiltering;
                case EffectType.HSLLinear:
                    if (get && (hslLinear == null))
                        hslLinear = new HSLLinear();
                    if (!get)
                    {
                        // Equals is called on the cached filter with the incoming one as its
                        // argument. It is therefore the cached object's Equals that decides
                        // whether it gets disposed.
                        if ((hslLinear != null) && !hslLinear.Equals(filter))
                        {
                            hslLinear.Dispose();
                            hslLinear = null;
                        }

                        hslLinear = ((HSLLinear)(filter));
                    }
                    return hslLinear;
                // In set mode this case returns the freshly cast filter, or null after
                // SetFilter(HSLCorrection, null). SetFilter discards that value either way.
                case EffectType.HSLCorrection:
                    if (get && (hslCorrection == null))
                        hslCorrection = new HSLCorrection();
                    if (!get)
                    {
                        if ((hslCorrection != null) && !hslCorrection.Equals(filter))
                        {
                            hslCorrection.Dispose();
                            hslCorrection = null;
                        }

                        hslCorrection = ((HSLCorrection)(filter));
                    }
                    return hslCorrection;
                // A caller that keeps the Levels from GetFilter and later calls SetFilter(Levels,
                // null) is left holding a disposed object. The slot is empty and the next
                // GetFilter returns a new Levels.
                case EffectType.Levels:
                    if (get && (levels == null))
                        levels = new Levels();
                    if (!get)
                    {
                        if ((levels != null) && !levels.Equals(filter))
                        {
                            levels.Dispose();
                            levels = null;
                        }

                        levels = ((Levels)(filter));
                    }
                    return levels;
                case EffectType.Mean:
                    if (get && (mean == null))
                        mean = new Mean();
                    if (!get)
                    {
                        if ((mean != null) && !mean.Equals(filter))
                        {
                            // The old Mean is disposed here whether or not the cast below will
                            // succeed, because the cast runs only afterwards.
                            mean.Dispose();
                            mean = null;
                        }

                        mean = ((Mean)(filter));
                    }
                    return mean;
                // No other case casts to RedGreenBlue. So only this kind's slot can receive an
                // instance of the class through SetFilter.
                case EffectType.RedGreenBlue:
                    if (get && (redGreenBlue == null))
                        redGreenBlue = new RedGreenBlue();
                    if (!get)
                    {
                        if ((redGreenBlue != null) && !redGreenBlue.Equals(filter))
                        {
                            redGreenBlue.Dispose();
                            redGreenBlue = null;
                        }

                        redGreenBlue = ((RedGreenBlue)(filter));
                    }
                    return redGreenBlue;
                case EffectType.Sharpen:
                    if (get && (sharpen == null))
                        sharpen = new Sharpen();
                    if (!get)
                    {
                        if ((sharpen != null) && !sharpen.Equals(filter))
                        {
                            // Sharpen is disposed only when a different object replaces it.
                            // Calling GetFilter again never disposes it or rebuilds it.
                            sharpen.Dispose();
                            sharpen = null;
                        }

                        sharpen = ((Sharpen)(filter));
                    }
                    return sharpen;
                // Trace of a round trip: f = GetFilter(TransparencyFromColor), configure f, then
                // SetFilter(TransparencyFromColor, f). Equals is expected to hold for an object
                // compared with itself, so no disposal happens and the slot keeps f with its new
                // settings.
                case EffectType.TransparencyFromColor:
                    if (get && (transparencyFromColor == null))
                        transparencyFromColor = new TransparencyFromColor();
                    if (!get)
                    {
                        if ((transparencyFromColor != null) && !transparencyFromColor.Equals(filter))
                        {
                            transparencyFromColor.Dispose();
                            transparencyFromColor = null;
                        }

                        transparencyFromColor = ((TransparencyFromColor)(filter));
                    }
                    return transparencyFromColor;
                // UnsharpMask is built with effectType because the same class also backs
                // PopArt_EmbossedPencil and PopArt_GraffitiPencil, each in its own slot.
                case EffectType.UnsharpMask:
                    // Here effectType is always EffectType.UnsharpMask. The instance built for
                    // this slot therefore differs from the two pencil slots only through that
                    // argument.
                    if (get && (unsharpMask == null))
                        unsharpMask = new UnsharpMask(effectType);
                    if (!get)
                    {
                        if ((unsharpMask != null) && !unsharpMask.Equals(filter))
                        {
                            unsharpMask.Dispose();
                            unsharpMask = null;
                        }

                        unsharpMask = ((UnsharpMask)(filter));
                    }
                    return unsharpMask;

                // Combined
                case EffectType.Coupe:
                    // Built with the parameterless Coupe constructor. Whatever defaults it sets
                    // stay in place until a caller changes them or SetFilter replaces the
                    // instance.
                    if (get && (coupe == null))
                        coupe = new Coupe();
                    if (!get)
                    {
                        if ((coupe != null) && !coupe.Equals(filter))
                        {
                            coupe.Dispose();
                            coupe = null;
                        }

                        coupe = ((Coupe)(filter));
                    }
                    return coupe;
                // Like the other combined effects, this kind maps to exactly one class and one
                // field. No other case reads or writes basicEffect.
                case EffectType.BasicEffect:
                    if (get && (basicEffect == null))
                        basicEffect = new BasicEffect();
                    if (!get)
                    {
                        if ((basicEffect != null) && !basicEffect.Equals(filter))
                        {
                            basicEffect.Dispose();
                            basicEffect = null;
                        }

                        basicEffect = ((BasicEffect)(filter));
                    }
                    return basicEffect;
                // The cast accepts a BrooklynBridge1 or a subclass of it. A BrooklynBridge2 object
                // passes only if it derives from BrooklynBridge1, however close the names.
                case EffectType.BrooklynBridge1:
                    if (get && (brooklynBridge1 == null))
                        brooklynBridge1 = new BrooklynBridge1();
                    if (!get)
                    {
                        if ((brooklynBridge1 != null) && !brooklynBridge1.Equals(filter))
                        {
                            brooklynBridge1.Dispose();
                            brooklynBridge1 = null;
                        }

                        brooklynBridge1 = ((BrooklynBridge1)(filter));
                    }
                    return brooklynBridge1;
                // The null test before Equals matters. Calling Equals on an empty slot would throw
                // NullReferenceException, and SetFilter would swallow it before the new filter was
                // stored.
                case EffectType.BrooklynBridge2:
                    if (get && (brooklynBridge2 == null))
                        brooklynBridge2 = new BrooklynBridge2();
                    if (!get)
                    {
                        if ((brooklynBridge2 != null) && !brooklynBridge2.Equals(filter))
                        {
                            brooklynBridge2.Dispose();
                            brooklynBridge2 = null;
                        }

                        brooklynBridge2 = ((BrooklynBridge2)(filter));
                    }
                    return brooklynBridge2;
                // When filter is null, this case stores null, because C# lets a null reference
                // pass any cast to a reference type.
                case EffectType.BrooklynBridge3:
                    if (get && (brooklynBridge3 == null))
                        brooklynBridge3 = new BrooklynBridge3();
                    if (!get)
                    {
                        if ((brooklynBridge3 != null) && !brooklynBridge3.Equals(filter))
                        {
                            brooklynBridge3.Dispose();
                            brooklynBridge3 = null;
                        }

                        brooklynBridge3 = ((BrooklynBridge3)(filter));
                    }
                    return brooklynBridge3;
                // A Guns built here stays cached for as long as this collection holds it. Only
                // SetFilter for this same kind can replace it or clear it.
                case EffectType.Guns:
                    if (get && (guns == null))
                        guns = new Guns();
                    if (!get)
                    {
                        if ((guns != null) && !guns.Equals(filter))
                        {
                            guns.Dispose();
                            guns = null;
                        }

                        guns = ((Guns)(filter));
                    }
                    return guns;
                // A failed cast in this case leaves the slot null. The next GetFilter then builds
                // a fresh instance with the parameterless constructor.
                case EffectType.KarenKain:
                    if (get && (karenKain == null))
                        karenKain = new KarenKain();
                    if (!get)
                    {
                        if ((karenKain != null) && !karenKain.Equals(filter))
                        {
                            karenKain.Dispose();
                            karenKain = null;
                        }

                        karenKain = ((KarenKain)(filter));
                    }
                    return karenKain;
                // The cached object is released before the cast below checks the incoming one. A
                // wrong-typed argument therefore still costs the slot its filter.
                case EffectType.MildredScheel:
                    if (get && (mildredScheel == null))
                        mildredScheel = new MildredScheel();
                    if (!get)
                    {
                        if ((mildredScheel != null) && !mildredScheel.Equals(filter))
                        {
                            mildredScheel.Dispose();
                            mildredScheel = null;
                        }

                        mildredScheel = ((MildredScheel)(filter));
                    }
                    return mildredScheel;
                // Sachiko1 and Sachiko2 share the Sachiko class. effectType picks the variant, and
                // each keeps its own instance in sachiko1 or sachiko2.
                case EffectType.Sachiko1:
                    // Inside this branch effectType equals EffectType.Sachiko1, and that value is
                    // what reaches the shared constructor.
                    if (get && (sachiko1 == null))
                        sachiko1 = new Sachiko(effectType);
                    if (!get)
                    {
                        if ((sachiko1 != null) && !sachiko1.Equals(filter))
                        {
                            sachiko1.Dispose();
                            sachiko1 = null;
                        }

                        sachiko1 = ((Sachiko)(filter));
                    }
                    return sachiko1;
                // The cast in the set branch checks only the class. SetFilter for Sachiko2
                // therefore stores any Sachiko, whichever variant it was built as, and the same
                // holds for every shared class below.
                case EffectType.Sachiko2:
                    // Trace: GetFilter for the first and for the second variant returns two
                    // different objects. Changing settings on one leaves the other as it was.
                    if (get && (sachiko2 == null))
                        sachiko2 = new Sachiko(effectType);
                    if (!get)
                    {
                        if ((sachiko2 != null) && !sachiko2.Equals(filter))
                        {
                            sachiko2.Dispose();
                            sachiko2 = null;
                        }

                        sachiko2 = ((Sachiko)(filter));
                    }
                    return sachiko2;
                // SpeedSkater1 has its own class with a parameterless constructor, unlike
                // SpeedSkater2 and SpeedSkater3, which share SpeedSkater.
                case EffectType.SpeedSkater1:
                    // SetFilter for this kind casts to SpeedSkater1. An object taken from the two
                    // SpeedSkater slots is rejected unless its class also derives from
                    // SpeedSkater1.
                    if (get && (speedSkater1 == null))
                        speedSkater1 = new SpeedSkater1();
                    if (!get)
                    {
                        if ((speedSkater1 != null) && !speedSkater1.Equals(filter))
                        {
                            speedSkater1.Dispose();
                            speedSkater1 = null;
                        }

                        speedSkater1 = ((SpeedSkater1)(filter));
                    }
                    return speedSkater1;
                // SpeedSkater2 and SpeedSkater3 are both SpeedSkater built with effectType.
                // SetFilter for either needs a SpeedSkater, not a SpeedSkater1.
                case EffectType.SpeedSkater2:
                    // Both SpeedSkater slots cast to the same class. SetFilter(SpeedSkater2, x)
                    // therefore accepts an x that was built for SpeedSkater3.
                    if (get && (speedSkater2 == null))
                        speedSkater2 = new SpeedSkater(effectType);
                    if (!get)
                    {
                        if ((speedSkater2 != null) && !speedSkater2.Equals(filter))
                        {
                            speedSkater2.Dispose();
                            speedSkater2 = null;
                        }

                        speedSkater2 = ((SpeedSkater)(filter));
                    }
                    return speedSkater2;
                // Replacing this slot never touches speedSkater2, even when both hold objects of
                // the same class.
                case EffectType.SpeedSkater3:
                    if (get && (speedSkater3 == null))
                        speedSkater3 = new SpeedSkater(effectType);
                    if (!get)
                    {
                        if ((speedSkater3 != null) && !speedSkater3.Equals(filter))
                        {
                            speedSkater3.Dispose();
                            speedSkater3 = null;
                        }

                        speedSkater3 = ((SpeedSkater)(filter));
                    }
                    return speedSkater3;
                // TripleElvis is also the class behind BlueElvis. The two effect kinds keep
                // separate instances, told apart by effectType.
                case EffectType.TripleElvis:
                    // Here effectType is EffectType.TripleElvis. The BlueElvis case passes its own
                    // value to the same constructor.
                    if (get && (tripleElvis == null))
                        tripleElvis = new TripleElvis(effectType);
                    if (!get)
                    {
                        if ((tripleElvis != null) && !tripleElvis.Equals(filter))
                        {
                            tripleElvis.Dispose();
                            tripleElvis = null;
                        }

                        tripleElvis = ((TripleElvis)(filter));
                    }
                    return tripleElvis;
                // Vectorize1 and Vectorize share the Vectorize class but not an instance; they
                // live in vectorize1 and vectorize.
                case EffectType.Vectorize1:
                    // Passing Vectorize1 here, and Vectorize in the later case, is what gives the
                    // two instances of this class their different kinds.
                    if (get && (vectorize1 == null))
                        vectorize1 = new Vectorize(effectType);
                    if (!get)
                    {
                        if ((vectorize1 != null) && !vectorize1.Equals(filter))
                        {
                            vectorize1.Dispose();
                            vectorize1 = null;
                        }

                        vectorize1 = ((Vectorize)(filter));
                    }
                    return vectorize1;
                // Built without arguments. This slot accepts only an instance of its own class or
                // of a subclass.
                case EffectType.WillyBrandt:
                    if (get && (willyBrandt == null))
                        willyBrandt = new WillyBrandt();
                    if (!get)
                    {
                        if ((willyBrandt != null) && !willyBrandt.Equals(filter))
                        {
                            willyBrandt.Dispose();
                            willyBrandt = null;
                        }

                        willyBrandt = ((WillyBrandt)(filter));
                    }
                    return willyBrandt;

                // Jpg
                case EffectType.GIF_Quality:
                    // GetFilter(GIF_Quality) yields a GIFQuality. The Jpg group holds only this
                    // case and the JPG_Quality case below.
                    if (get && (gifQuality == null))
                        gifQuality = new GIFQuality();
                    if (!get)
                    {
                        if ((gifQuality != null) && !gifQuality.Equals(filter))
                        {
                            gifQuality.Dispose();
                            gifQuality = null;
                        }

                        gifQuality = ((GIFQuality)(filter));
                    }
                    return gifQuality;
                // The same replace logic applies to JPG_Quality: a JPGQuality that Equals does not
                // match gets the cached one disposed before it is stored.
                case EffectType.JPG_Quality:
                    if (get && (jpgQuality == null))
                        jpgQuality = new JPGQuality();
                    if (!get)
                    {
                        if ((jpgQuality != null) && !jpgQuality.Equals(filter))
                        {
                            jpgQuality.Dispose();
                            jpgQuality = null;
                        }

                        jpgQuality = ((JPGQuality)(filter));
                    }
                    return jpgQuality;

                // Math
                case EffectType.AdvancedMultiply:
                    // Trace: GetFilter(AdvancedMultiply) on a fresh collection builds one
                    // AdvancedMultiply. Every later call returns that same object until SetFilter
                    // replaces it.
                    if (get && (advancedMultiply == null))
                        advancedMultiply = new AdvancedMultiply();
                    if (!get)
                    {
                        if ((advancedMultiply != null) && !advancedMultiply.Equals(filter))
                        {
                            advancedMultiply.Dispose();
                            advancedMultiply = null;
                        }

                        advancedMultiply = ((AdvancedMultiply)(filter));
                    }
                    return advancedMultiply;
                // SetFilter(CanvasSize, null) disposes the cached CanvasSize and empties the slot,
                // so the next GetFilter constructs a new one with default settings.
                case EffectType.CanvasSize:
                    if (get && (canvasSize == null))
                        canvasSize = new CanvasSize();
                    if (!get)
                    {
                        if ((canvasSize != null) && !canvasSize.Equals(filter))
                        {
                            canvasSize.Dispose();
                            canvasSize = null;
                        }

                        canvasSize = ((CanvasSize)(filter));
                    }
                    return canvasSize;
                // If the ContentAwareScale constructor throws, the slot stays null because the
                // assignment never completes. GetFilter returns null and the next call tries to
                // build it again.
                case EffectType.ContentAwareScale:
                    if (get && (contentAwareScale == null))
                        contentAwareScale = new ContentAwareScale();
                    if (!get)
                    {
                        if ((contentAwareScale != null) && !contentAwareScale.Equals(filter))
                        {
                            contentAwareScale.Dispose();
                            contentAwareScale = null;
                        }

                        contentAwareScale = ((ContentAwareScale)(filter));
                    }
                    return contentAwareScale;
                // Trace with a wrong class: SetFilter(Crop, aResize) disposes the cached Crop,
                // clears crop, then throws at the cast. The Resize object is not stored here and
                // is not disposed by this collection.
                case EffectType.Crop:
                    if (get && (crop == null))
                        crop = new Crop();
                    if (!get)
                    {
                        if ((crop != null) && !crop.Equals(filter))
                        {
                            crop.Dispose();
                            crop = null;
                        }

                        crop = ((Crop)(filter));
                    }
                    return crop;
                // In set mode the Equals check runs only when dropShadow is non-null, so the first
                // SetFilter on a fresh collection goes straight to the cast.
                case EffectType.DropShadow:
                    if (get && (dropShadow == null))
                        dropShadow = new DropShadow();
                    if (!get)
                    {
                        if ((dropShadow != null) && !dropShadow.Equals(filter))
                        {
                            dropShadow.Dispose();
                            dropShadow = null;
                        }

                        dropShadow = ((DropShadow)(filter));
                    }
                    return dropShadow;
                // Cached and incoming ImageFill objects that Equals reports equal survive. Unequal
                // ones cost the cached object its Dispose call.
                case EffectType.ImageFill:
                    if (get && (imageFill == null))
                        imageFill = new ImageFill();
                    if (!get)
                    {
                        if ((imageFill != null) && !imageFill.Equals(filter))
                        {
                            imageFill.Dispose();
                            imageFill = null;
                        }

                        imageFill = ((ImageFill)(filter));
                    }
                    return imageFill;
                // The RotateFlipType passed here fixes the transform for this instance.
                // VerticalFlip, HorizontalFlip, Rotate_90, Rotate_180 and Rotate_270 each cache
                // their own RotateFlip.
                case EffectType.VerticalFlip:
                    // RotateFlipType comes from System.Drawing. This case fixes RotateNoneFlipX, a
                    // mirror with no rotation, for the lifetime of the instance.
                    if (get && (verticalFlip == null))
                        verticalFlip = new RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    if (!get)
                    {
                        if ((verticalFlip != null) && !verticalFlip.Equals(filter))
                        {
                            verticalFlip.Dispose();
                            verticalFlip = null;
                        }

                        verticalFlip = ((RotateFlip)(filter));
                    }
                    return verticalFlip;
                // A RotateFlip passed to SetFilter for HorizontalFlip is stored as is. The
                // transform it applies is whatever it was built with, not necessarily
                // Rotate180FlipX.
                case EffectType.HorizontalFlip:
                    // In System.Drawing, Rotate180FlipX has the same enum value as
                    // RotateNoneFlipY. The argument given here is therefore that value.
                    if (get && (horizontalFlip == null))
                        horizontalFlip = new RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    if (!get)
                    {
                        if ((horizontalFlip != null) && !horizontalFlip.Equals(filter))
                        {
                            horizontalFlip.Dispose();
                            horizontalFlip = null;
                        }

                        horizontalFlip = ((RotateFlip)(filter));
                    }
                    return horizontalFlip;
                // GalleryWrap is built without arguments. Only this kind's slot casts to the
                // class.
                case EffectType.GalleryWrap:
                    if (get && (galleryWrap == null))
                        galleryWrap = new GalleryWrap();
                    if (!get)
                    {
                        if ((galleryWrap != null) && !galleryWrap.Equals(filter))
                        {
                            galleryWrap.Dispose();
                            galleryWrap = null;
                        }

                        galleryWrap = ((GalleryWrap)(filter));
                    }
                    return galleryWrap;
                // Trace: calling SetFilter(Multiply, m) twice with the same m leaves m in the
                // slot. The second call finds Equals true and skips disposal.
                case EffectType.Multiply:
                    if (get && (multiply == null))
                        multiply = new Multiply();
                    if (!get)
                    {
                        if ((multiply != null) && !multiply.Equals(filter))
                        {
                            multiply.Dispose();
                            multiply = null;
                        }

                        multiply = ((Multiply)(filter));
                    }
                    return multiply;
                // If Offset.Dispose throws, offset keeps the disposed object and SetFilter returns
                // normally. A later GetFilter would return that object.
                case EffectType.Offset:
                    if (get && (offset == null))
                        offset = new Offset();
                    if (!get)
                    {
                        if ((offset != null) && !offset.Equals(filter))
                        {
                            offset.Dispose();
                            offset = null;
                        }

                        offset = ((Offset)(filter));
                    }
                    return offset;
                // Get mode returns resize even when it was just built. Set mode returns the cast
                // argument, and the public methods read neither value beyond passing it on.
                case EffectType.Resize:
                    if (get && (resize == null))
                        resize = new Resize();
                    if (!get)
                    {
                        if ((resize != null) && !resize.Equals(filter))
                        {
                            resize.Dispose();
                            resize = null;
                        }

                        resize = ((Resize)(filter));
                    }
                    return resize;
                // Watermark is replaced only through SetFilter for this kind. No other case can
                // dispose the object in this slot.
                case EffectType.Watermark:
                    if (get && (watermark == null))
                        watermark = new Watermark();
                    if (!get)
                    {
                        if ((watermark != null) && !watermark.Equals(filter))
                        {
                            watermark.Dispose();
                            watermark = null;
                        }

                        watermark = ((Watermark)(filter));
                    }
                    return watermark;

                // Miscellaneous
                case EffectType.Afterglow:
                    // Afterglow, PopArt_ArrangementYellow and ULM4CG are all MCGradient built with
                    // their own effectType, kept in three separate slots.
                    if (get && (afterglow == null))
                        afterglow = new MCGradient(effectType);
                    // The instance here receives EffectType.Afterglow, which is what separates it
                    // from the two other MCGradient slots.
                    if (!get)
                    {
                        if ((afterglow != null) && !afterglow.Equals(filter))
                        {
                            afterglow.Dispose();
                            afterglow = null;
                        }

                        afterglow = ((MCGradient)(filter));
                    }
                    return afterglow;
                // AnotherDay, NewDay, NightAndDay, OldTimes and Pink share
                // VectorThresholdBackground, each slot built with its own effectType.
                case EffectType.AnotherDay:
                    // EffectType.AnotherDay is passed here. NewDay, NightAndDay, OldTimes and Pink
                    // make the same call with their own values.
                    if (get && (anotherDay == null))
                        anotherDay = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((anotherDay != null) && !anotherDay.Equals(filter))
                        {
                            anotherDay.Dispose();
                            anotherDay = null;
                        }

                        anotherDay = ((VectorThresholdBackground)(filter));
                    }
                    return anotherDay;
                // A Banksy passed to SetFilter is stored as given. Its settings are whatever the
                // caller gave it, not those of a fresh build.
                case EffectType.Banksy:
                    if (get && (banksy == null))
                        banksy = new Banksy();
                    if (!get)
                    {
                        if ((banksy != null) && !banksy.Equals(filter))
                        {
                            banksy.Dispose();
                            banksy = null;
                        }

                        banksy = ((Banksy)(filter));
                    }
                    return banksy;
                // BlueElvis is built as a TripleElvis, not an Elvis, so SetFilter for it needs a
                // TripleElvis.
                case EffectType.BlueElvis:
                    // Trace: GetFilter(BlueElvis) builds TripleElvis(BlueElvis). That object is
                    // distinct from the TripleElvis built with TripleElvis held in tripleElvis.
                    if (get && (blueElvis == null))
                        blueElvis = new TripleElvis(effectType);
                    if (!get)
                    {
                        if ((blueElvis != null) && !blueElvis.Equals(filter))
                        {
                            blueElvis.Dispose();
                            blueElvis = null;
                        }

                        blueElvis = ((TripleElvis)(filter));
                    }
                    return blueElvis;
                // Buddha1 and Buddha2 are separate classes with parameterless constructors, unlike
                // the numbered kinds that share one class.
                case EffectType.Buddha1:
                    if (get && (buddha1 == null))
                        buddha1 = new Buddha1();
                    if (!get)
                    {
                        if ((buddha1 != null) && !buddha1.Equals(filter))
                        {
                            buddha1.Dispose();
                            buddha1 = null;
                        }

                        buddha1 = ((Buddha1)(filter));
                    }
                    return buddha1;
                // SetFilter(Buddha2, x) needs x to be a Buddha2 or a subclass. A Buddha1 passes
                // only if it derives from Buddha2.
                case EffectType.Buddha2:
                    if (get && (buddha2 == null))
                        buddha2 = new Buddha2();
                    if (!get)
                    {
                        if ((buddha2 != null) && !buddha2.Equals(filter))
                        {
                            buddha2.Dispose();
                            buddha2 = null;
                        }

                        buddha2 = ((Buddha2)(filter));
                    }
                    return buddha2;
                // This kind uses its own class with a parameterless constructor, and only this
                // case casts to it.
                case EffectType.CocaCola2:
                    if (get && (cocaCola2 == null))
                        cocaCola2 = new CocaCola2();
                    if (!get)
                    {
                        if ((cocaCola2 != null) && !cocaCola2.Equals(filter))
                        {
                            cocaCola2.Dispose();
                            cocaCola2 = null;
                        }

                        cocaCola2 = ((CocaCola2)(filter));
                    }
                    return cocaCola2;
                // Trace: SetFilter(Dots, d) on an empty slot stores d without building anything.
                // Then GetFilter(Dots) returns d.
                case EffectType.Dots:
                    if (get && (dots == null))
                        dots = new Dots();
                    if (!get)
                    {
                        if ((dots != null) && !dots.Equals(filter))
                        {
                            dots.Dispose();
                            dots = null;
                        }

                        dots = ((Dots)(filter));
                    }
                    return dots;
                // Elvis, PinkElvis and GreenElvis share the Elvis class and differ only in the
                // effectType given to the constructor.
                case EffectType.Elvis:
                    // Here effectType is EffectType.Elvis. PinkElvis and GreenElvis pass their own
                    // values, so each of the three slots holds a separately built object.
                    if (get && (elvis == null))
                        elvis = new Elvis(effectType);
                    if (!get)
                    {
                        if ((elvis != null) && !elvis.Equals(filter))
                        {
                            elvis.Dispose();
                            elvis = null;
                        }

                        elvis = ((Elvis)(filter));
                    }
                    return elvis;
                // Because PinkElvis and GreenElvis both cast to the same class, an object built
                // for GreenElvis passes this cast and can be stored here.
                case EffectType.PinkElvis:
                    if (get && (pinkElvis == null))
                        pinkElvis = new Elvis(effectType);
                    if (!get)
                    {
                        if ((pinkElvis != null) && !pinkElvis.Equals(filter))
                        {
                            pinkElvis.Dispose();
                            pinkElvis = null;
                        }

                        pinkElvis = ((Elvis)(filter));
                    }
                    return pinkElvis;
                // If the same object were set for both PinkElvis and GreenElvis, it would sit in
                // two slots. Replacing it in one would dispose the object the other slot still
                // holds.
                case EffectType.GreenElvis:
                    if (get && (greenElvis == null))
                        greenElvis = new Elvis(effectType);
                    if (!get)
                    {
                        if ((greenElvis != null) && !greenElvis.Equals(filter))
                        {
                            greenElvis.Dispose();
                            greenElvis = null;
                        }

                        greenElvis = ((Elvis)(filter));
                    }
                    return greenElvis;
                // After Halftone.Dispose returns, halftone is cleared at once. A cast failure that
                // follows therefore leaves null behind, not the released object.
                case EffectType.Halftone:
                    if (get && (halftone == null))
                        halftone = new Halftone();
                    if (!get)
                    {
                        if ((halftone != null) && !halftone.Equals(filter))
                        {
                            halftone.Dispose();
                            halftone = null;
                        }

                        halftone = ((Halftone)(filter));
                    }
                    return halftone;
                // This kind uses its own class, built without arguments. The slot is its only
                // holder in this collection.
                case EffectType.Martini:
                    if (get && (martini == null))
                        martini = new Martini();
                    if (!get)
                    {
                        if ((martini != null) && !martini.Equals(filter))
                        {
                            martini.Dispose();
                            martini = null;
                        }

                        martini = ((Martini)(filter));
                    }
                    return martini;
                // Trace: a constructor exception in get mode for NeonArt leaves neonArt null.
                // GetFilter returns null, and the next call constructs again.
                case EffectType.NeonArt:
                    if (get && (neonArt == null))
                        neonArt = new NeonArt();
                    if (!get)
                    {
                        if ((neonArt != null) && !neonArt.Equals(filter))
                        {
                            neonArt.Dispose();
                            neonArt = null;
                        }

                        neonArt = ((NeonArt)(filter));
                    }
                    return neonArt;
                // NeonGlow2 is built with a parameterless constructor, and its slot accepts only
                // that class or a subclass.
                case EffectType.NeonGlow2:
                    if (get && (neonGlow2 == null))
                        neonGlow2 = new NeonGlow2();
                    if (!get)
                    {
                        if ((neonGlow2 != null) && !neonGlow2.Equals(filter))
                        {
                            neonGlow2.Dispose();
                            neonGlow2 = null;
                        }

                        neonGlow2 = ((NeonGlow2)(filter));
                    }
                    return neonGlow2;
                // The instance built here gets EffectType.NewDay and keeps it, while SetFilter may
                // store a VectorThresholdBackground that was built with another kind.
                case EffectType.NewDay:
                    if (get && (newDay == null))
                        newDay = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((newDay != null) && !newDay.Equals(filter))
                        {
                            newDay.Dispose();
                            newDay = null;
                        }

                        newDay = ((VectorThresholdBackground)(filter));
                    }
                    return newDay;
                // Any VectorThresholdBackground passes this cast, including one taken from the
                // AnotherDay or Pink slot, because the cast checks only the class.
                case EffectType.NightAndDay:
                    if (get && (nightAndDay == null))
                        nightAndDay = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((nightAndDay != null) && !nightAndDay.Equals(filter))
                        {
                            nightAndDay.Dispose();
                            nightAndDay = null;
                        }

                        nightAndDay = ((VectorThresholdBackground)(filter));
                    }
                    return nightAndDay;
                // OldTimes is the fourth of the five VectorThresholdBackground kinds and keeps its
                // own instance. Disposing it leaves the other four slots untouched.
                case EffectType.OldTimes:
                    if (get && (oldTimes == null))
                        oldTimes = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((oldTimes != null) && !oldTimes.Equals(filter))
                        {
                            oldTimes.Dispose();
                            oldTimes = null;
                        }

                        oldTimes = ((VectorThresholdBackground)(filter));
                    }
                    return oldTimes;
                // Pink is the last VectorThresholdBackground case. A null argument clears it just
                // as it clears any other slot.
                case EffectType.Pink:
                    if (get && (pink == null))
                        pink = new VectorThresholdBackground(effectType);
                    if (!get)
                    {
                        if ((pink != null) && !pink.Equals(filter))
                        {
                            pink.Dispose();
                            pink = null;
                        }

                        pink = ((VectorThresholdBackground)(filter));
                    }
                    return pink;
                // Lichtenstein has a parameterless constructor. Its slot is filled on the first
                // GetFilter and reused afterwards.
                case EffectType.Lichtenstein:
                    if (get && (lichtenstein == null))
                        lichtenstein = new Lichtenstein();
                    if (!get)
                    {
                        if ((lichtenstein != null) && !lichtenstein.Equals(filter))
                        {
                            lichtenstein.Dispose();
                            lichtenstein = null;
                        }

                        lichtenstein = ((Lichtenstein)(filter));
                    }
                    return lichtenstein;
                // Trace: SetFilter(EndlessSummer, e1) and then SetFilter(EndlessSummer, e2) with
                // e1 and e2 unequal dispose e1 during the second call and store e2.
                case EffectType.EndlessSummer:
                    if (get && (endlessSummer == null))
                        endlessSummer = new EndlessSummer();
                    if (!get)
                    {
                        if ((endlessSummer != null) && !endlessSummer.Equals(filter))
                        {
                            endlessSummer.Dispose();
                            endlessSummer = null;
                        }

                        endlessSummer = ((EndlessSummer)(filter));
                    }
                    return endlessSummer;
                // The effect kind is YesWeCan1 but the class is YesWeCan with a parameterless
                // constructor, so SetFilter here needs a YesWeCan.
                case EffectType.YesWeCan1:
                    // The EffectType member is YesWeCan1, but nothing is passed to the
                    // constructor, so the kind is not handed to the object.
                    if (get && (yesWeCan1 == null))
                        yesWeCan1 = new YesWeCan();
                    if (!get)
                    {
                        if ((yesWeCan1 != null) && !yesWeCan1.Equals(filter))
                        {
                            yesWeCan1.Dispose();
                            yesWeCan1 = null;
                        }

                        yesWeCan1 = ((YesWeCan)(filter));
                    }
                    return yesWeCan1;
                // ClearImage receives effectType even though it is the only case here that
                // constructs a ClearImage.
                case EffectType.ClearImage:
                    // Here effectType is EffectType.ClearImage, and that value is what the
                    // constructor receives.
                    if (get && (clearImage == null))
                        clearImage = new ClearImage(effectType);
                    if (!get)
                    {
                        if ((clearImage != null) && !clearImage.Equals(filter))
                        {
                            clearImage.Dispose();
                            clearImage = null;
                        }

                        clearImage = ((ClearImage)(filter));
                    }
                    return clearImage;
                // RedEyeRemoval follows the shared pattern with a parameterless constructor and a
                // cast to its own class.
                case EffectType.RedEyeRemoval:
                    if (get && (redEyeRemoval == null))
                        redEyeRemoval = new RedEyeRemoval();
                    if (!get)
                    {
                        if ((redEyeRemoval != null) && !redEyeRemoval.Equals(filter))
                        {
                            redEyeRemoval.Dispose();
                            redEyeRemoval = null;
                        }

                        redEyeRemoval = ((RedEyeRemoval)(filter));
                    }
                    return redEyeRemoval;
                // This Vectorize instance is separate from the one cached for Vectorize1.
                case EffectType.Vectorize:
                    // Trace: GetFilter(Vectorize) and GetFilter(Vectorize1) return two different
                    // Vectorize objects, built with Vectorize and Vectorize1 respectively.
                    if (get && (vectorize == null))
                        vectorize = new Vectorize(effectType);
                    if (!get)
                    {
                        if ((vectorize != null) && !vectorize.Equals(filter))
                        {
                            vectorize.Dispose();
                            vectorize = null;
                        }

                        vectorize = ((Vectorize)(filter));
                    }
                    return vectorize;

                // Noise
                case EffectType.AddNoise:
                    // AddNoise is built without arguments. A caller that tunes the returned object
                    // changes the one that later GetFilter calls return.
                    if (get && (addNoise == null))
                        addNoise = new AddNoise();
                    if (!get)
                    {
                        if ((addNoise != null) && !addNoise.Equals(filter))
                        {
                            addNoise.Dispose();
                            addNoise = null;
                        }

                        addNoise = ((AddNoise)(filter));
                    }
                    return addNoise;
                // SetFilter(Despeckle, null) with an empty slot does nothing visible. There is
                // nothing to dispose, and null is stored over null.
                case EffectType.Despeckle:
                    if (get && (despeckle == null))
                        despeckle = new Despeckle();
                    if (!get)
                    {
                        if ((despeckle != null) && !despeckle.Equals(filter))
                        {
                            despeckle.Dispose();
                            despeckle = null;
                        }

                        despeckle = ((Despeckle)(filter));
                    }
                    return despeckle;
                // The cast runs after disposal. A non-EdgePreservingBlur argument therefore still
                // empties the slot before the exception is raised.
                case EffectType.EdgePreservingBlur:
                    if (get && (edgePreservingBlur == null))
                        edgePreservingBlur = new EdgePreservingBlur();
                    if (!get)
                    {
                        if ((edgePreservingBlur != null) && !edgePreservingBlur.Equals(filter))
                        {
                            edgePreservingBlur.Dispose();
                            edgePreservingBlur = null;
                        }

                        edgePreservingBlur = ((EdgePreservingBlur)(filter));
                    }
                    return edgePreservingBlur;
                // Median is the last of the four noise kinds. Like the others it is built without
                // arguments and cast to its own class.
                case EffectType.Median:
                    if (get && (median == null))
                        median = new Median();
                    if (!get)
                    {
                        if ((median != null) && !median.Equals(filter))
                        {
                            median.Dispose();
                            median = null;
                        }

                        median = ((Median)(filter));
                    }
                    return median;

                // Popart Effects
                case EffectType.PopArt_Arrangement:
                    // PopArt_Arrangement is built as a ChannelFiltering, while most of its
                    // Arrangement siblings use ChannelFilter. SetFilter here needs a
                    // ChannelFiltering.
                    if (get && (popArtArrangement == null))
                        popArtArrangement = new ChannelFiltering();
                    // Trace: SetFilter(PopArt_Arrangement, aChannelFilter) casts to
                    // ChannelFiltering. It succeeds only if that ChannelFilter object's class also
                    // derives from ChannelFiltering.
                    if (!get)
                    {
                        if ((popArtArrangement != null) && !popArtArrangement.Equals(filter))
                        {
                            popArtArrangement.Dispose();
                            popArtArrangement = null;
                        }

                        popArtArrangement = ((ChannelFiltering)(filter));
                    }
                    return popArtArrangement;
                // Cyan, Magenta, Key, R, G and B each hold their own ChannelFilter built with
                // their own effectType.
                case EffectType.PopArt_ArrangementCyan:
                    // Here effectType is PopArt_ArrangementCyan, which the ChannelFilter
                    // constructor receives and the other channel slots do not.
                    if (get && (popArtArrangementCyan == null))
                        popArtArrangementCyan = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((popArtArrangementCyan != null) && !popArtArrangementCyan.Equals(filter))
                        {
                            popArtArrangementCyan.Dispose();
                            popArtArrangementCyan = null;
                        }

                        popArtArrangementCyan = ((ChannelFilter)(filter));
                    }
                    return popArtArrangementCyan;
                // Any ChannelFilter passes this cast, so an object built for the cyan or key
                // channel can be stored as the magenta one.
                case EffectType.PopArt_ArrangementMagenta:
                    if (get && (popArtArrangementMagenta == null))
                        popArtArrangementMagenta = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((popArtArrangementMagenta != null) && !popArtArrangementMagenta.Equals(filter))
                        {
                            popArtArrangementMagenta.Dispose();
                            popArtArrangementMagenta = null;
                        }

                        popArtArrangementMagenta = ((ChannelFilter)(filter));
                    }
                    return popArtArrangementMagenta;
                // Yellow is the one member of this set built as an MCGradient, not a
                // ChannelFilter. SetFilter for it needs an MCGradient.
                case EffectType.PopArt_ArrangementYellow:
                    // Here effectType is PopArt_ArrangementYellow, so this MCGradient differs from
                    // those in the Afterglow and ULM4CG slots.
                    if (get && (popArtArrangementYellow == null))
                        popArtArrangementYellow = new MCGradient(effectType);
                    if (!get)
                    {
                        if ((popArtArrangementYellow != null) && !popArtArrangementYellow.Equals(filter))
                        {
                            popArtArrangementYellow.Dispose();
                            popArtArrangementYellow = null;
                        }

                        popArtArrangementYellow = ((MCGradient)(filter));
                    }
                    return popArtArrangementYellow;
                // The key channel keeps its own ChannelFilter. Replacing it does not dispose the
                // cyan, magenta, R, G or B instances.
                case EffectType.PopArt_ArrangementKey:
                    if (get && (popArtArrangementKey == null))
                        popArtArrangementKey = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((popArtArrangementKey != null) && !popArtArrangementKey.Equals(filter))
                        {
                            popArtArrangementKey.Dispose();
                            popArtArrangementKey = null;
                        }

                        popArtArrangementKey = ((ChannelFilter)(filter));
                    }
                    return popArtArrangementKey;
                // Hue uses its own parameterless class, unlike the channel-based Arrangement cases
                // around it.
                case EffectType.PopArt_ArrangementHue:
                    // Built without arguments, so this object carries no effect kind, unlike the
                    // channel slots around it.
                    if (get && (popArtArrangementHue == null))
                        popArtArrangementHue = new Hue();
                    if (!get)
                    {
                        if ((popArtArrangementHue != null) && !popArtArrangementHue.Equals(filter))
                        {
                            popArtArrangementHue.Dispose();
                            popArtArrangementHue = null;
                        }

                        popArtArrangementHue = ((Hue)(filter));
                    }
                    return popArtArrangementHue;
                // PopArt_ArrangementR passes its own effectType. The R, G and B slots hold three
                // separate ChannelFilter objects.
                case EffectType.PopArt_ArrangementR:
                    if (get && (popArtArrangementR == null))
                        popArtArrangementR = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((popArtArrangementR != null) && !popArtArrangementR.Equals(filter))
                        {
                            popArtArrangementR.Dispose();
                            popArtArrangementR = null;
                        }

                        popArtArrangementR = ((ChannelFilter)(filter));
                    }
                    return popArtArrangementR;
                // Trace: SetFilter(PopArt_ArrangementG, rFilter) stores the R slot's object here
                // too. A later replacement of either slot disposes an object that the other slot
                // still holds.
                case EffectType.PopArt_ArrangementG:
                    if (get && (popArtArrangementG == null))
                        popArtArrangementG = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((popArtArrangementG != null) && !popArtArrangementG.Equals(filter))
                        {
                            popArtArrangementG.Dispose();
                            popArtArrangementG = null;
                        }

                        popArtArrangementG = ((ChannelFilter)(filter));
                    }
                    return popArtArrangementG;
                // B is the last channel slot. A null argument disposes its ChannelFilter and
                // leaves the slot for the next GetFilter to refill.
                case EffectType.PopArt_ArrangementB:
                    if (get && (popArtArrangementB == null))
                        popArtArrangementB = new ChannelFilter(effectType);
                    if (!get)
                    {
                        if ((popArtArrangementB != null) && !popArtArrangementB.Equals(filter))
                        {
                            popArtArrangementB.Dispose();
                            popArtArrangementB = null;
                        }

                        popArtArrangementB = ((ChannelFilter)(filter));
                    }
                    return popArtArrangementB;
                // BevelEdges is built without arguments and cast to its own class in set mode.
                case EffectType.PopArt_BevelEdges:
                    if (get && (popArtBevelEdges == null))
                        popArtBevelEdges = new BevelEdges();
                    if (!get)
                    {
                        if ((popArtBevelEdges != null) && !popArtBevelEdges.Equals(filter))
                        {
                            popArtBevelEdges.Dispose();
                            popArtBevelEdges = null;
                        }

                        popArtBevelEdges = ((BevelEdges)(filter));
                    }
                    return popArtBevelEdges;
                // Trace: GetFilter(PopArt_Cube) builds a Cube once, and later calls reuse it until
                // SetFilter for PopArt_Cube replaces it.
                case EffectType.PopArt_Cube:
                    if (get && (popArtCube == null))
                        popArtCube = new Cube();
                    if (!get)
                    {
                        if ((popArtCube != null) && !popArtCube.Equals(filter))
                        {
                            popArtCube.Dispose();
                            popArtCube = null;
                        }

                        popArtCube = ((Cube)(filter));
                    }
                    return popArtCube;
                // MapImage follows the shared pattern. An incoming object that Equals reports
                // equal is stored again without disposal.
                case EffectType.PopArt_MapImage:
                    if (get && (popArtMapImage == null))
                        popArtMapImage = new MapImage();
                    if (!get)
                    {
                        if ((popArtMapImage != null) && !popArtMapImage.Equals(filter))
                        {
                            popArtMapImage.Dispose();
                            popArtMapImage = null;
                        }

                        popArtMapImage = ((MapImage)(filter));
                    }
                    return popArtMapImage;
                // If the Photobend constructor throws, popArtPhotobend stays null and GetFilter
                // returns null. The next call retries.
                case EffectType.PopArt_Photobend:
                    if (get && (popArtPhotobend == null))
                        popArtPhotobend = new Photobend();
                    if (!get)
                    {
                        if ((popArtPhotobend != null) && !popArtPhotobend.Equals(filter))
                        {
                            popArtPhotobend.Dispose();
                            popArtPhotobend = null;
                        }

                        popArtPhotobend = ((Photobend)(filter));
                    }
                    return popArtPhotobend;
                // A Photofold that is disposed here must not be used again by a caller who took it
                // from GetFilter earlier.
                case EffectType.PopArt_Photofold:
                    if (get && (popArtPhotofold == null))
                        popArtPhotofold = new Photofold();
                    if (!get)
                    {
                        if ((popArtPhotofold != null) && !popArtPhotofold.Equals(filter))
                        {
                            popArtPhotofold.Dispose();
                            popArtPhotofold = null;
                        }

                        popArtPhotofold = ((Photofold)(filter));
                    }
                    return popArtPhotofold;
                // BlackPencil is built without arguments. Only this kind's case casts to it.
                case EffectType.PopArt_BlackPencil:
                    if (get && (popArtBlackPencil == null))
                        popArtBlackPencil = new BlackPencil();
                    if (!get)
                    {
                        if ((popArtBlackPencil != null) && !popArtBlackPencil.Equals(filter))
                        {
                            popArtBlackPencil.Dispose();
                            popArtBlackPencil = null;
                        }

                        popArtBlackPencil = ((BlackPencil)(filter));
                    }
                    return popArtBlackPencil;
                // PopArt_Morphology1 and PopArt_Morphology2 are TomSlaughter instances built with
                // effectType, the same class as TomSlaughter1 to TomSlaughter5. All seven keep
                // separate slots.
                case EffectType.PopArt_Morphology1:
                    // Here effectType is PopArt_Morphology1. That value, passed to a class shared
                    // with five comic book kinds, is what marks this instance's variant.
                    if (get && (popArtMorphology1 == null))
                        popArtMorphology1 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((popArtMorphology1 != null) && !popArtMorphology1.Equals(filter))
                        {
                            popArtMorphology1.Dispose();
                            popArtMorphology1 = null;
                        }

                        popArtMorphology1 = ((TomSlaughter)(filter));
                    }
                    return popArtMorphology1;
                // Since seven slots share this class, the cast here accepts an object built for
                // any of them.
                case EffectType.PopArt_Morphology2:
                    if (get && (popArtMorphology2 == null))
                        popArtMorphology2 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((popArtMorphology2 != null) && !popArtMorphology2.Equals(filter))
                        {
                            popArtMorphology2.Dispose();
                            popArtMorphology2 = null;
                        }

                        popArtMorphology2 = ((TomSlaughter)(filter));
                    }
                    return popArtMorphology2;
                // ColorAccent is built without arguments. Its slot is independent of every other
                // pop art slot.
                case EffectType.PopArt_ColorAccent:
                    if (get && (popArtColorAccent == null))
                        popArtColorAccent = new ColorAccent();
                    if (!get)
                    {
                        if ((popArtColorAccent != null) && !popArtColorAccent.Equals(filter))
                        {
                            popArtColorAccent.Dispose();
                            popArtColorAccent = null;
                        }

                        popArtColorAccent = ((ColorAccent)(filter));
                    }
                    return popArtColorAccent;
                // Trace: a null argument for PopArt_DiscoLights disposes the cached DiscoLights,
                // and GetFilter later builds a new one.
                case EffectType.PopArt_DiscoLights:
                    if (get && (popArtDiscoLights == null))
                        popArtDiscoLights = new DiscoLights();
                    if (!get)
                    {
                        if ((popArtDiscoLights != null) && !popArtDiscoLights.Equals(filter))
                        {
                            popArtDiscoLights.Dispose();
                            popArtDiscoLights = null;
                        }

                        popArtDiscoLights = ((DiscoLights)(filter));
                    }
                    return popArtDiscoLights;
                // A third UnsharpMask slot, next to unsharpMask and popArtGraffitiPencil, built with this case's
                // effectType.
                case EffectType.PopArt_EmbossedPencil:
                    // Here effectType is PopArt_EmbossedPencil. The object receives that kind, not
                    // UnsharpMask.
                    if (get && (popArtEmbossedPencil == null))
                        popArtEmbossedPencil = new UnsharpMask(effectType);
                    if (!get)
                    {
                        if ((popArtEmbossedPencil != null) && !popArtEmbossedPencil.Equals(filter))
                        {
                            popArtEmbossedPencil.Dispose();
                            popArtEmbossedPencil = null;
                        }

                        popArtEmbossedPencil = ((UnsharpMask)(filter));
                    }
                    return popArtEmbossedPencil;
                // Graffiti and GraffitiPencil are different kinds. This one uses the Graffiti
                // class, while the pencil uses UnsharpMask.
                case EffectType.PopArt_Graffiti:
                    if (get && (popArtGraffiti == null))
                        popArtGraffiti = new Graffiti();
                    if (!get)
                    {
                        if ((popArtGraffiti != null) && !popArtGraffiti.Equals(filter))
                        {
                            popArtGraffiti.Dispose();
                            popArtGraffiti = null;
                        }

                        popArtGraffiti = ((Graffiti)(filter));
                    }
                    return popArtGraffiti;
                // Any UnsharpMask passes this cast, including one built for UnsharpMask or
                // PopArt_EmbossedPencil.
                case EffectType.PopArt_GraffitiPencil:
                    if (get && (popArtGraffitiPencil == null))
                        popArtGraffitiPencil = new UnsharpMask(effectType);
                    if (!get)
                    {
                        if ((popArtGraffitiPencil != null) && !popArtGraffitiPencil.Equals(filter))
                        {
                            popArtGraffitiPencil.Dispose();
                            popArtGraffitiPencil = null;
                        }

                        popArtGraffitiPencil = ((UnsharpMask)(filter));
                    }
                    return popArtGraffitiPencil;
                // PhotoMosaicSimple is built without arguments and stored only in this slot.
                case EffectType.PopArt_PhotoMosaicSimple:
                    if (get && (popArtPhotoMosaicSimple == null))
                        popArtPhotoMosaicSimple = new PhotoMosaicSimple();
                    if (!get)
                    {
                        if ((popArtPhotoMosaicSimple != null) && !popArtPhotoMosaicSimple.Equals(filter))
                        {
                            popArtPhotoMosaicSimple.Dispose();
                            popArtPhotoMosaicSimple = null;
                        }

                        popArtPhotoMosaicSimple = ((PhotoMosaicSimple)(filter));
                    }
                    return popArtPhotoMosaicSimple;
                // Posterize follows the shared pattern. Repeated GetFilter calls return one
                // object.
                case EffectType.PopArt_Posterize:
                    if (get && (popArtPosterize == null))
                        popArtPosterize = new Posterize();
                    if (!get)
                    {
                        if ((popArtPosterize != null) && !popArtPosterize.Equals(filter))
                        {
                            popArtPosterize.Dispose();
                            popArtPosterize = null;
                        }

                        popArtPosterize = ((Posterize)(filter));
                    }
                    return popArtPosterize;
                // Trace: SetFilter(PopArt_Psychedelic, p) with p unequal to the cached one
                // disposes the cached Psychedelic, then stores p.
                case EffectType.PopArt_Psychedelic:
                    if (get && (popArtPsychedelic == null))
                        popArtPsychedelic = new Psychedelic();
                    if (!get)
                    {
                        if ((popArtPsychedelic != null) && !popArtPsychedelic.Equals(filter))
                        {
                            popArtPsychedelic.Dispose();
                            popArtPsychedelic = null;
                        }

                        popArtPsychedelic = ((Psychedelic)(filter));
                    }
                    return popArtPsychedelic;
                // If Sketch.Dispose throws, popArtSketch is not cleared, and the disposed Sketch
                // stays in the slot.
                case EffectType.PopArt_Sketch:
                    if (get && (popArtSketch == null))
                        popArtSketch = new Sketch();
                    if (!get)
                    {
                        if ((popArtSketch != null) && !popArtSketch.Equals(filter))
                        {
                            popArtSketch.Dispose();
                            popArtSketch = null;
                        }

                        popArtSketch = ((Sketch)(filter));
                    }
                    return popArtSketch;
                // Solarize is built without arguments. A wrong-typed SetFilter argument leaves
                // this slot empty.
                case EffectType.PopArt_Solarize:
                    if (get && (popArtSolarize == null))
                        popArtSolarize = new Solarize();
                    if (!get)
                    {
                        if ((popArtSolarize != null) && !popArtSolarize.Equals(filter))
                        {
                            popArtSolarize.Dispose();
                            popArtSolarize = null;
                        }

                        popArtSolarize = ((Solarize)(filter));
                    }
                    return popArtSolarize;
                // StainedGlass follows the shared pattern, with its own class in both creation and
                // cast.
                case EffectType.PopArt_StainedGlass:
                    if (get && (popArtStainedGlass == null))
                        popArtStainedGlass = new StainedGlass();
                    if (!get)
                    {
                        if ((popArtStainedGlass != null) && !popArtStainedGlass.Equals(filter))
                        {
                            popArtStainedGlass.Dispose();
                            popArtStainedGlass = null;
                        }

                        popArtStainedGlass = ((StainedGlass)(filter));
                    }
                    return popArtStainedGlass;
                // Trace: on a fresh collection, SetFilter(PopArt_StreetArtStencil, s) stores s
                // with no disposal because the slot starts null.
                case EffectType.PopArt_StreetArtStencil:
                    if (get && (popArtStreetArtStencil == null))
                        popArtStreetArtStencil = new StreetArtStencil();
                    if (!get)
                    {
                        if ((popArtStreetArtStencil != null) && !popArtStreetArtStencil.Equals(filter))
                        {
                            popArtStreetArtStencil.Dispose();
                            popArtStreetArtStencil = null;
                        }

                        popArtStreetArtStencil = ((StreetArtStencil)(filter));
                    }
                    return popArtStreetArtStencil;
                // ThresholdLines is built without arguments and kept until SetFilter replaces it.
                case EffectType.PopArt_ThresholdLines:
                    if (get && (popArtThresholdLines == null))
                        popArtThresholdLines = new ThresholdLines();
                    if (!get)
                    {
                        if ((popArtThresholdLines != null) && !popArtThresholdLines.Equals(filter))
                        {
                            popArtThresholdLines.Dispose();
                            popArtThresholdLines = null;
                        }

                        popArtThresholdLines = ((ThresholdLines)(filter));
                    }
                    return popArtThresholdLines;
                // UrbanInk ends the pop art group. Its slot is independent of all the others.
                case EffectType.PopArt_UrbanInk:
                    if (get && (popArtUrbanInk == null))
                        popArtUrbanInk = new UrbanInk();
                    if (!get)
                    {
                        if ((popArtUrbanInk != null) && !popArtUrbanInk.Equals(filter))
                        {
                            popArtUrbanInk.Dispose();
                            popArtUrbanInk = null;
                        }

                        popArtUrbanInk = ((UrbanInk)(filter));
                    }
                    return popArtUrbanInk;

                //Blur
                case EffectType.Correlation:
                    // Correlation takes effectType even though it is the only Correlation case in
                    // this switch.
                    if (get && (correlation == null))
                        correlation = new Correlation(effectType);
                    // Correlation receives EffectType.Correlation here, and SetFilter needs a
                    // Correlation or a subclass.
                    if (!get)
                    {
                        if ((correlation != null) && !correlation.Equals(filter))
                        {
                            correlation.Dispose();
                            correlation = null;
                        }

                        correlation = ((Correlation)(filter));
                    }
                    return correlation;
                // MotionBlur is built without arguments. Repeated GetFilter calls share one
                // object.
                case EffectType.MotionBlur:
                    if (get && (motionBlur == null))
                        motionBlur = new MotionBlur();
                    if (!get)
                    {
                        if ((motionBlur != null) && !motionBlur.Equals(filter))
                        {
                            motionBlur.Dispose();
                            motionBlur = null;
                        }

                        motionBlur = ((MotionBlur)(filter));
                    }
                    return motionBlur;
                // Trace: SetFilter(RadialBlur, aMotionBlur) disposes the cached RadialBlur and
                // then fails the cast, unless that MotionBlur's class derives from RadialBlur.
                case EffectType.RadialBlur:
                    if (get && (radialBlur == null))
                        radialBlur = new RadialBlur();
                    if (!get)
                    {
                        if ((radialBlur != null) && !radialBlur.Equals(filter))
                        {
                            radialBlur.Dispose();
                            radialBlur = null;
                        }

                        radialBlur = ((RadialBlur)(filter));
                    }
                    return radialBlur;
                // SpinBlur follows the shared pattern. Its object is disposed only when another
                // object replaces it.
                case EffectType.SpinBlur:
                    if (get && (spinBlur == null))
                        spinBlur = new SpinBlur();
                    if (!get)
                    {
                        if ((spinBlur != null) && !spinBlur.Equals(filter))
                        {
                            spinBlur.Dispose();
                            spinBlur = null;
                        }

                        spinBlur = ((SpinBlur)(filter));
                    }
                    return spinBlur;
                // ZoomBlur is the last blur kind. A null argument clears it.
                case EffectType.ZoomBlur:
                    if (get && (zoomBlur == null))
                        zoomBlur = new ZoomBlur();
                    if (!get)
                    {
                        if ((zoomBlur != null) && !zoomBlur.Equals(filter))
                        {
                            zoomBlur.Dispose();
                            zoomBlur = null;
                        }

                        zoomBlur = ((ZoomBlur)(filter));
                    }
                    return zoomBlur;

                // Stylize
                case EffectType.Polaroid1:
                    // Polaroid1 shares the Polaroid class with Photo1 to Photo5 and Photo7 to
                    // Photo10. Each is a separate instance built with its own effectType.
                    if (get && (polaroid1 == null))
                        polaroid1 = new Polaroid(effectType);
                    // The instance built here receives EffectType.Polaroid1, and any object of its
                    // class passes the cast, including one built for a Photo kind.
                    if (!get)
                    {
                        if ((polaroid1 != null) && !polaroid1.Equals(filter))
                        {
                            polaroid1.Dispose();
                            polaroid1 = null;
                        }

                        polaroid1 = ((Polaroid)(filter));
                    }
                    return polaroid1;
                // Grayscale is built without arguments and kept until replaced.
                case EffectType.Grayscale:
                    if (get && (grayscale == null))
                        grayscale = new Grayscale();
                    if (!get)
                    {
                        if ((grayscale != null) && !grayscale.Equals(filter))
                        {
                            grayscale.Dispose();
                            grayscale = null;
                        }

                        grayscale = ((Grayscale)(filter));
                    }
                    return grayscale;
                // Holga1 and Holga2 share Holga and are told apart by effectType.
                case EffectType.Holga1:
                    // Here effectType is Holga1. Holga2 passes its own value, so each variant
                    // keeps its own object.
                    if (get && (holga1 == null))
                        holga1 = new Holga(effectType);
                    if (!get)
                    {
                        if ((holga1 != null) && !holga1.Equals(filter))
                        {
                            holga1.Dispose();
                            holga1 = null;
                        }

                        holga1 = ((Holga)(filter));
                    }
                    return holga1;
                // Trace: GetFilter(Holga2) builds its own object. An earlier GetFilter(Holga1) has
                // no effect on it.
                case EffectType.Holga2:
                    if (get && (holga2 == null))
                        holga2 = new Holga(effectType);
                    if (!get)
                    {
                        if ((holga2 != null) && !holga2.Equals(filter))
                        {
                            holga2.Dispose();
                            holga2 = null;
                        }

                        holga2 = ((Holga)(filter));
                    }
                    return holga2;
                // Invert is built without arguments, and only this case casts to it.
                case EffectType.Invert:
                    if (get && (invert == null))
                        invert = new Invert();
                    if (!get)
                    {
                        if ((invert != null) && !invert.Equals(filter))
                        {
                            invert.Dispose();
                            invert = null;
                        }

                        invert = ((Invert)(filter));
                    }
                    return invert;
                // InvertLuminance follows the shared pattern. Equals on the cached object decides
                // disposal.
                case EffectType.InvertLuminance:
                    if (get && (invertLuminance == null))
                        invertLuminance = new InvertLuminance();
                    if (!get)
                    {
                        if ((invertLuminance != null) && !invertLuminance.Equals(filter))
                        {
                            invertLuminance.Dispose();
                            invertLuminance = null;
                        }

                        invertLuminance = ((InvertLuminance)(filter));
                    }
                    return invertLuminance;
                // Trace: after SetFilter(ReduceColors, r), GetFilter(ReduceColors) returns r and
                // builds nothing.
                case EffectType.ReduceColors:
                    if (get && (reduceColors == null))
                        reduceColors = new ReduceColors();
                    if (!get)
                    {
                        if ((reduceColors != null) && !reduceColors.Equals(filter))
                        {
                            reduceColors.Dispose();
                            reduceColors = null;
                        }

                        reduceColors = ((ReduceColors)(filter));
                    }
                    return reduceColors;
                // If ReplaceColor's constructor throws, replaceColor stays null and GetFilter
                // returns null.
                case EffectType.ReplaceColor:
                    if (get && (replaceColor == null))
                        replaceColor = new ReplaceColor();
                    if (!get)
                    {
                        if ((replaceColor != null) && !replaceColor.Equals(filter))
                        {
                            replaceColor.Dispose();
                            replaceColor = null;
                        }

                        replaceColor = ((ReplaceColor)(filter));
                    }
                    return replaceColor;
                // The RotateChannels class also backs Blue, BlueGreen, BlueMagenta, BlueOrange and
                // BlueYellow. This slot serves only the RotateChannels effect kind.
                case EffectType.RotateChannels:
                    // Here effectType is EffectType.RotateChannels. The five Blue style slots pass
                    // their own values to the same constructor.
                    if (get && (rotateChannels == null))
                        rotateChannels = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((rotateChannels != null) && !rotateChannels.Equals(filter))
                        {
                            rotateChannels.Dispose();
                            rotateChannels = null;
                        }

                        rotateChannels = ((RotateChannels)(filter));
                    }
                    return rotateChannels;
                // Sepia ends the first Stylize group. It is built without arguments.
                case EffectType.Sepia:
                    if (get && (sepia == null))
                        sepia = new Sepia();
                    if (!get)
                    {
                        if ((sepia != null) && !sepia.Equals(filter))
                        {
                            sepia.Dispose();
                            sepia = null;
                        }

                        sepia = ((Sepia)(filter));
                    }
                    return sepia;

                // Texture
                case EffectType.BrickWall:
                    // BrickWall is built without arguments. Its slot is only cleared by SetFilter
                    // for BrickWall.
                    if (get && (brickWall == null))
                        brickWall = new BrickWall();
                    if (!get)
                    {
                        if ((brickWall != null) && !brickWall.Equals(filter))
                        {
                            brickWall.Dispose();
                            brickWall = null;
                        }

                        brickWall = ((BrickWall)(filter));
                    }
                    return brickWall;
                // Trace: SetFilter(Checkerboard, null) on a cached Checkerboard disposes it and
                // stores null.
                case EffectType.Checkerboard:
                    if (get && (checkerboard == null))
                        checkerboard = new Checkerboard();
                    if (!get)
                    {
                        if ((checkerboard != null) && !checkerboard.Equals(filter))
                        {
                            checkerboard.Dispose();
                            checkerboard = null;
                        }

                        checkerboard = ((Checkerboard)(filter));
                    }
                    return checkerboard;
                // RenderWaves1 to RenderWaves4 are four RenderWaves instances, each built with its
                // own effectType and scattered through this group.
                case EffectType.RenderWaves1:
                    // Here effectType is RenderWaves1. RenderWaves2 to RenderWaves4 pass their own
                    // values.
                    if (get && (renderWaves1 == null))
                        renderWaves1 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((renderWaves1 != null) && !renderWaves1.Equals(filter))
                        {
                            renderWaves1.Dispose();
                            renderWaves1 = null;
                        }

                        renderWaves1 = ((RenderWaves)(filter));
                    }
                    return renderWaves1;
                // ColoredCircles is built without arguments and cast to its own class.
                case EffectType.ColoredCircles:
                    if (get && (coloredCircles == null))
                        coloredCircles = new ColoredCircles();
                    if (!get)
                    {
                        if ((coloredCircles != null) && !coloredCircles.Equals(filter))
                        {
                            coloredCircles.Dispose();
                            coloredCircles = null;
                        }

                        coloredCircles = ((ColoredCircles)(filter));
                    }
                    return coloredCircles;
                // Fifties follows the shared pattern. The returned object is the cached one.
                case EffectType.Fifties:
                    if (get && (fifties == null))
                        fifties = new Fifties();
                    if (!get)
                    {
                        if ((fifties != null) && !fifties.Equals(filter))
                        {
                            fifties.Dispose();
                            fifties = null;
                        }

                        fifties = ((Fifties)(filter));
                    }
                    return fifties;
                // If Honeycomb.Dispose throws, honeycomb still holds that object afterwards.
                case EffectType.Honeycomb:
                    if (get && (honeycomb == null))
                        honeycomb = new Honeycomb();
                    if (!get)
                    {
                        if ((honeycomb != null) && !honeycomb.Equals(filter))
                        {
                            honeycomb.Dispose();
                            honeycomb = null;
                        }

                        honeycomb = ((Honeycomb)(filter));
                    }
                    return honeycomb;
                // Any RenderWaves passes this cast, including the object held for RenderWaves1.
                case EffectType.RenderWaves2:
                    if (get && (renderWaves2 == null))
                        renderWaves2 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((renderWaves2 != null) && !renderWaves2.Equals(filter))
                        {
                            renderWaves2.Dispose();
                            renderWaves2 = null;
                        }

                        renderWaves2 = ((RenderWaves)(filter));
                    }
                    return renderWaves2;
                // ClipArtBackground is built without arguments.
                case EffectType.ClipArtBackground:
                    if (get && (clipArtBackground == null))
                        clipArtBackground = new ClipArtBackground();
                    if (!get)
                    {
                        if ((clipArtBackground != null) && !clipArtBackground.Equals(filter))
                        {
                            clipArtBackground.Dispose();
                            clipArtBackground = null;
                        }

                        clipArtBackground = ((ClipArtBackground)(filter));
                    }
                    return clipArtBackground;
                // Trace: GetFilter(Maze) returns a Maze. The MazeGenerator, MazeFromShape and
                // other maze kinds later on have their own classes and slots.
                case EffectType.Maze:
                    if (get && (maze == null))
                        maze = new Maze();
                    if (!get)
                    {
                        if ((maze != null) && !maze.Equals(filter))
                        {
                            maze.Dispose();
                            maze = null;
                        }

                        maze = ((Maze)(filter));
                    }
                    return maze;
                // RandomSizedDots follows the shared pattern.
                case EffectType.RandomSizedDots:
                    if (get && (randomSizedDots == null))
                        randomSizedDots = new RandomSizedDots();
                    if (!get)
                    {
                        if ((randomSizedDots != null) && !randomSizedDots.Equals(filter))
                        {
                            randomSizedDots.Dispose();
                            randomSizedDots = null;
                        }

                        randomSizedDots = ((RandomSizedDots)(filter));
                    }
                    return randomSizedDots;
                // Rays is built without arguments. SetFilter needs a Rays or a subclass.
                case EffectType.Rays:
                    if (get && (rays == null))
                        rays = new Rays();
                    if (!get)
                    {
                        if ((rays != null) && !rays.Equals(filter))
                        {
                            rays.Dispose();
                            rays = null;
                        }

                        rays = ((Rays)(filter));
                    }
                    return rays;
                // RenderWaves3 keeps its own object. Disposing it leaves the other three
                // RenderWaves slots untouched.
                case EffectType.RenderWaves3:
                    if (get && (renderWaves3 == null))
                        renderWaves3 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((renderWaves3 != null) && !renderWaves3.Equals(filter))
                        {
                            renderWaves3.Dispose();
                            renderWaves3 = null;
                        }

                        renderWaves3 = ((RenderWaves)(filter));
                    }
                    return renderWaves3;
            // RetroCircles is a separate class from RetroPopCircles, so the two kinds do not share
            // a cast.
            case EffectType.RetroCircles:
                    if (get && (retroCircles == null))
                        retroCircles = new RetroCircles();
                    if (!get)
                    {
                        if ((retroCircles != null) && !retroCircles.Equals(filter))
                        {
                            retroCircles.Dispose();
                            retroCircles = null;
                        }

                        retroCircles = ((RetroCircles)(filter));
                    }
                    return retroCircles;
                // RetroPopCircles1 and RetroPopCircles2 share one class. RetroCircles,
                // RetroPopSquares and RetroSquares are separate classes.
                case EffectType.RetroPopCircles1:
                    // Here effectType is RetroPopCircles1. RetroPopCircles2 passes its own value.
                    if (get && (retroPopCircles1 == null))
                        retroPopCircles1 = new RetroPopCircles(effectType);
                    if (!get)
                    {
                        if ((retroPopCircles1 != null) && !retroPopCircles1.Equals(filter))
                        {
                            retroPopCircles1.Dispose();
                            retroPopCircles1 = null;
                        }

                        retroPopCircles1 = ((RetroPopCircles)(filter));
                    }
                    return retroPopCircles1;
                // Any RetroPopCircles passes this cast, including the object built for
                // RetroPopCircles1.
                case EffectType.RetroPopCircles2:
                    if (get && (retroPopCircles2 == null))
                        retroPopCircles2 = new RetroPopCircles(effectType);
                    if (!get)
                    {
                        if ((retroPopCircles2 != null) && !retroPopCircles2.Equals(filter))
                        {
                            retroPopCircles2.Dispose();
                            retroPopCircles2 = null;
                        }

                        retroPopCircles2 = ((RetroPopCircles)(filter));
                    }
                    return retroPopCircles2;
                // RetroPopSquares is built without arguments.
                case EffectType.RetroPopSquares:
                    if (get && (retroPopSquares == null))
                        retroPopSquares = new RetroPopSquares();
                    if (!get)
                    {
                        if ((retroPopSquares != null) && !retroPopSquares.Equals(filter))
                        {
                            retroPopSquares.Dispose();
                            retroPopSquares = null;
                        }

                        retroPopSquares = ((RetroPopSquares)(filter));
                    }
                    return retroPopSquares;
                // Trace: SetFilter(RetroSquares, x) with a RetroPopSquares x fails the cast unless
                // x's class derives from RetroSquares.
                case EffectType.RetroSquares:
                    if (get && (retroSquares == null))
                        retroSquares = new RetroSquares();
                    if (!get)
                    {
                        if ((retroSquares != null) && !retroSquares.Equals(filter))
                        {
                            retroSquares.Dispose();
                            retroSquares = null;
                        }

                        retroSquares = ((RetroSquares)(filter));
                    }
                    return retroSquares;
                // TechnoDots1 here and TechnoDots2 under Arcade Shapes are separate TechnoDots
                // instances, each built with its own effectType.
                case EffectType.TechnoDots1:
                    // Here effectType is TechnoDots1. TechnoDots2 in the Arcade group passes its
                    // own value.
                    if (get && (technoDots1 == null))
                        technoDots1 = new TechnoDots(effectType);
                    if (!get)
                    {
                        if ((technoDots1 != null) && !technoDots1.Equals(filter))
                        {
                            technoDots1.Dispose();
                            technoDots1 = null;
                        }

                        technoDots1 = ((TechnoDots)(filter));
                    }
                    return technoDots1;
                // TechnoSquares1 here and TechnoSquares2 under Arcade Shapes are likewise separate
                // TechnoSquares instances.
                case EffectType.TechnoSquares1:
                    // Here effectType is TechnoSquares1. That value distinguishes this object from
                    // technoSquares2.
                    if (get && (technoSquares1 == null))
                        technoSquares1 = new TechnoSquares(effectType);
                    if (!get)
                    {
                        if ((technoSquares1 != null) && !technoSquares1.Equals(filter))
                        {
                            technoSquares1.Dispose();
                            technoSquares1 = null;
                        }

                        technoSquares1 = ((TechnoSquares)(filter));
                    }
                    return technoSquares1;
                // ValentineStripes is built without arguments.
                case EffectType.ValentineStripes:
                    if (get && (valentineStripes == null))
                        valentineStripes = new ValentineStripes();
                    if (!get)
                    {
                        if ((valentineStripes != null) && !valentineStripes.Equals(filter))
                        {
                            valentineStripes.Dispose();
                            valentineStripes = null;
                        }

                        valentineStripes = ((ValentineStripes)(filter));
                    }
                    return valentineStripes;
                // RenderWaves4 ends the Texture group. Its object is built with
                // EffectType.RenderWaves4.
                case EffectType.RenderWaves4:
                    if (get && (renderWaves4 == null))
                        renderWaves4 = new RenderWaves(effectType);
                    if (!get)
                    {
                        if ((renderWaves4 != null) && !renderWaves4.Equals(filter))
                        {
                            renderWaves4.Dispose();
                            renderWaves4 = null;
                        }

                        renderWaves4 = ((RenderWaves)(filter));
                    }
                    return renderWaves4;

                // Warp
                case EffectType.BendImage:
                    // BendImage is built without arguments. It starts the Warp group, where each
                    // kind has its own class.
                    if (get && (bendImage == null))
                        bendImage = new BendImage();
                    if (!get)
                    {
                        if ((bendImage != null) && !bendImage.Equals(filter))
                        {
                            bendImage.Dispose();
                            bendImage = null;
                        }

                        bendImage = ((BendImage)(filter));
                    }
                    return bendImage;
                // Trace: GetFilter(Bulge) twice returns one Bulge object.
                case EffectType.Bulge:
                    if (get && (bulge == null))
                        bulge = new Bulge();
                    if (!get)
                    {
                        if ((bulge != null) && !bulge.Equals(filter))
                        {
                            bulge.Dispose();
                            bulge = null;
                        }

                        bulge = ((Bulge)(filter));
                    }
                    return bulge;
                // SetFilter(CurledPage, null) disposes the cached CurledPage and empties the slot.
                case EffectType.CurledPage:
                    if (get && (curledPage == null))
                        curledPage = new CurledPage();
                    if (!get)
                    {
                        if ((curledPage != null) && !curledPage.Equals(filter))
                        {
                            curledPage.Dispose();
                            curledPage = null;
                        }

                        curledPage = ((CurledPage)(filter));
                    }
                    return curledPage;
                // Curls follows the shared pattern.
                case EffectType.Curls:
                    if (get && (curls == null))
                        curls = new Curls();
                    if (!get)
                    {
                        if ((curls != null) && !curls.Equals(filter))
                        {
                            curls.Dispose();
                            curls = null;
                        }

                        curls = ((Curls)(filter));
                    }
                    return curls;
                // If DistortFlag's constructor throws, distortFlag stays null and the next
                // GetFilter retries.
                case EffectType.DistortFlag:
                    if (get && (distortFlag == null))
                        distortFlag = new DistortFlag();
                    if (!get)
                    {
                        if ((distortFlag != null) && !distortFlag.Equals(filter))
                        {
                            distortFlag.Dispose();
                            distortFlag = null;
                        }

                        distortFlag = ((DistortFlag)(filter));
                    }
                    return distortFlag;
                // Fold is built without arguments. Its cast accepts a Fold or a subclass.
                case EffectType.Fold:
                    if (get && (fold == null))
                        fold = new Fold();
                    if (!get)
                    {
                        if ((fold != null) && !fold.Equals(filter))
                        {
                            fold.Dispose();
                            fold = null;
                        }

                        fold = ((Fold)(filter));
                    }
                    return fold;
                // Glass and FrostedGlass are different kinds with different classes and slots.
                case EffectType.Glass:
                    if (get && (glass == null))
                        glass = new Glass();
                    if (!get)
                    {
                        if ((glass != null) && !glass.Equals(filter))
                        {
                            glass.Dispose();
                            glass = null;
                        }

                        glass = ((Glass)(filter));
                    }
                    return glass;
                // InsideOut follows the shared pattern.
                case EffectType.InsideOut:
                    if (get && (insideOut == null))
                        insideOut = new InsideOut();
                    if (!get)
                    {
                        if ((insideOut != null) && !insideOut.Equals(filter))
                        {
                            insideOut.Dispose();
                            insideOut = null;
                        }

                        insideOut = ((InsideOut)(filter));
                    }
                    return insideOut;
                // Trace: SetFilter(Pixelate, p) on an empty slot stores p. The next GetFilter
                // returns p.
                case EffectType.Pixelate:
                    if (get && (pixelate == null))
                        pixelate = new Pixelate();
                    if (!get)
                    {
                        if ((pixelate != null) && !pixelate.Equals(filter))
                        {
                            pixelate.Dispose();
                            pixelate = null;
                        }

                        pixelate = ((Pixelate)(filter));
                    }
                    return pixelate;
                // PolarCoordinates is built without arguments.
                case EffectType.PolarCoordinates:
                    if (get && (polarCoordinates == null))
                        polarCoordinates = new PolarCoordinates();
                    if (!get)
                    {
                        if ((polarCoordinates != null) && !polarCoordinates.Equals(filter))
                        {
                            polarCoordinates.Dispose();
                            polarCoordinates = null;
                        }

                        polarCoordinates = ((PolarCoordinates)(filter));
                    }
                    return polarCoordinates;
                // PolarInversion and PolarCoordinates have separate classes, so neither slot
                // accepts the other's object by name alone.
                case EffectType.PolarInversion:
                    if (get && (polarInversion == null))
                        polarInversion = new PolarInversion();
                    if (!get)
                    {
                        if ((polarInversion != null) && !polarInversion.Equals(filter))
                        {
                            polarInversion.Dispose();
                            polarInversion = null;
                        }

                        polarInversion = ((PolarInversion)(filter));
                    }
                    return polarInversion;
                // Ripple follows the shared pattern.
                case EffectType.Ripple:
                    if (get && (ripple == null))
                        ripple = new Ripple();
                    if (!get)
                    {
                        if ((ripple != null) && !ripple.Equals(filter))
                        {
                            ripple.Dispose();
                            ripple = null;
                        }

                        ripple = ((Ripple)(filter));
                    }
                    return ripple;
                // If Shift.Dispose throws, shift keeps the disposed object.
                case EffectType.Shift:
                    if (get && (shift == null))
                        shift = new Shift();
                    if (!get)
                    {
                        if ((shift != null) && !shift.Equals(filter))
                        {
                            shift.Dispose();
                            shift = null;
                        }

                        shift = ((Shift)(filter));
                    }
                    return shift;
                // Skew is built without arguments.
                case EffectType.Skew:
                    if (get && (skew == null))
                        skew = new Skew();
                    if (!get)
                    {
                        if ((skew != null) && !skew.Equals(filter))
                        {
                            skew.Dispose();
                            skew = null;
                        }

                        skew = ((Skew)(filter));
                    }
                    return skew;
                // Sphere follows the shared pattern. Equals on the cached object decides disposal.
                case EffectType.Sphere:
                    if (get && (sphere == null))
                        sphere = new Sphere();
                    if (!get)
                    {
                        if ((sphere != null) && !sphere.Equals(filter))
                        {
                            sphere.Dispose();
                            sphere = null;
                        }

                        sphere = ((Sphere)(filter));
                    }
                    return sphere;
                // Swirl is built without arguments.
                case EffectType.Swirl:
                    if (get && (swirl == null))
                        swirl = new Swirl();
                    if (!get)
                    {
                        if ((swirl != null) && !swirl.Equals(filter))
                        {
                            swirl.Dispose();
                            swirl = null;
                        }

                        swirl = ((Swirl)(filter));
                    }
                    return swirl;
                // TimeWarp follows the shared pattern.
                case EffectType.TimeWarp:
                    if (get && (timeWarp == null))
                        timeWarp = new TimeWarp();
                    if (!get)
                    {
                        if ((timeWarp != null) && !timeWarp.Equals(filter))
                        {
                            timeWarp.Dispose();
                            timeWarp = null;
                        }

                        timeWarp = ((TimeWarp)(filter));
                    }
                    return timeWarp;
                // Twist and Swirl are separate classes and slots.
                case EffectType.Twist:
                    if (get && (twist == null))
                        twist = new Twist();
                    if (!get)
                    {
                        if ((twist != null) && !twist.Equals(filter))
                        {
                            twist.Dispose();
                            twist = null;
                        }

                        twist = ((Twist)(filter));
                    }
                    return twist;
                // Waves ends the Warp group.
                case EffectType.Waves:
                    if (get && (waves == null))
                        waves = new Waves();
                    if (!get)
                    {
                        if ((waves != null) && !waves.Equals(filter))
                        {
                            waves.Dispose();
                            waves = null;
                        }

                        waves = ((Waves)(filter));
                    }
                    return waves;

                // Analysis
                case EffectType.Canny:
                    // Canny is built without arguments. It starts the Analysis group.
                    if (get && (canny == null))
                        canny = new Canny();
                    if (!get)
                    {
                        if ((canny != null) && !canny.Equals(filter))
                        {
                            canny.Dispose();
                            canny = null;
                        }

                        canny = ((Canny)(filter));
                    }
                    return canny;
                // Contour follows the shared pattern.
                case EffectType.Contour:
                    if (get && (contour == null))
                        contour = new Contour();
                    if (!get)
                    {
                        if ((contour != null) && !contour.Equals(filter))
                        {
                            contour.Dispose();
                            contour = null;
                        }

                        contour = ((Contour)(filter));
                    }
                    return contour;
                // Trace: GetFilter(GlowingEdges) builds one object and reuses it.
                case EffectType.GlowingEdges:
                    if (get && (glowingEdges == null))
                        glowingEdges = new GlowingEdges();
                    if (!get)
                    {
                        if ((glowingEdges != null) && !glowingEdges.Equals(filter))
                        {
                            glowingEdges.Dispose();
                            glowingEdges = null;
                        }

                        glowingEdges = ((GlowingEdges)(filter));
                    }
                    return glowingEdges;
                // Laplace is built without arguments.
                case EffectType.Laplace:
                    if (get && (laplace == null))
                        laplace = new Laplace();
                    if (!get)
                    {
                        if ((laplace != null) && !laplace.Equals(filter))
                        {
                            laplace.Dispose();
                            laplace = null;
                        }

                        laplace = ((Laplace)(filter));
                    }
                    return laplace;
                // Outline follows the shared pattern.
                case EffectType.Outline:
                    if (get && (outline == null))
                        outline = new Outline();
                    if (!get)
                    {
                        if ((outline != null) && !outline.Equals(filter))
                        {
                            outline.Dispose();
                            outline = null;
                        }

                        outline = ((Outline)(filter));
                    }
                    return outline;
                // Sobel ends the Analysis group.
                case EffectType.Sobel:
                    if (get && (sobel == null))
                        sobel = new Sobel();
                    if (!get)
                    {
                        if ((sobel != null) && !sobel.Equals(filter))
                        {
                            sobel.Dispose();
                            sobel = null;
                        }

                        sobel = ((Sobel)(filter));
                    }
                    return sobel;

                // Frame Effects
                case EffectType.Flags1:
                    // Flags1 and Flags2 share the Flags class and are told apart by effectType.
                    if (get && (flags1 == null))
                        flags1 = new Flags(effectType);
                    // Here effectType is Flags1. Flags2 passes its own value.
                    if (!get)
                    {
                        if ((flags1 != null) && !flags1.Equals(filter))
                        {
                            flags1.Dispose();
                            flags1 = null;
                        }

                        flags1 = ((Flags)(filter));
                    }
                    return flags1;
                // Any Flags passes this cast, including the object built for Flags1.
                case EffectType.Flags2:
                    if (get && (flags2 == null))
                        flags2 = new Flags(effectType);
                    if (!get)
                    {
                        if ((flags2 != null) && !flags2.Equals(filter))
                        {
                            flags2.Dispose();
                            flags2 = null;
                        }

                        flags2 = ((Flags)(filter));
                    }
                    return flags2;
                // FrameBrush1, FrameBrush2 and FrameBrush3 share FrameBrush, though their cases
                // are not adjacent in this group.
                case EffectType.FrameBrush1:
                    // Here effectType is FrameBrush1. FrameBrush2 and FrameBrush3 pass their own
                    // values.
                    if (get && (frameBrush1 == null))
                        frameBrush1 = new FrameBrush(effectType);
                    if (!get)
                    {
                        if ((frameBrush1 != null) && !frameBrush1.Equals(filter))
                        {
                            frameBrush1.Dispose();
                            frameBrush1 = null;
                        }

                        frameBrush1 = ((FrameBrush)(filter));
                    }
                    return frameBrush1;
                // InsideCircles1 and InsideCircles2 share InsideCircles, each in its own slot.
                case EffectType.InsideCircles1:
                    // Here effectType is InsideCircles1, which distinguishes this object from
                    // insideCircles2.
                    if (get && (insideCircles1 == null))
                        insideCircles1 = new InsideCircles(effectType);
                    if (!get)
                    {
                        if ((insideCircles1 != null) && !insideCircles1.Equals(filter))
                        {
                            insideCircles1.Dispose();
                            insideCircles1 = null;
                        }

                        insideCircles1 = ((InsideCircles)(filter));
                    }
                    return insideCircles1;
                // FrameBrush2 keeps its own object. Disposing it leaves frameBrush1 and
                // frameBrush3 untouched.
                case EffectType.FrameBrush2:
                    if (get && (frameBrush2 == null))
                        frameBrush2 = new FrameBrush(effectType);
                    if (!get)
                    {
                        if ((frameBrush2 != null) && !frameBrush2.Equals(filter))
                        {
                            frameBrush2.Dispose();
                            frameBrush2 = null;
                        }

                        frameBrush2 = ((FrameBrush)(filter));
                    }
                    return frameBrush2;
                // Any FrameBrush passes this cast, including those built for the other two
                // FrameBrush kinds.
                case EffectType.FrameBrush3:
                    if (get && (frameBrush3 == null))
                        frameBrush3 = new FrameBrush(effectType);
                    if (!get)
                    {
                        if ((frameBrush3 != null) && !frameBrush3.Equals(filter))
                        {
                            frameBrush3.Dispose();
                            frameBrush3 = null;
                        }

                        frameBrush3 = ((FrameBrush)(filter));
                    }
                    return frameBrush3;
                // Meander here is built with effectType. Meander2 under Tessellations is a second,
                // separate Meander instance.
                case EffectType.Meander:
                    // Here effectType is EffectType.Meander. Meander2 passes its own value.
                    if (get && (meander == null))
                        meander = new Meander(effectType);
                    if (!get)
                    {
                        if ((meander != null) && !meander.Equals(filter))
                        {
                            meander.Dispose();
                            meander = null;
                        }

                        meander = ((Meander)(filter));
                    }
                    return meander;
                // OutsideFrame is built without arguments.
                case EffectType.OutsideFrame:
                    if (get && (outsideFrame == null))
                        outsideFrame = new OutsideFrame();
                    if (!get)
                    {
                        if ((outsideFrame != null) && !outsideFrame.Equals(filter))
                        {
                            outsideFrame.Dispose();
                            outsideFrame = null;
                        }

                        outsideFrame = ((OutsideFrame)(filter));
                    }
                    return outsideFrame;
                // PictureFrame follows the shared pattern.
                case EffectType.PictureFrame:
                    if (get && (pictureFrame == null))
                        pictureFrame = new PictureFrame();
                    if (!get)
                    {
                        if ((pictureFrame != null) && !pictureFrame.Equals(filter))
                        {
                            pictureFrame.Dispose();
                            pictureFrame = null;
                        }

                        pictureFrame = ((PictureFrame)(filter));
                    }
                    return pictureFrame;
                // Stripes1 and Stripes2 share the Stripes class and are told apart by effectType.
                case EffectType.Stripes1:
                    // Here effectType is Stripes1. Stripes2 passes its own value.
                    if (get && (stripes1 == null))
                        stripes1 = new Stripes(effectType);
                    if (!get)
                    {
                        if ((stripes1 != null) && !stripes1.Equals(filter))
                        {
                            stripes1.Dispose();
                            stripes1 = null;
                        }

                        stripes1 = ((Stripes)(filter));
                    }
                    return stripes1;
                // Any InsideCircles passes this cast, including the object for InsideCircles1.
                case EffectType.InsideCircles2:
                    if (get && (insideCircles2 == null))
                        insideCircles2 = new InsideCircles(effectType);
                    if (!get)
                    {
                        if ((insideCircles2 != null) && !insideCircles2.Equals(filter))
                        {
                            insideCircles2.Dispose();
                            insideCircles2 = null;
                        }

                        insideCircles2 = ((InsideCircles)(filter));
                    }
                    return insideCircles2;
                // Squares is built without arguments.
                case EffectType.Squares:
                    if (get && (squares == null))
                        squares = new Squares();
                    if (!get)
                    {
                        if ((squares != null) && !squares.Equals(filter))
                        {
                            squares.Dispose();
                            squares = null;
                        }

                        squares = ((Squares)(filter));
                    }
                    return squares;
                // Stripes2 keeps its own object, separate from stripes1.
                case EffectType.Stripes2:
                    if (get && (stripes2 == null))
                        stripes2 = new Stripes(effectType);
                    if (!get)
                    {
                        if ((stripes2 != null) && !stripes2.Equals(filter))
                        {
                            stripes2.Dispose();
                            stripes2 = null;
                        }

                        stripes2 = ((Stripes)(filter));
                    }
                    return stripes2;
                // Vignette ends the frame group.
                case EffectType.Vignette:
                    if (get && (vignette == null))
                        vignette = new Vignette();
                    if (!get)
                    {
                        if ((vignette != null) && !vignette.Equals(filter))
                        {
                            vignette.Dispose();
                            vignette = null;
                        }

                        vignette = ((Vignette)(filter));
                    }
                    return vignette;

                // Mosaic
                case EffectType.Lego1:
                    // Lego1 and Lego2 share the Lego class and are told apart by effectType.
                    if (get && (lego1 == null))
                        lego1 = new Lego(effectType);
                    // Here effectType is Lego1, which is what the shared constructor receives.
                    if (!get)
                    {
                        if ((lego1 != null) && !lego1.Equals(filter))
                        {
                            lego1.Dispose();
                            lego1 = null;
                        }

                        lego1 = ((Lego)(filter));
                    }
                    return lego1;
                // Any object of the shared class passes this cast, including the one built for
                // Lego1.
                case EffectType.Lego2:
                    if (get && (lego2 == null))
                        lego2 = new Lego(effectType);
                    if (!get)
                    {
                        if ((lego2 != null) && !lego2.Equals(filter))
                        {
                            lego2.Dispose();
                            lego2 = null;
                        }

                        lego2 = ((Lego)(filter));
                    }
                    return lego2;
                // Puzzle is built without arguments.
                case EffectType.Puzzle:
                    if (get && (puzzle == null))
                        puzzle = new Puzzle();
                    if (!get)
                    {
                        if ((puzzle != null) && !puzzle.Equals(filter))
                        {
                            puzzle.Dispose();
                            puzzle = null;
                        }

                        puzzle = ((Puzzle)(filter));
                    }
                    return puzzle;
                // SlidingPuzzle and Puzzle are separate classes and slots.
                case EffectType.SlidingPuzzle:
                    if (get && (slidingPuzzle == null))
                        slidingPuzzle = new SlidingPuzzle();
                    if (!get)
                    {
                        if ((slidingPuzzle != null) && !slidingPuzzle.Equals(filter))
                        {
                            slidingPuzzle.Dispose();
                            slidingPuzzle = null;
                        }

                        slidingPuzzle = ((SlidingPuzzle)(filter));
                    }
                    return slidingPuzzle;
                // This kind uses its own class, built without arguments.
                case EffectType.Tetris:
                    if (get && (tetris == null))
                        tetris = new Tetris();
                    if (!get)
                    {
                        if ((tetris != null) && !tetris.Equals(filter))
                        {
                            tetris.Dispose();
                            tetris = null;
                        }

                        tetris = ((Tetris)(filter));
                    }
                    return tetris;

                // Patterns
                case EffectType.Kaleidoscope30:
                    // Kaleidoscope30 is built without arguments.
                    if (get && (kaleidoscope30 == null))
                        kaleidoscope30 = new Kaleidoscope30();
                    if (!get)
                    {
                        if ((kaleidoscope30 != null) && !kaleidoscope30.Equals(filter))
                        {
                            kaleidoscope30.Dispose();
                            kaleidoscope30 = null;
                        }

                        kaleidoscope30 = ((Kaleidoscope30)(filter));
                    }
                    return kaleidoscope30;
                // Kaleidoscope45 is a separate class from the 30 and 60 degree kinds.
                case EffectType.Kaleidoscope45:
                    if (get && (kaleidoscope45 == null))
                        kaleidoscope45 = new Kaleidoscope45();
                    if (!get)
                    {
                        if ((kaleidoscope45 != null) && !kaleidoscope45.Equals(filter))
                        {
                            kaleidoscope45.Dispose();
                            kaleidoscope45 = null;
                        }

                        kaleidoscope45 = ((Kaleidoscope45)(filter));
                    }
                    return kaleidoscope45;
                // Kaleidoscope60 follows the shared pattern.
                case EffectType.Kaleidoscope60:
                    if (get && (kaleidoscope60 == null))
                        kaleidoscope60 = new Kaleidoscope60();
                    if (!get)
                    {
                        if ((kaleidoscope60 != null) && !kaleidoscope60.Equals(filter))
                        {
                            kaleidoscope60.Dispose();
                            kaleidoscope60 = null;
                        }

                        kaleidoscope60 = ((Kaleidoscope60)(filter));
                    }
                    return kaleidoscope60;
                // KaleidoscopeDouble is built without arguments.
                case EffectType.KaleidoscopeDouble:
                    if (get && (kaleidoscopeDouble == null))
                        kaleidoscopeDouble = new KaleidoscopeDouble();
                    if (!get)
                    {
                        if ((kaleidoscopeDouble != null) && !kaleidoscopeDouble.Equals(filter))
                        {
                            kaleidoscopeDouble.Dispose();
                            kaleidoscopeDouble = null;
                        }

                        kaleidoscopeDouble = ((KaleidoscopeDouble)(filter));
                    }
                    return kaleidoscopeDouble;
                // KaleidoscopePattern follows the shared pattern.
                case EffectType.KaleidoscopePattern:
                    if (get && (kaleidoscopePattern == null))
                        kaleidoscopePattern = new KaleidoscopePattern();
                    if (!get)
                    {
                        if ((kaleidoscopePattern != null) && !kaleidoscopePattern.Equals(filter))
                        {
                            kaleidoscopePattern.Dispose();
                            kaleidoscopePattern = null;
                        }

                        kaleidoscopePattern = ((KaleidoscopePattern)(filter));
                    }
                    return kaleidoscopePattern;
                // RandomKaleidoscope is built once and then reused. Whatever state it holds
                // persists between GetFilter calls.
                case EffectType.RandomKaleidoscope:
                    if (get && (randomKaleidoscope == null))
                        randomKaleidoscope = new RandomKaleidoscope();
                    if (!get)
                    {
                        if ((randomKaleidoscope != null) && !randomKaleidoscope.Equals(filter))
                        {
                            randomKaleidoscope.Dispose();
                            randomKaleidoscope = null;
                        }

                        randomKaleidoscope = ((RandomKaleidoscope)(filter));
                    }
                    return randomKaleidoscope;
                // KaleidoscopeSeamlessTile is built without arguments.
                case EffectType.KaleidoscopeSeamlessTile:
                    if (get && (kaleidoscopeSeamlessTile == null))
                        kaleidoscopeSeamlessTile = new KaleidoscopeSeamlessTile();
                    if (!get)
                    {
                        if ((kaleidoscopeSeamlessTile != null) && !kaleidoscopeSeamlessTile.Equals(filter))
                        {
                            kaleidoscopeSeamlessTile.Dispose();
                            kaleidoscopeSeamlessTile = null;
                        }

                        kaleidoscopeSeamlessTile = ((KaleidoscopeSeamlessTile)(filter));
                    }
                    return kaleidoscopeSeamlessTile;
                // ArcadeStyle follows the shared pattern.
                case EffectType.ArcadeStyle:
                    if (get && (arcadeStyle == null))
                        arcadeStyle = new ArcadeStyle();
                    if (!get)
                    {
                        if ((arcadeStyle != null) && !arcadeStyle.Equals(filter))
                        {
                            arcadeStyle.Dispose();
                            arcadeStyle = null;
                        }

                        arcadeStyle = ((ArcadeStyle)(filter));
                    }
                    return arcadeStyle;
                // HexagonMaze is built without arguments.
                case EffectType.HexagonMaze:
                    if (get && (hexagonMaze == null))
                        hexagonMaze = new HexagonMaze();
                    if (!get)
                    {
                        if ((hexagonMaze != null) && !hexagonMaze.Equals(filter))
                        {
                            hexagonMaze.Dispose();
                            hexagonMaze = null;
                        }

                        hexagonMaze = ((HexagonMaze)(filter));
                    }
                    return hexagonMaze;
                // MazeFromClipArt follows the shared pattern.
                case EffectType.MazeFromClipArt:
                    if (get && (mazeFromClipArt == null))
                        mazeFromClipArt = new MazeFromClipArt();
                    if (!get)
                    {
                        if ((mazeFromClipArt != null) && !mazeFromClipArt.Equals(filter))
                        {
                            mazeFromClipArt.Dispose();
                            mazeFromClipArt = null;
                        }

                        mazeFromClipArt = ((MazeFromClipArt)(filter));
                    }
                    return mazeFromClipArt;
                // MazeFromShape is built without arguments.
                case EffectType.MazeFromShape:
                    if (get && (mazeFromShape == null))
                        mazeFromShape = new MazeFromShape();
                    if (!get)
                    {
                        if ((mazeFromShape != null) && !mazeFromShape.Equals(filter))
                        {
                            mazeFromShape.Dispose();
                            mazeFromShape = null;
                        }

                        mazeFromShape = ((MazeFromShape)(filter));
                    }
                    return mazeFromShape;
                // MazeGenerator follows the shared pattern.
                case EffectType.MazeGenerator:
                    if (get && (mazeGenerator == null))
                        mazeGenerator = new MazeGenerator();
                    if (!get)
                    {
                        if ((mazeGenerator != null) && !mazeGenerator.Equals(filter))
                        {
                            mazeGenerator.Dispose();
                            mazeGenerator = null;
                        }

                        mazeGenerator = ((MazeGenerator)(filter));
                    }
                    return mazeGenerator;
                // This kind uses its own class, built without arguments.
                case EffectType.PacMan:
                    if (get && (pacMan == null))
                        pacMan = new PacMan();
                    if (!get)
                    {
                        if ((pacMan != null) && !pacMan.Equals(filter))
                        {
                            pacMan.Dispose();
                            pacMan = null;
                        }

                        pacMan = ((PacMan)(filter));
                    }
                    return pacMan;
                // TankBattalion ends the Patterns group.
                case EffectType.TankBattalion:
                    if (get && (tankBattalion == null))
                        tankBattalion = new TankBattalion();
                    if (!get)
                    {
                        if ((tankBattalion != null) && !tankBattalion.Equals(filter))
                        {
                            tankBattalion.Dispose();
                            tankBattalion = null;
                        }

                        tankBattalion = ((TankBattalion)(filter));
                    }
                    return tankBattalion;

                // paintings
                case EffectType.AboriginalArt:
                    // AboriginalArt is built without arguments. It starts the paintings group.
                    if (get && (aboriginalArt == null))
                        aboriginalArt = new AboriginalArt();
                    if (!get)
                    {
                        if ((aboriginalArt != null) && !aboriginalArt.Equals(filter))
                        {
                            aboriginalArt.Dispose();
                            aboriginalArt = null;
                        }

                        aboriginalArt = ((AboriginalArt)(filter));
                    }
                    return aboriginalArt;
                // Cubism follows the shared pattern.
                case EffectType.Cubism:
                    if (get && (cubism == null))
                        cubism = new Cubism();
                    if (!get)
                    {
                        if ((cubism != null) && !cubism.Equals(filter))
                        {
                            cubism.Dispose();
                            cubism = null;
                        }

                        cubism = ((Cubism)(filter));
                    }
                    return cubism;
                // Impressionism is built without arguments.
                case EffectType.Impressionism:
                    if (get && (impressionism == null))
                        impressionism = new Impressionism();
                    if (!get)
                    {
                        if ((impressionism != null) && !impressionism.Equals(filter))
                        {
                            impressionism.Dispose();
                            impressionism = null;
                        }

                        impressionism = ((Impressionism)(filter));
                    }
                    return impressionism;
                // Klee follows the shared pattern.
                case EffectType.Klee:
                    if (get && (klee == null))
                        klee = new Klee();
                    if (!get)
                    {
                        if ((klee != null) && !klee.Equals(filter))
                        {
                            klee.Dispose();
                            klee = null;
                        }

                        klee = ((Klee)(filter));
                    }
                    return klee;
                // Mondriaan and MondriaanMosaic are separate classes and slots.
                case EffectType.Mondriaan:
                    if (get && (mondriaan == null))
                        mondriaan = new Mondriaan();
                    if (!get)
                    {
                        if ((mondriaan != null) && !mondriaan.Equals(filter))
                        {
                            mondriaan.Dispose();
                            mondriaan = null;
                        }

                        mondriaan = ((Mondriaan)(filter));
                    }
                    return mondriaan;
                // MondriaanMosaic is built without arguments.
                case EffectType.MondriaanMosaic:
                    if (get && (mondriaanMosaic == null))
                        mondriaanMosaic = new MondriaanMosaic();
                    if (!get)
                    {
                        if ((mondriaanMosaic != null) && !mondriaanMosaic.Equals(filter))
                        {
                            mondriaanMosaic.Dispose();
                            mondriaanMosaic = null;
                        }

                        mondriaanMosaic = ((MondriaanMosaic)(filter));
                    }
                    return mondriaanMosaic;
                // OilPainting follows the shared pattern.
                case EffectType.OilPainting:
                    if (get && (oilPainting == null))
                        oilPainting = new OilPainting();
                    if (!get)
                    {
                        if ((oilPainting != null) && !oilPainting.Equals(filter))
                        {
                            oilPainting.Dispose();
                            oilPainting = null;
                        }

                        oilPainting = ((OilPainting)(filter));
                    }
                    return oilPainting;
                // Pointillism ends the paintings group.
                case EffectType.Pointillism:
                    if (get && (pointillism == null))
                        pointillism = new Pointillism();
                    if (!get)
                    {
                        if ((pointillism != null) && !pointillism.Equals(filter))
                        {
                            pointillism.Dispose();
                            pointillism = null;
                        }

                        pointillism = ((Pointillism)(filter));
                    }
                    return pointillism;

                // Photo Effects
                case EffectType.FilmStrip:
                    // FilmStrip is served by the Galatea class, so SetFilter for FilmStrip needs a
                    // Galatea.
                    if (get && (filmStrip == null))
                        filmStrip = new Galatea();
                    // Trace: SetFilter(FilmStrip, g) with g a Galatea stores g. Any other class
                    // fails the cast.
                    if (!get)
                    {
                        if ((filmStrip != null) && !filmStrip.Equals(filter))
                        {
                            filmStrip.Dispose();
                            filmStrip = null;
                        }

                        filmStrip = ((Galatea)(filter));
                    }
                    return filmStrip;
                // Hexagon is served by the TridemK class, so SetFilter for Hexagon needs a
                // TridemK.
                case EffectType.Hexagon:
                    // Built without arguments. Note that HexagonMaze is an unrelated kind with its
                    // own class.
                    if (get && (hexagon == null))
                        hexagon = new TridemK();
                    if (!get)
                    {
                        if ((hexagon != null) && !hexagon.Equals(filter))
                        {
                            hexagon.Dispose();
                            hexagon = null;
                        }

                        hexagon = ((TridemK)(filter));
                    }
                    return hexagon;
                // Photo1 is a Polaroid built with effectType, not a PolaroidPhoto.
                case EffectType.Photo1:
                    // Here effectType is Photo1, which the shared constructor receives.
                    if (get && (photo1 == null))
                        photo1 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo1 != null) && !photo1.Equals(filter))
                        {
                            photo1.Dispose();
                            photo1 = null;
                        }

                        photo1 = ((Polaroid)(filter));
                    }
                    return photo1;
                // Photo2 keeps its own object, built with EffectType.Photo2.
                case EffectType.Photo2:
                    if (get && (photo2 == null))
                        photo2 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo2 != null) && !photo2.Equals(filter))
                        {
                            photo2.Dispose();
                            photo2 = null;
                        }

                        photo2 = ((Polaroid)(filter));
                    }
                    return photo2;
                // Any object of the shared class passes this cast, including one built for another
                // Photo kind.
                case EffectType.Photo3:
                    if (get && (photo3 == null))
                        photo3 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo3 != null) && !photo3.Equals(filter))
                        {
                            photo3.Dispose();
                            photo3 = null;
                        }

                        photo3 = ((Polaroid)(filter));
                    }
                    return photo3;
                // Photo4 follows the same shared class pattern.
                case EffectType.Photo4:
                    if (get && (photo4 == null))
                        photo4 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo4 != null) && !photo4.Equals(filter))
                        {
                            photo4.Dispose();
                            photo4 = null;
                        }

                        photo4 = ((Polaroid)(filter));
                    }
                    return photo4;
                // Photo5 keeps its own object, separate from Photo1 to Photo4.
                case EffectType.Photo5:
                    if (get && (photo5 == null))
                        photo5 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo5 != null) && !photo5.Equals(filter))
                        {
                            photo5.Dispose();
                            photo5 = null;
                        }

                        photo5 = ((Polaroid)(filter));
                    }
                    return photo5;
                // Photo6 is the only Photo case built from the parameterless PolaroidPhoto.
                // SetFilter for it needs a PolaroidPhoto rather than a Polaroid.
                case EffectType.Photo6:
                    // Built without arguments, so this object carries no effect kind, unlike its
                    // Photo neighbours.
                    if (get && (photo6 == null))
                        photo6 = new PolaroidPhoto();
                    if (!get)
                    {
                        if ((photo6 != null) && !photo6.Equals(filter))
                        {
                            photo6.Dispose();
                            photo6 = null;
                        }

                        photo6 = ((PolaroidPhoto)(filter));
                    }
                    return photo6;
                // Photo7 returns to the shared class, built with EffectType.Photo7.
                case EffectType.Photo7:
                    if (get && (photo7 == null))
                        photo7 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo7 != null) && !photo7.Equals(filter))
                        {
                            photo7.Dispose();
                            photo7 = null;
                        }

                        photo7 = ((Polaroid)(filter));
                    }
                    return photo7;
                // Photo8 follows the same shared class pattern.
                case EffectType.Photo8:
                    if (get && (photo8 == null))
                        photo8 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo8 != null) && !photo8.Equals(filter))
                        {
                            photo8.Dispose();
                            photo8 = null;
                        }

                        photo8 = ((Polaroid)(filter));
                    }
                    return photo8;
                // Photo9 keeps its own object.
                case EffectType.Photo9:
                    if (get && (photo9 == null))
                        photo9 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo9 != null) && !photo9.Equals(filter))
                        {
                            photo9.Dispose();
                            photo9 = null;
                        }

                        photo9 = ((Polaroid)(filter));
                    }
                    return photo9;
                // Photo10 ends the Photo group.
                case EffectType.Photo10:
                    if (get && (photo10 == null))
                        photo10 = new Polaroid(effectType);
                    if (!get)
                    {
                        if ((photo10 != null) && !photo10.Equals(filter))
                        {
                            photo10.Dispose();
                            photo10 = null;
                        }

                        photo10 = ((Polaroid)(filter));
                    }
                    return photo10;

                // Reflections
                case EffectType.Mirror:
                    // Mirror is built without arguments.
                    if (get && (mirror == null))
                        mirror = new Mirror();
                    if (!get)
                    {
                        if ((mirror != null) && !mirror.Equals(filter))
                        {
                            mirror.Dispose();
                            mirror = null;
                        }

                        mirror = ((Mirror)(filter));
                    }
                    return mirror;
                // TileReflection follows the shared pattern.
                case EffectType.TileReflection:
                    if (get && (tileReflection == null))
                        tileReflection = new TileReflection();
                    if (!get)
                    {
                        if ((tileReflection != null) && !tileReflection.Equals(filter))
                        {
                            tileReflection.Dispose();
                            tileReflection = null;
                        }

                        tileReflection = ((TileReflection)(filter));
                    }
                    return tileReflection;
                // WaterReflection is built without arguments.
                case EffectType.WaterReflection:
                    if (get && (waterReflection == null))
                        waterReflection = new WaterReflection();
                    if (!get)
                    {
                        if ((waterReflection != null) && !waterReflection.Equals(filter))
                        {
                            waterReflection.Dispose();
                            waterReflection = null;
                        }

                        waterReflection = ((WaterReflection)(filter));
                    }
                    return waterReflection;
                // WetFloorReflection ends the Reflections group.
                case EffectType.WetFloorReflection:
                    if (get && (wetFloorReflection == null))
                        wetFloorReflection = new WetFloorReflection();
                    if (!get)
                    {
                        if ((wetFloorReflection != null) && !wetFloorReflection.Equals(filter))
                        {
                            wetFloorReflection.Dispose();
                            wetFloorReflection = null;
                        }

                        wetFloorReflection = ((WetFloorReflection)(filter));
                    }
                    return wetFloorReflection;

                // Special Effect
                case EffectType.BloodSplatters:
                    // BloodSplatters is built without arguments.
                    if (get && (bloodSplatters == null))
                        bloodSplatters = new BloodSplatters();
                    if (!get)
                    {
                        if ((bloodSplatters != null) && !bloodSplatters.Equals(filter))
                        {
                            bloodSplatters.Dispose();
                            bloodSplatters = null;
                        }

                        bloodSplatters = ((BloodSplatters)(filter));
                    }
                    return bloodSplatters;
                // Canvas follows the shared pattern.
                case EffectType.Canvas:
                    if (get && (canvas == null))
                        canvas = new Canvas();
                    if (!get)
                    {
                        if ((canvas != null) && !canvas.Equals(filter))
                        {
                            canvas.Dispose();
                            canvas = null;
                        }

                        canvas = ((Canvas)(filter));
                    }
                    return canvas;
                // Clouds1 and Clouds2 share Clouds. CloudsPortrait is a separate class in its own
                // slot.
                case EffectType.Clouds1:
                    // Here effectType is Clouds1. Clouds2 passes its own value.
                    if (get && (clouds1 == null))
                        clouds1 = new Clouds(effectType);
                    if (!get)
                    {
                        if ((clouds1 != null) && !clouds1.Equals(filter))
                        {
                            clouds1.Dispose();
                            clouds1 = null;
                        }

                        clouds1 = ((Clouds)(filter));
                    }
                    return clouds1;
                // Any Clouds passes this cast, including the object built for Clouds1.
                case EffectType.Clouds2:
                    if (get && (clouds2 == null))
                        clouds2 = new Clouds(effectType);
                    if (!get)
                    {
                        if ((clouds2 != null) && !clouds2.Equals(filter))
                        {
                            clouds2.Dispose();
                            clouds2 = null;
                        }

                        clouds2 = ((Clouds)(filter));
                    }
                    return clouds2;
                // Rain is built without arguments.
                case EffectType.Rain:
                    if (get && (rain == null))
                        rain = new Rain();
                    if (!get)
                    {
                        if ((rain != null) && !rain.Equals(filter))
                        {
                            rain.Dispose();
                            rain = null;
                        }

                        rain = ((Rain)(filter));
                    }
                    return rain;
                // Rainbow follows the shared pattern.
                case EffectType.Rainbow:
                    if (get && (rainbow == null))
                        rainbow = new Rainbow();
                    if (!get)
                    {
                        if ((rainbow != null) && !rainbow.Equals(filter))
                        {
                            rainbow.Dispose();
                            rainbow = null;
                        }

                        rainbow = ((Rainbow)(filter));
                    }
                    return rainbow;
                // Sand1 and Sand2 share the Sand class. Sand2 sits further down in this group.
                case EffectType.Sand1:
                    // Here effectType is Sand1. Sand2 passes its own value.
                    if (get && (sand1 == null))
                        sand1 = new Sand(effectType);
                    if (!get)
                    {
                        if ((sand1 != null) && !sand1.Equals(filter))
                        {
                            sand1.Dispose();
                            sand1 = null;
                        }

                        sand1 = ((Sand)(filter));
                    }
                    return sand1;
                // Snow is built without arguments.
                case EffectType.Snow:
                    if (get && (snow == null))
                        snow = new Snow();
                    if (!get)
                    {
                        if ((snow != null) && !snow.Equals(filter))
                        {
                            snow.Dispose();
                            snow = null;
                        }

                        snow = ((Snow)(filter));
                    }
                    return snow;
                // Stars follows the shared pattern.
                case EffectType.Stars:
                    if (get && (stars == null))
                        stars = new Stars();
                    if (!get)
                    {
                        if ((stars != null) && !stars.Equals(filter))
                        {
                            stars.Dispose();
                            stars = null;
                        }

                        stars = ((Stars)(filter));
                    }
                    return stars;
                // WaterDrop and WaterDrops are separate classes and slots.
                case EffectType.WaterDrop:
                    if (get && (waterDrop == null))
                        waterDrop = new WaterDrop();
                    if (!get)
                    {
                        if ((waterDrop != null) && !waterDrop.Equals(filter))
                        {
                            waterDrop.Dispose();
                            waterDrop = null;
                        }

                        waterDrop = ((WaterDrop)(filter));
                    }
                    return waterDrop;
                // WaterDrops is built without arguments.
                case EffectType.WaterDrops:
                    if (get && (waterDrops == null))
                        waterDrops = new WaterDrops();
                    if (!get)
                    {
                        if ((waterDrops != null) && !waterDrops.Equals(filter))
                        {
                            waterDrops.Dispose();
                            waterDrops = null;
                        }

                        waterDrops = ((WaterDrops)(filter));
                    }
                    return waterDrops;
                // BackgroundOfDollarBills follows the shared pattern.
                case EffectType.BackgroundOfDollarBills:
                    if (get && (backgroundOfDollarBills == null))
                        backgroundOfDollarBills = new BackgroundOfDollarBills();
                    if (!get)
                    {
                        if ((backgroundOfDollarBills != null) && !backgroundOfDollarBills.Equals(filter))
                        {
                            backgroundOfDollarBills.Dispose();
                            backgroundOfDollarBills = null;
                        }

                        backgroundOfDollarBills = ((BackgroundOfDollarBills)(filter));
                    }
                    return backgroundOfDollarBills;
                // BlueprintDarkBackground uses the parameterless Blueprint class, so SetFilter
                // here needs a Blueprint.
                case EffectType.BlueprintDarkBackground:
                    // Built without arguments. The kind BlueprintDarkBackground is not passed to
                    // the object.
                    if (get && (blueprintDarkBackground == null))
                        blueprintDarkBackground = new Blueprint();
                    if (!get)
                    {
                        if ((blueprintDarkBackground != null) && !blueprintDarkBackground.Equals(filter))
                        {
                            blueprintDarkBackground.Dispose();
                            blueprintDarkBackground = null;
                        }

                        blueprintDarkBackground = ((Blueprint)(filter));
                    }
                    return blueprintDarkBackground;
                // CloudsPortrait is built without arguments.
                case EffectType.CloudsPortrait:
                    if (get && (cloudsPortrait == null))
                        cloudsPortrait = new CloudsPortrait();
                    if (!get)
                    {
                        if ((cloudsPortrait != null) && !cloudsPortrait.Equals(filter))
                        {
                            cloudsPortrait.Dispose();
                            cloudsPortrait = null;
                        }

                        cloudsPortrait = ((CloudsPortrait)(filter));
                    }
                    return cloudsPortrait;
                // DiscoBall follows the shared pattern.
                case EffectType.DiscoBall:
                    if (get && (discoBall == null))
                        discoBall = new DiscoBall();
                    if (!get)
                    {
                        if ((discoBall != null) && !discoBall.Equals(filter))
                        {
                            discoBall.Dispose();
                            discoBall = null;
                        }

                        discoBall = ((DiscoBall)(filter));
                    }
                    return discoBall;
                // DollarBill is built without arguments.
                case EffectType.DollarBill:
                    if (get && (dollarBill == null))
                        dollarBill = new DollarBill();
                    if (!get)
                    {
                        if ((dollarBill != null) && !dollarBill.Equals(filter))
                        {
                            dollarBill.Dispose();
                            dollarBill = null;
                        }

                        dollarBill = ((DollarBill)(filter));
                    }
                    return dollarBill;
                // DollarBillsInACircle follows the shared pattern.
                case EffectType.DollarBillsInACircle:
                    if (get && (dollarBillsInACircle == null))
                        dollarBillsInACircle = new DollarBillsInACircle();
                    if (!get)
                    {
                        if ((dollarBillsInACircle != null) && !dollarBillsInACircle.Equals(filter))
                        {
                            dollarBillsInACircle.Dispose();
                            dollarBillsInACircle = null;
                        }

                        dollarBillsInACircle = ((DollarBillsInACircle)(filter));
                    }
                    return dollarBillsInACircle;
                // DrosteEffect is built without arguments.
                case EffectType.DrosteEffect:
                    if (get && (drosteEffect == null))
                        drosteEffect = new DrosteEffect();
                    if (!get)
                    {
                        if ((drosteEffect != null) && !drosteEffect.Equals(filter))
                        {
                            drosteEffect.Dispose();
                            drosteEffect = null;
                        }

                        drosteEffect = ((DrosteEffect)(filter));
                    }
                    return drosteEffect;
                // FadeToEffect follows the shared pattern.
                case EffectType.FadeToEffect:
                    if (get && (fadeToEffect == null))
                        fadeToEffect = new FadeToEffect();
                    if (!get)
                    {
                        if ((fadeToEffect != null) && !fadeToEffect.Equals(filter))
                        {
                            fadeToEffect.Dispose();
                            fadeToEffect = null;
                        }

                        fadeToEffect = ((FadeToEffect)(filter));
                    }
                    return fadeToEffect;
                // MoneySky is built without arguments.
                case EffectType.MoneySky:
                    if (get && (moneySky == null))
                        moneySky = new MoneySky();
                    if (!get)
                    {
                        if ((moneySky != null) && !moneySky.Equals(filter))
                        {
                            moneySky.Dispose();
                            moneySky = null;
                        }

                        moneySky = ((MoneySky)(filter));
                    }
                    return moneySky;
                // Movie follows the shared pattern.
                case EffectType.Movie:
                    if (get && (movie == null))
                        movie = new Movie();
                    if (!get)
                    {
                        if ((movie != null) && !movie.Equals(filter))
                        {
                            movie.Dispose();
                            movie = null;
                        }

                        movie = ((Movie)(filter));
                    }
                    return movie;
                // NightVision is built without arguments.
                case EffectType.NightVision:
                    if (get && (nightVision == null))
                        nightVision = new NightVision();
                    if (!get)
                    {
                        if ((nightVision != null) && !nightVision.Equals(filter))
                        {
                            nightVision.Dispose();
                            nightVision = null;
                        }

                        nightVision = ((NightVision)(filter));
                    }
                    return nightVision;
                // OldPhoto follows the shared pattern.
                case EffectType.OldPhoto:
                    if (get && (oldPhoto == null))
                        oldPhoto = new OldPhoto();
                    if (!get)
                    {
                        if ((oldPhoto != null) && !oldPhoto.Equals(filter))
                        {
                            oldPhoto.Dispose();
                            oldPhoto = null;
                        }

                        oldPhoto = ((OldPhoto)(filter));
                    }
                    return oldPhoto;
                // OutOfBounds is built without arguments.
                case EffectType.OutOfBounds:
                    if (get && (outOfBounds == null))
                        outOfBounds = new OutOfBounds();
                    if (!get)
                    {
                        if ((outOfBounds != null) && !outOfBounds.Equals(filter))
                        {
                            outOfBounds.Dispose();
                            outOfBounds = null;
                        }

                        outOfBounds = ((OutOfBounds)(filter));
                    }
                    return outOfBounds;
                // PhotosInTheSky follows the shared pattern.
                case EffectType.PhotosInTheSky:
                    if (get && (photosInTheSky == null))
                        photosInTheSky = new PhotosInTheSky();
                    if (!get)
                    {
                        if ((photosInTheSky != null) && !photosInTheSky.Equals(filter))
                        {
                            photosInTheSky.Dispose();
                            photosInTheSky = null;
                        }

                        photosInTheSky = ((PhotosInTheSky)(filter));
                    }
                    return photosInTheSky;
                // Any Sand passes this cast, including the object built for Sand1.
                case EffectType.Sand2:
                    if (get && (sand2 == null))
                        sand2 = new Sand(effectType);
                    if (!get)
                    {
                        if ((sand2 != null) && !sand2.Equals(filter))
                        {
                            sand2.Dispose();
                            sand2 = null;
                        }

                        sand2 = ((Sand)(filter));
                    }
                    return sand2;
                // This kind uses its own class, built without arguments.
                case EffectType.TheMatrix:
                    if (get && (theMatrix == null))
                        theMatrix = new TheMatrix();
                    if (!get)
                    {
                        if ((theMatrix != null) && !theMatrix.Equals(filter))
                        {
                            theMatrix.Dispose();
                            theMatrix = null;
                        }

                        theMatrix = ((TheMatrix)(filter));
                    }
                    return theMatrix;
                // TiltShift ends the Special Effect group.
                case EffectType.TiltShift:
                    if (get && (tiltShift == null))
                        tiltShift = new TiltShift();
                    if (!get)
                    {
                        if ((tiltShift != null) && !tiltShift.Equals(filter))
                        {
                            tiltShift.Dispose();
                            tiltShift = null;
                        }

                        tiltShift = ((TiltShift)(filter));
                    }
                    return tiltShift;

                // Stylize
                case EffectType.BrokenGlass:
                    // BrokenGlass is built without arguments.
                    if (get && (brokenGlass == null))
                        brokenGlass = new BrokenGlass();
                    if (!get)
                    {
                        if ((brokenGlass != null) && !brokenGlass.Equals(filter))
                        {
                            brokenGlass.Dispose();
                            brokenGlass = null;
                        }

                        brokenGlass = ((BrokenGlass)(filter));
                    }
                    return brokenGlass;
                // Extrude follows the shared pattern.
                case EffectType.Extrude:
                    if (get && (extrude == null))
                        extrude = new Extrude();
                    if (!get)
                    {
                        if ((extrude != null) && !extrude.Equals(filter))
                        {
                            extrude.Dispose();
                            extrude = null;
                        }

                        extrude = ((Extrude)(filter));
                    }
                    return extrude;
                // FrostedGlass is built without arguments.
                case EffectType.FrostedGlass:
                    if (get && (frostedGlass == null))
                        frostedGlass = new FrostedGlass();
                    if (!get)
                    {
                        if ((frostedGlass != null) && !frostedGlass.Equals(filter))
                        {
                            frostedGlass.Dispose();
                            frostedGlass = null;
                        }

                        frostedGlass = ((FrostedGlass)(filter));
                    }
                    return frostedGlass;
                // ImageOnFire follows the shared pattern.
                case EffectType.ImageOnFire:
                    if (get && (imageOnFire == null))
                        imageOnFire = new ImageOnFire();
                    if (!get)
                    {
                        if ((imageOnFire != null) && !imageOnFire.Equals(filter))
                        {
                            imageOnFire.Dispose();
                            imageOnFire = null;
                        }

                        imageOnFire = ((ImageOnFire)(filter));
                    }
                    return imageOnFire;
                // Shatter is built without arguments.
                case EffectType.Shatter:
                    if (get && (shatter == null))
                        shatter = new Shatter();
                    if (!get)
                    {
                        if ((shatter != null) && !shatter.Equals(filter))
                        {
                            shatter.Dispose();
                            shatter = null;
                        }

                        shatter = ((Shatter)(filter));
                    }
                    return shatter;
                // Smooth follows the shared pattern.
                case EffectType.Smooth:
                    if (get && (smooth == null))
                        smooth = new Smooth();
                    if (!get)
                    {
                        if ((smooth != null) && !smooth.Equals(filter))
                        {
                            smooth.Dispose();
                            smooth = null;
                        }

                        smooth = ((Smooth)(filter));
                    }
                    return smooth;
                // StarLens is built without arguments.
                case EffectType.StarLens:
                    if (get && (starLens == null))
                        starLens = new StarLens();
                    if (!get)
                    {
                        if ((starLens != null) && !starLens.Equals(filter))
                        {
                            starLens.Dispose();
                            starLens = null;
                        }

                        starLens = ((StarLens)(filter));
                    }
                    return starLens;
                // Wind ends the second Stylize group.
                case EffectType.Wind:
                    if (get && (wind == null))
                        wind = new Wind();
                    if (!get)
                    {
                        if ((wind != null) && !wind.Equals(filter))
                        {
                            wind.Dispose();
                            wind = null;
                        }

                        wind = ((Wind)(filter));
                    }
                    return wind;

                // Tessellations
                case EffectType.Tessellation:
                    // Tessellation, Tessellation2 and Tessellation3 share the Tessellation class,
                    // each built with its own effectType.
                    if (get && (tessellation == null))
                        tessellation = new Tessellation(effectType);
                    // Here effectType is EffectType.Tessellation. Tessellation2 and Tessellation3
                    // pass their own values.
                    if (!get)
                    {
                        if ((tessellation != null) && !tessellation.Equals(filter))
                        {
                            tessellation.Dispose();
                            tessellation = null;
                        }

                        tessellation = ((Tessellation)(filter));
                    }
                    return tessellation;
                // MCEscher is built without arguments.
                case EffectType.MCEscher:
                    if (get && (mcEscher == null))
                        mcEscher = new MCEscher();
                    if (!get)
                    {
                        if ((mcEscher != null) && !mcEscher.Equals(filter))
                        {
                            mcEscher.Dispose();
                            mcEscher = null;
                        }

                        mcEscher = ((MCEscher)(filter));
                    }
                    return mcEscher;
                // Meander2 is a Meander like the Meander effect kind under Frame Effects, but in
                // its own slot.
                case EffectType.Meander2:
                    // Here effectType is Meander2, which distinguishes this object from the
                    // Meander slot.
                    if (get && (meander2 == null))
                        meander2 = new Meander(effectType);
                    if (!get)
                    {
                        if ((meander2 != null) && !meander2.Equals(filter))
                        {
                            meander2.Dispose();
                            meander2 = null;
                        }

                        meander2 = ((Meander)(filter));
                    }
                    return meander2;
                // Any Tessellation passes this cast, including those built for the other two
                // Tessellation kinds.
                case EffectType.Tessellation2:
                    if (get && (tessellation2 == null))
                        tessellation2 = new Tessellation(effectType);
                    if (!get)
                    {
                        if ((tessellation2 != null) && !tessellation2.Equals(filter))
                        {
                            tessellation2.Dispose();
                            tessellation2 = null;
                        }

                        tessellation2 = ((Tessellation)(filter));
                    }
                    return tessellation2;
                // Tessellation3 keeps its own object.
                case EffectType.Tessellation3:
                    if (get && (tessellation3 == null))
                        tessellation3 = new Tessellation(effectType);
                    if (!get)
                    {
                        if ((tessellation3 != null) && !tessellation3.Equals(filter))
                        {
                            tessellation3.Dispose();
                            tessellation3 = null;
                        }

                        tessellation3 = ((Tessellation)(filter));
                    }
                    return tessellation3;

                // Tiles
                case EffectType.Emboss:
                    // Emboss is built without arguments.
                    if (get && (emboss == null))
                        emboss = new Emboss();
                    if (!get)
                    {
                        if ((emboss != null) && !emboss.Equals(filter))
                        {
                            emboss.Dispose();
                            emboss = null;
                        }

                        emboss = ((Emboss)(filter));
                    }
                    return emboss;
                // Engraved and Engraved2 share the Engraved class and are told apart by
                // effectType.
                case EffectType.Engraved:
                    // Here effectType is EffectType.Engraved. Engraved2 passes its own value.
                    if (get && (engraved == null))
                        engraved = new Engraved(effectType);
                    if (!get)
                    {
                        if ((engraved != null) && !engraved.Equals(filter))
                        {
                            engraved.Dispose();
                            engraved = null;
                        }

                        engraved = ((Engraved)(filter));
                    }
                    return engraved;
                // MosaicTiles follows the shared pattern.
                case EffectType.MosaicTiles:
                    if (get && (mosaicTiles == null))
                        mosaicTiles = new MosaicTiles();
                    if (!get)
                    {
                        if ((mosaicTiles != null) && !mosaicTiles.Equals(filter))
                        {
                            mosaicTiles.Dispose();
                            mosaicTiles = null;
                        }

                        mosaicTiles = ((MosaicTiles)(filter));
                    }
                    return mosaicTiles;
                // PaintingOnCrackedWall is built without arguments.
                case EffectType.PaintingOnCrackedWall:
                    if (get && (paintingOnCrackedWall == null))
                        paintingOnCrackedWall = new PaintingOnCrackedWall();
                    if (!get)
                    {
                        if ((paintingOnCrackedWall != null) && !paintingOnCrackedWall.Equals(filter))
                        {
                            paintingOnCrackedWall.Dispose();
                            paintingOnCrackedWall = null;
                        }

                        paintingOnCrackedWall = ((PaintingOnCrackedWall)(filter));
                    }
                    return paintingOnCrackedWall;
                // ReliefMap follows the shared pattern.
                case EffectType.ReliefMap:
                    if (get && (reliefMap == null))
                        reliefMap = new ReliefMap();
                    if (!get)
                    {
                        if ((reliefMap != null) && !reliefMap.Equals(filter))
                        {
                            reliefMap.Dispose();
                            reliefMap = null;
                        }

                        reliefMap = ((ReliefMap)(filter));
                    }
                    return reliefMap;
                // SeamlessBackground is built without arguments.
                case EffectType.SeamlessBackground:
                    if (get && (seamlessBackground == null))
                        seamlessBackground = new SeamlessBackground();
                    if (!get)
                    {
                        if ((seamlessBackground != null) && !seamlessBackground.Equals(filter))
                        {
                            seamlessBackground.Dispose();
                            seamlessBackground = null;
                        }

                        seamlessBackground = ((SeamlessBackground)(filter));
                    }
                    return seamlessBackground;
                // SeamlessTile follows the shared pattern.
                case EffectType.SeamlessTile:
                    if (get && (seamlessTile == null))
                        seamlessTile = new SeamlessTile();
                    if (!get)
                    {
                        if ((seamlessTile != null) && !seamlessTile.Equals(filter))
                        {
                            seamlessTile.Dispose();
                            seamlessTile = null;
                        }

                        seamlessTile = ((SeamlessTile)(filter));
                    }
                    return seamlessTile;
                // Texture is built without arguments.
                case EffectType.Texture:
                    if (get && (texture == null))
                        texture = new Texture();
                    if (!get)
                    {
                        if ((texture != null) && !texture.Equals(filter))
                        {
                            texture.Dispose();
                            texture = null;
                        }

                        texture = ((Texture)(filter));
                    }
                    return texture;
                // Any Engraved passes this cast, including the object built for
                // EffectType.Engraved.
                case EffectType.Engraved2:
                    if (get && (engraved2 == null))
                        engraved2 = new Engraved(effectType);
                    if (!get)
                    {
                        if ((engraved2 != null) && !engraved2.Equals(filter))
                        {
                            engraved2.Dispose();
                            engraved2 = null;
                        }

                        engraved2 = ((Engraved)(filter));
                    }
                    return engraved2;
                // WovenPhoto ends the Tiles group.
                case EffectType.WovenPhoto:
                    if (get && (wovenPhoto == null))
                        wovenPhoto = new WovenPhoto();
                    if (!get)
                    {
                        if ((wovenPhoto != null) && !wovenPhoto.Equals(filter))
                        {
                            wovenPhoto.Dispose();
                            wovenPhoto = null;
                        }

                        wovenPhoto = ((WovenPhoto)(filter));
                    }
                    return wovenPhoto;

                // Arcade Shapes
                case EffectType.Dithering1:
                    // Unlike Dithering2, this Dithering is constructed with the fixed
                    // EffectType.VectorThresholdDithering, not with effectType. The instance
                    // therefore does not receive Dithering1 as its kind. It is still cached in its
                    // own slot, separate from Dithering2's.
                    if (get && (dithering1 == null))
                        dithering1 = new Dithering(EffectType.VectorThresholdDithering);
                    // The cast here checks only the class, so SetFilter can store a Dithering
                    // built with any kind.
                    if (!get)
                    {
                        if ((dithering1 != null) && !dithering1.Equals(filter))
                        {
                            dithering1.Dispose();
                            dithering1 = null;
                        }

                        dithering1 = ((Dithering)(filter));
                    }
                    return dithering1;
                // Any TechnoDots passes this cast, including the object built for TechnoDots1.
                case EffectType.TechnoDots2:
                    if (get && (technoDots2 == null))
                        technoDots2 = new TechnoDots(effectType);
                    if (!get)
                    {
                        if ((technoDots2 != null) && !technoDots2.Equals(filter))
                        {
                            technoDots2.Dispose();
                            technoDots2 = null;
                        }

                        technoDots2 = ((TechnoDots)(filter));
                    }
                    return technoDots2;
                // Dithering2 passes its own effectType and keeps an instance separate from
                // Dithering1's.
                case EffectType.Dithering2:
                    // Here effectType is Dithering2.
                    if (get && (dithering2 == null))
                        dithering2 = new Dithering(effectType);
                    if (!get)
                    {
                        if ((dithering2 != null) && !dithering2.Equals(filter))
                        {
                            dithering2.Dispose();
                            dithering2 = null;
                        }

                        dithering2 = ((Dithering)(filter));
                    }
                    return dithering2;
                // Any TechnoSquares passes this cast, including the object built for
                // TechnoSquares1.
                case EffectType.TechnoSquares2:
                    if (get && (technoSquares2 == null))
                        technoSquares2 = new TechnoSquares(effectType);
                    if (!get)
                    {
                        if ((technoSquares2 != null) && !technoSquares2.Equals(filter))
                        {
                            technoSquares2.Dispose();
                            technoSquares2 = null;
                        }

                        technoSquares2 = ((TechnoSquares)(filter));
                    }
                    return technoSquares2;
                // Threshold is built without arguments.
                case EffectType.Threshold:
                    if (get && (threshold == null))
                        threshold = new Threshold();
                    if (!get)
                    {
                        if ((threshold != null) && !threshold.Equals(filter))
                        {
                            threshold.Dispose();
                            threshold = null;
                        }

                        threshold = ((Threshold)(filter));
                    }
                    return threshold;

                // Word Art Effects
                case EffectType.AsciiArt:
                    // AsciiArt is built without arguments.
                    if (get && (asciiArt == null))
                        asciiArt = new AsciiArt();
                    if (!get)
                    {
                        if ((asciiArt != null) && !asciiArt.Equals(filter))
                        {
                            asciiArt.Dispose();
                            asciiArt = null;
                        }

                        asciiArt = ((AsciiArt)(filter));
                    }
                    return asciiArt;
                // BusinessWordArt follows the shared pattern.
                case EffectType.BusinessWordArt:
                    if (get && (businessWordArt == null))
                        businessWordArt = new BusinessWordArt();
                    if (!get)
                    {
                        if ((businessWordArt != null) && !businessWordArt.Equals(filter))
                        {
                            businessWordArt.Dispose();
                            businessWordArt = null;
                        }

                        businessWordArt = ((BusinessWordArt)(filter));
                    }
                    return businessWordArt;
                // This kind uses its own class, built without arguments.
                case EffectType.GrammyArt:
                    if (get && (grammyArt == null))
                        grammyArt = new GrammyArt();
                    if (!get)
                    {
                        if ((grammyArt != null) && !grammyArt.Equals(filter))
                        {
                            grammyArt.Dispose();
                            grammyArt = null;
                        }

                        grammyArt = ((GrammyArt)(filter));
                    }
                    return grammyArt;
                // SkyWriting follows the shared pattern.
                case EffectType.SkyWriting:
                    if (get && (skyWriting == null))
                        skyWriting = new SkyWriting();
                    if (!get)
                    {
                        if ((skyWriting != null) && !skyWriting.Equals(filter))
                        {
                            skyWriting.Dispose();
                            skyWriting = null;
                        }

                        skyWriting = ((SkyWriting)(filter));
                    }
                    return skyWriting;
                // TypoEffect is built without arguments.
                case EffectType.TypoEffect:
                    if (get && (typoEffect == null))
                        typoEffect = new TypoEffect();
                    if (!get)
                    {
                        if ((typoEffect != null) && !typoEffect.Equals(filter))
                        {
                            typoEffect.Dispose();
                            typoEffect = null;
                        }

                        typoEffect = ((TypoEffect)(filter));
                    }
                    return typoEffect;
                // TypographicPortrait follows the shared pattern.
                case EffectType.TypographicPortrait:
                    if (get && (typographicPortrait == null))
                        typographicPortrait = new TypographicPortrait();
                    if (!get)
                    {
                        if ((typographicPortrait != null) && !typographicPortrait.Equals(filter))
                        {
                            typographicPortrait.Dispose();
                            typographicPortrait = null;
                        }

                        typographicPortrait = ((TypographicPortrait)(filter));
                    }
                    return typographicPortrait;
                // WordArt ends the Word Art group.
                case EffectType.WordArt:
                    if (get && (wordArt == null))
                        wordArt = new WordArt();
                    if (!get)
                    {
                        if ((wordArt != null) && !wordArt.Equals(filter))
                        {
                            wordArt.Dispose();
                            wordArt = null;
                        }

                        wordArt = ((WordArt)(filter));
                    }
                    return wordArt;
                // Rotates
                case EffectType.Rotate_180:
                    // Rotate_180, Rotate_270 and Rotate_90 each fix one RotateFlipType without a
                    // flip.
                    if (get && (rotate180 == null))
                        rotate180 = new RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    // Any RotateFlip passes this cast, including one built with a flip.
                    if (!get)
                    {
                        if ((rotate180 != null) && !rotate180.Equals(filter))
                        {
                            rotate180.Dispose();
                            rotate180 = null;
                        }

                        rotate180 = ((RotateFlip)(filter));
                    }
                    return rotate180;
                // Rotate_270 keeps its own object, built with Rotate270FlipNone.
                case EffectType.Rotate_270:
                    if (get && (rotate270 == null))
                        rotate270 = new RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    if (!get)
                    {
                        if ((rotate270 != null) && !rotate270.Equals(filter))
                        {
                            rotate270.Dispose();
                            rotate270 = null;
                        }

                        rotate270 = ((RotateFlip)(filter));
                    }
                    return rotate270;
                // Rotate_90 keeps its own object, built with Rotate90FlipNone.
                case EffectType.Rotate_90:
                    if (get && (rotate90 == null))
                        rotate90 = new RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    if (!get)
                    {
                        if ((rotate90 != null) && !rotate90.Equals(filter))
                        {
                            rotate90.Dispose();
                            rotate90 = null;
                        }

                        rotate90 = ((RotateFlip)(filter));
                    }
                    return rotate90;
                // RotateByAngle is built without arguments.
                case EffectType.RotateByAngle:
                    if (get && (rotateByAngle == null))
                        rotateByAngle = new RotateByAngle();
                    if (!get)
                    {
                        if ((rotateByAngle != null) && !rotateByAngle.Equals(filter))
                        {
                            rotateByAngle.Dispose();
                            rotateByAngle = null;
                        }

                        rotateByAngle = ((RotateByAngle)(filter));
                    }
                    return rotateByAngle;

                // Comic Book Art Effects
                case EffectType.Panels1:
                    // Panels1 to Panels7 are seven Panels instances, one per effectType.
                    if (get && (panels1 == null))
                        panels1 = new Panels(effectType);
                    // Any Panels passes this cast, including one built for another Panels kind.
                    if (!get)
                    {
                        if ((panels1 != null) && !panels1.Equals(filter))
                        {
                            panels1.Dispose();
                            panels1 = null;
                        }

                        panels1 = ((Panels)(filter));
                    }
                    return panels1;
                // Panels2 keeps its own object, built with EffectType.Panels2.
                case EffectType.Panels2:
                    if (get && (panels2 == null))
                        panels2 = new Panels(effectType);
                    if (!get)
                    {
                        if ((panels2 != null) && !panels2.Equals(filter))
                        {
                            panels2.Dispose();
                            panels2 = null;
                        }

                        panels2 = ((Panels)(filter));
                    }
                    return panels2;
                // Panels3 follows the same shared class pattern.
                case EffectType.Panels3:
                    if (get && (panels3 == null))
                        panels3 = new Panels(effectType);
                    if (!get)
                    {
                        if ((panels3 != null) && !panels3.Equals(filter))
                        {
                            panels3.Dispose();
                            panels3 = null;
                        }

                        panels3 = ((Panels)(filter));
                    }
                    return panels3;
                // Panels4 keeps its own object.
                case EffectType.Panels4:
                    if (get && (panels4 == null))
                        panels4 = new Panels(effectType);
                    if (!get)
                    {
                        if ((panels4 != null) && !panels4.Equals(filter))
                        {
                            panels4.Dispose();
                            panels4 = null;
                        }

                        panels4 = ((Panels)(filter));
                    }
                    return panels4;
                // Panels5 follows the same shared class pattern.
                case EffectType.Panels5:
                    if (get && (panels5 == null))
                        panels5 = new Panels(effectType);
                    if (!get)
                    {
                        if ((panels5 != null) && !panels5.Equals(filter))
                        {
                            panels5.Dispose();
                            panels5 = null;
                        }

                        panels5 = ((Panels)(filter));
                    }
                    return panels5;
                // Panels6 keeps its own object.
                case EffectType.Panels6:
                    if (get && (panels6 == null))
                        panels6 = new Panels(effectType);
                    if (!get)
                    {
                        if ((panels6 != null) && !panels6.Equals(filter))
                        {
                            panels6.Dispose();
                            panels6 = null;
                        }

                        panels6 = ((Panels)(filter));
                    }
                    return panels6;
                // Panels7 ends the Panels kinds.
                case EffectType.Panels7:
                    if (get && (panels7 == null))
                        panels7 = new Panels(effectType);
                    if (!get)
                    {
                        if ((panels7 != null) && !panels7.Equals(filter))
                        {
                            panels7.Dispose();
                            panels7 = null;
                        }

                        panels7 = ((Panels)(filter));
                    }
                    return panels7;
                // PopArtGirls1 to PopArtGirls3 share PopArtGirls, each built with its own
                // effectType.
                case EffectType.PopArtGirls1:
                    // Here effectType is PopArtGirls1.
                    if (get && (popArtGirls1 == null))
                        popArtGirls1 = new PopArtGirls(effectType);
                    if (!get)
                    {
                        if ((popArtGirls1 != null) && !popArtGirls1.Equals(filter))
                        {
                            popArtGirls1.Dispose();
                            popArtGirls1 = null;
                        }

                        popArtGirls1 = ((PopArtGirls)(filter));
                    }
                    return popArtGirls1;
                // Any PopArtGirls passes this cast, including the object built for PopArtGirls1.
                case EffectType.PopArtGirls2:
                    if (get && (popArtGirls2 == null))
                        popArtGirls2 = new PopArtGirls(effectType);
                    if (!get)
                    {
                        if ((popArtGirls2 != null) && !popArtGirls2.Equals(filter))
                        {
                            popArtGirls2.Dispose();
                            popArtGirls2 = null;
                        }

                        popArtGirls2 = ((PopArtGirls)(filter));
                    }
                    return popArtGirls2;
                // PopArtGirls3 keeps its own object.
                case EffectType.PopArtGirls3:
                    if (get && (popArtGirls3 == null))
                        popArtGirls3 = new PopArtGirls(effectType);
                    if (!get)
                    {
                        if ((popArtGirls3 != null) && !popArtGirls3.Equals(filter))
                        {
                            popArtGirls3.Dispose();
                            popArtGirls3 = null;
                        }

                        popArtGirls3 = ((PopArtGirls)(filter));
                    }
                    return popArtGirls3;
                // Rumination1 to Rumination3 use the Ruminations class, each built with its own
                // effectType.
                case EffectType.Rumination1:
                    // Here effectType is Rumination1.
                    if (get && (rumination1 == null))
                        rumination1 = new Ruminations(effectType);
                    if (!get)
                    {
                        if ((rumination1 != null) && !rumination1.Equals(filter))
                        {
                            rumination1.Dispose();
                            rumination1 = null;
                        }

                        rumination1 = ((Ruminations)(filter));
                    }
                    return rumination1;
                // Any Ruminations passes this cast, including the object built for Rumination1.
                case EffectType.Rumination2:
                    if (get && (rumination2 == null))
                        rumination2 = new Ruminations(effectType);
                    if (!get)
                    {
                        if ((rumination2 != null) && !rumination2.Equals(filter))
                        {
                            rumination2.Dispose();
                            rumination2 = null;
                        }

                        rumination2 = ((Ruminations)(filter));
                    }
                    return rumination2;
                // Rumination3 keeps its own object.
                case EffectType.Rumination3:
                    if (get && (rumination3 == null))
                        rumination3 = new Ruminations(effectType);
                    if (!get)
                    {
                        if ((rumination3 != null) && !rumination3.Equals(filter))
                        {
                            rumination3.Dispose();
                            rumination3 = null;
                        }

                        rumination3 = ((Ruminations)(filter));
                    }
                    return rumination3;
                // TomSlaughter1 to TomSlaughter5 use TomSlaughter, the same class that serves
                // PopArt_Morphology1 and PopArt_Morphology2.
                case EffectType.TomSlaughter1:
                    // Here effectType is the first of five numbered kinds sharing this class.
                    if (get && (tomSlaughter1 == null))
                        tomSlaughter1 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((tomSlaughter1 != null) && !tomSlaughter1.Equals(filter))
                        {
                            tomSlaughter1.Dispose();
                            tomSlaughter1 = null;
                        }

                        tomSlaughter1 = ((TomSlaughter)(filter));
                    }
                    return tomSlaughter1;
                // The second numbered kind keeps its own object.
                case EffectType.TomSlaughter2:
                    if (get && (tomSlaughter2 == null))
                        tomSlaughter2 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((tomSlaughter2 != null) && !tomSlaughter2.Equals(filter))
                        {
                            tomSlaughter2.Dispose();
                            tomSlaughter2 = null;
                        }

                        tomSlaughter2 = ((TomSlaughter)(filter));
                    }
                    return tomSlaughter2;
                // Any object of the shared class passes this cast, including one built for a
                // morphology kind.
                case EffectType.TomSlaughter3:
                    if (get && (tomSlaughter3 == null))
                        tomSlaughter3 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((tomSlaughter3 != null) && !tomSlaughter3.Equals(filter))
                        {
                            tomSlaughter3.Dispose();
                            tomSlaughter3 = null;
                        }

                        tomSlaughter3 = ((TomSlaughter)(filter));
                    }
                    return tomSlaughter3;
                // The fourth numbered kind keeps its own object.
                case EffectType.TomSlaughter4:
                    if (get && (tomSlaughter4 == null))
                        tomSlaughter4 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((tomSlaughter4 != null) && !tomSlaughter4.Equals(filter))
                        {
                            tomSlaughter4.Dispose();
                            tomSlaughter4 = null;
                        }

                        tomSlaughter4 = ((TomSlaughter)(filter));
                    }
                    return tomSlaughter4;
                // The fifth numbered kind ends the comic book group.
                case EffectType.TomSlaughter5:
                    if (get && (tomSlaughter5 == null))
                        tomSlaughter5 = new TomSlaughter(effectType);
                    if (!get)
                    {
                        if ((tomSlaughter5 != null) && !tomSlaughter5.Equals(filter))
                        {
                            tomSlaughter5.Dispose();
                            tomSlaughter5 = null;
                        }

                        tomSlaughter5 = ((TomSlaughter)(filter));
                    }
                    return tomSlaughter5;

                // Envelope
                case EffectType.CornerPin:
                    // CornerPin is built without arguments.
                    if (get && (cornerPin == null))
                        cornerPin = new CornerPin();
                    if (!get)
                    {
                        if ((cornerPin != null) && !cornerPin.Equals(filter))
                        {
                            cornerPin.Dispose();
                            cornerPin = null;
                        }

                        cornerPin = ((CornerPin)(filter));
                    }
                    return cornerPin;
                // MeshWarp follows the shared pattern.
                case EffectType.MeshWarp:
                    if (get && (meshWarp == null))
                        meshWarp = new MeshWarp();
                    if (!get)
                    {
                        if ((meshWarp != null) && !meshWarp.Equals(filter))
                        {
                            meshWarp.Dispose();
                            meshWarp = null;
                        }

                        meshWarp = ((MeshWarp)(filter));
                    }
                    return meshWarp;

                // Gradients
                case EffectType.FourColorGradient:
                    // FourColorGradient takes effectType even though it has a single case.
                    if (get && (fourColorGradient == null))
                        fourColorGradient = new FourColorGradient(effectType);
                    // Here effectType is EffectType.FourColorGradient.
                    if (!get)
                    {
                        if ((fourColorGradient != null) && !fourColorGradient.Equals(filter))
                        {
                            fourColorGradient.Dispose();
                            fourColorGradient = null;
                        }

                        fourColorGradient = ((FourColorGradient)(filter));
                    }
                    return fourColorGradient;
                // SolidColor is built without arguments.
                case EffectType.SolidColor:
                    if (get && (solidColor == null))
                        solidColor = new SolidColor();
                    if (!get)
                    {
                        if ((solidColor != null) && !solidColor.Equals(filter))
                        {
                            solidColor.Dispose();
                            solidColor = null;
                        }

                        solidColor = ((SolidColor)(filter));
                    }
                    return solidColor;
                // ConicalGradient follows the shared pattern.
                case EffectType.ConicalGradient:
                    if (get && (conicalGradient == null))
                        conicalGradient = new ConicalGradient();
                    if (!get)
                    {
                        if ((conicalGradient != null) && !conicalGradient.Equals(filter))
                        {
                            conicalGradient.Dispose();
                            conicalGradient = null;
                        }

                        conicalGradient = ((ConicalGradient)(filter));
                    }
                    return conicalGradient;
                // Gradient and ReflectedGradient share the Gradient class, and effectType tells
                // them apart.
                case EffectType.Gradient:
                    // Here effectType is EffectType.Gradient. ReflectedGradient passes its own
                    // value.
                    if (get && (gradient == null))
                        gradient = new Gradient(effectType);
                    if (!get)
                    {
                        if ((gradient != null) && !gradient.Equals(filter))
                        {
                            gradient.Dispose();
                            gradient = null;
                        }

                        gradient = ((Gradient)(filter));
                    }
                    return gradient;
                // Any Gradient passes this cast, including the object built for
                // EffectType.Gradient.
                case EffectType.ReflectedGradient:
                    if (get && (reflectedGradient == null))
                        reflectedGradient = new Gradient(effectType);
                    if (!get)
                    {
                        if ((reflectedGradient != null) && !reflectedGradient.Equals(filter))
                        {
                            reflectedGradient.Dispose();
                            reflectedGradient = null;
                        }

                        reflectedGradient = ((Gradient)(filter));
                    }
                    return reflectedGradient;
                // ULM4CG is the third MCGradient, next to Afterglow and PopArt_ArrangementYellow.
                case EffectType.ULM4CG:
                    // Here effectType is EffectType.ULM4CG.
                    if (get && (ulm4cg == null))
                        ulm4cg = new MCGradient(effectType);
                    if (!get)
                    {
                        if ((ulm4cg != null) && !ulm4cg.Equals(filter))
                        {
                            ulm4cg.Dispose();
                            ulm4cg = null;
                        }

                        ulm4cg = ((MCGradient)(filter));
                    }
                    return ulm4cg;

                // 8-bit Arts
                case EffectType.RetroPen:
                    // RetroPen is built without arguments.
                    if (get && (retroPen == null))
                        retroPen = new RetroPen();
                    if (!get)
                    {
                        if ((retroPen != null) && !retroPen.Equals(filter))
                        {
                            retroPen.Dispose();
                            retroPen = null;
                        }

                        retroPen = ((RetroPen)(filter));
                    }
                    return retroPen;
                // This kind uses its own class, built without arguments.
                case EffectType.TetrisPen:
                    if (get && (tetrisPen == null))
                        tetrisPen = new TetrisPen();
                    if (!get)
                    {
                        if ((tetrisPen != null) && !tetrisPen.Equals(filter))
                        {
                            tetrisPen.Dispose();
                            tetrisPen = null;
                        }

                        tetrisPen = ((TetrisPen)(filter));
                    }
                    return tetrisPen;

                // Photoshop CS5 Features
                case EffectType.ContentAwareFill:
                    // ContentAwareFill is built without arguments.
                    if (get && (contentAwareFill == null))
                        contentAwareFill = new ContentAwareFill();
                    if (!get)
                    {
                        if ((contentAwareFill != null) && !contentAwareFill.Equals(filter))
                        {
                            contentAwareFill.Dispose();
                            contentAwareFill = null;
                        }

                        contentAwareFill = ((ContentAwareFill)(filter));
                    }
                    return contentAwareFill;

                // Shapes
                case EffectType.GridLines:
                    // GridLines is built without arguments.
                    if (get && (gridLines == null))
                        gridLines = new GridLines();
                    if (!get)
                    {
                        if ((gridLines != null) && !gridLines.Equals(filter))
                        {
                            gridLines.Dispose();
                            gridLines = null;
                        }

                        gridLines = ((GridLines)(filter));
                    }
                    return gridLines;
                // ULM4Shape uses the parameterless MCShape class, so SetFilter here needs an
                // MCShape rather than a Shape.
                case EffectType.ULM4Shape:
                    // Built without arguments. The kind ULM4Shape is not passed to the object.
                    if (get && (ulm4Shape == null))
                        ulm4Shape = new MCShape();
                    if (!get)
                    {
                        if ((ulm4Shape != null) && !ulm4Shape.Equals(filter))
                        {
                            ulm4Shape.Dispose();
                            ulm4Shape = null;
                        }

                        ulm4Shape = ((MCShape)(filter));
                    }
                    return ulm4Shape;
                // Shape1 and Shape2 share the Shape class and are told apart by effectType.
                case EffectType.Shape1:
                    // Here effectType is Shape1. Shape2 passes its own value.
                    if (get && (shape1 == null))
                        shape1 = new Shape(effectType);
                    if (!get)
                    {
                        if ((shape1 != null) && !shape1.Equals(filter))
                        {
                            shape1.Dispose();
                            shape1 = null;
                        }

                        shape1 = ((Shape)(filter));
                    }
                    return shape1;
                // Any Shape passes this cast, including the object built for Shape1.
                case EffectType.Shape2:
                    if (get && (shape2 == null))
                        shape2 = new Shape(effectType);
                    if (!get)
                    {
                        if ((shape2 != null) && !shape2.Equals(filter))
                        {
                            shape2.Dispose();
                            shape2 = null;
                        }

                        shape2 = ((Shape)(filter));
                    }
                    return shape2;

                // Popart Effects
                case EffectType.Whisky1:
                    // Each Whisky case has its own parameterless class.
                    if (get && (whisky1 == null))
                        whisky1 = new Whisky1();
                    // Whisky1 is built without arguments and cast to its own class.
                    if (!get)
                    {
                        if ((whisky1 != null) && !whisky1.Equals(filter))
                        {
                            whisky1.Dispose();
                            whisky1 = null;
                        }

                        whisky1 = ((Whisky1)(filter));
                    }
                    return whisky1;
                // Whisky4 follows the same pattern.
                case EffectType.Whisky4:
                    if (get && (whisky4 == null))
                        whisky4 = new Whisky4();
                    if (!get)
                    {
                        if ((whisky4 != null) && !whisky4.Equals(filter))
                        {
                            whisky4.Dispose();
                            whisky4 = null;
                        }

                        whisky4 = ((Whisky4)(filter));
                    }
                    return whisky4;
                // Whisky3 follows the same pattern.
                case EffectType.Whisky3:
                    if (get && (whisky3 == null))
                        whisky3 = new Whisky3();
                    if (!get)
                    {
                        if ((whisky3 != null) && !whisky3.Equals(filter))
                        {
                            whisky3.Dispose();
                            whisky3 = null;
                        }

                        whisky3 = ((Whisky3)(filter));
                    }
                    return whisky3;
                // Whisky6 follows the same pattern.
                case EffectType.Whisky6:
                    if (get && (whisky6 == null))
                        whisky6 = new Whisky6();
                    if (!get)
                    {
                        if ((whisky6 != null) && !whisky6.Equals(filter))
                        {
                            whisky6.Dispose();
                            whisky6 = null;
                        }

                        whisky6 = ((Whisky6)(filter));
                    }
                    return whisky6;
                // Whisky2 follows the same pattern.
                case EffectType.Whisky2:
                    if (get && (whisky2 == null))
                        whisky2 = new Whisky2();
                    if (!get)
                    {
                        if ((whisky2 != null) && !whisky2.Equals(filter))
                        {
                            whisky2.Dispose();
                            whisky2 = null;
                        }

                        whisky2 = ((Whisky2)(filter));
                    }
                    return whisky2;
                // Whisky5 ends the Whisky kinds.
                case EffectType.Whisky5:
                    if (get && (whisky5 == null))
                        whisky5 = new Whisky5();
                    if (!get)
                    {
                        if ((whisky5 != null) && !whisky5.Equals(filter))
                        {
                            whisky5.Dispose();
                            whisky5 = null;
                        }

                        whisky5 = ((Whisky5)(filter));
                    }
                    return whisky5;

                // Picture FrameParty Effects
                case EffectType.FrameParty1:
                    // FrameParty1 to FrameParty3 share FrameParty, each built with its own
                    // effectType.
                    if (get && (frameParty1 == null))
                        frameParty1 = new FrameParty(effectType);
                    // Any FrameParty passes this cast, including one built for another FrameParty
                    // kind.
                    if (!get)
                    {
                        if ((frameParty1 != null) && !frameParty1.Equals(filter))
                        {
                            frameParty1.Dispose();
                            frameParty1 = null;
                        }

                        frameParty1 = ((FrameParty)(filter));
                    }
                    return frameParty1;
                // FrameParty2 keeps its own object, built with EffectType.FrameParty2.
                case EffectType.FrameParty2:
                    if (get && (frameParty2 == null))
                        frameParty2 = new FrameParty(effectType);
                    if (!get)
                    {
                        if ((frameParty2 != null) && !frameParty2.Equals(filter))
                        {
                            frameParty2.Dispose();
                            frameParty2 = null;
                        }

                        frameParty2 = ((FrameParty)(filter));
                    }
                    return frameParty2;
                // FrameParty3 keeps its own object.
                case EffectType.FrameParty3:
                    if (get && (frameParty3 == null))
                        frameParty3 = new FrameParty(effectType);
                    if (!get)
                    {
                        if ((frameParty3 != null) && !frameParty3.Equals(filter))
                        {
                            frameParty3.Dispose();
                            frameParty3 = null;
                        }

                        frameParty3 = ((FrameParty)(filter));
                    }
                    return frameParty3;
                // Photo Styles
                case EffectType.Blue:
                    // Blue, BlueGreen, BlueMagenta, BlueOrange and BlueYellow are five
                    // RotateChannels instances built with their own effectType. They are separate
                    // from the instance kept for the RotateChannels effect kind.
                    if (get && (blue == null))
                        blue = new RotateChannels(effectType);
                    // Any RotateChannels passes this cast, including the object built for the
                    // RotateChannels kind.
                    if (!get)
                    {
                        if ((blue != null) && !blue.Equals(filter))
                        {
                            blue.Dispose();
                            blue = null;
                        }

                        blue = ((RotateChannels)(filter));
                    }
                    return blue;
                // BlueGreen keeps its own object, built with EffectType.BlueGreen.
                case EffectType.BlueGreen:
                    if (get && (blueGreen == null))
                        blueGreen = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((blueGreen != null) && !blueGreen.Equals(filter))
                        {
                            blueGreen.Dispose();
                            blueGreen = null;
                        }

                        blueGreen = ((RotateChannels)(filter));
                    }
                    return blueGreen;
                // BlueMagenta follows the same shared class pattern.
                case EffectType.BlueMagenta:
                    if (get && (blueMagenta == null))
                        blueMagenta = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((blueMagenta != null) && !blueMagenta.Equals(filter))
                        {
                            blueMagenta.Dispose();
                            blueMagenta = null;
                        }

                        blueMagenta = ((RotateChannels)(filter));
                    }
                    return blueMagenta;
                // BlueOrange keeps its own object.
                case EffectType.BlueOrange:
                    if (get && (blueOrange == null))
                        blueOrange = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((blueOrange != null) && !blueOrange.Equals(filter))
                        {
                            blueOrange.Dispose();
                            blueOrange = null;
                        }

                        blueOrange = ((RotateChannels)(filter));
                    }
                    return blueOrange;
                // BlueYellow ends the Blue style kinds.
                case EffectType.BlueYellow:
                    if (get && (blueYellow == null))
                        blueYellow = new RotateChannels(effectType);
                    if (!get)
                    {
                        if ((blueYellow != null) && !blueYellow.Equals(filter))
                        {
                            blueYellow.Dispose();
                            blueYellow = null;
                        }

                        blueYellow = ((RotateChannels)(filter));
                    }
                    return blueYellow;

                // Silhouette Effect
                case EffectType.BlackMask:
                    // BlackMask is built without arguments.
                    if (get && (blackMask == null))
                        blackMask = new BlackMask();
                    if (!get)
                    {
                        if ((blackMask != null) && !blackMask.Equals(filter))
                        {
                            blackMask.Dispose();
                            blackMask = null;
                        }

                        blackMask = ((BlackMask)(filter));
                    }
                    return blackMask;

                // Holiday Scrapbook
                case EffectType.Collage:
                    // Collage is built without arguments. It is the last case before the default
                    // branch.
                    if (get && (collage == null))
                        collage = new Collage();
                    if (!get)
                    {
                        if ((collage != null) && !collage.Equals(filter))
                        {
                            collage.Dispose();
                            collage = null;
                        }

                        collage = ((Collage)(filter));
                    }
                    return collage;

                // An EffectType with no case lands here in both modes. GetFilter returns null, and
                // SetFilter stores nothing and leaves the passed filter undisposed, so releasing
                // it stays with the caller.
                default:
                    // Falling through to here means the switch has no case for effectType.
                    return null;
            }
        }
    }
}
