using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using PopArtLibrary;
using RenleZa;
using Xunit;

public class PopArtTests
{
    // Effects FilterCollection handles that cannot run yet.
    private static readonly EffectType[] cannotRun = { };

    private static Bitmap Photo()
    {
        Bitmap bm = new Bitmap(120, 90);
        bm.SetResolution(96, 96);
        using (Graphics g = Graphics.FromImage(bm))
        {
            g.Clear(Color.SkyBlue);
            g.FillEllipse(Brushes.SaddleBrown, 30, 15, 60, 70);
            g.FillRectangle(Brushes.DarkGreen, 0, 70, 120, 20);
        }
        return bm;
    }

    // Variants whose EffectType names the kind their class draws: each must change the image and not leave it one colour.
    private static readonly EffectType[] mustDraw = { EffectType.RenderWaves1, EffectType.RenderWaves2, EffectType.RenderWaves3,
        EffectType.RenderWaves4, EffectType.Panels1, EffectType.Panels2, EffectType.Panels3, EffectType.Panels4, EffectType.Panels5,
        EffectType.Panels6, EffectType.Engraved2, EffectType.ReflectedGradient, EffectType.Dithering1, EffectType.Dithering2,
        EffectType.PinkElvis, EffectType.GreenElvis };

    private static HashSet<int> Colours(Bitmap bm)
    {
        HashSet<int> colours = new HashSet<int>();
        for (int y = 0; y < bm.Height; y++)
            for (int x = 0; x < bm.Width; x++) colours.Add(bm.GetPixel(x, y).ToArgb());
        return colours;
    }

    [Fact]
    public void EveryEffectOfFilterCollectionRuns()
    {
        FilterCollection collection = new FilterCollection();
        List<EffectType> failed = new List<EffectType>();
        foreach (EffectType type in Enum.GetValues(typeof(EffectType)).Cast<EffectType>().Distinct())
        {
            IFilter filter = collection.GetFilter(type);
            if (filter == null) continue;
            // The test runner shadow-copies assemblies, so the art beside them is found through the server path.
            filter.ServerPath(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                using (Bitmap src = Photo())
                using (Bitmap dst = filter.Apply(src))
                    if (dst == null || mustDraw.Contains(type) && Colours(dst) is HashSet<int> drawn && (drawn.Count < 2 || drawn.SetEquals(Colours(src))))
                        failed.Add(type);
            }
            catch (Exception) { failed.Add(type); }
        }
        // A slot left empty is a case whose constructor threw (GetFilter gives null for it).
        Assert.Empty(typeof(FilterCollection).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(f => f.GetValue(collection) == null).Select(f => f.FieldType.Name));
        Assert.Equal(cannotRun.Distinct().OrderBy(t => t), failed.OrderBy(t => t));
    }

    /// <summary>
    /// The cells whose centre is the floor colour and the open walls between neighbours, read from a plain
    /// (style 0, not smoothed) maze drawn in 20 px cells.
    /// </summary>
    private static void ReadMaze(Bitmap maze, int cols, int rows, out bool[] floor, out List<int[]> open)
    {
        Func<int, int, bool> white = (x, y) => maze.GetPixel(x, y).ToArgb() == Color.White.ToArgb();
        floor = new bool[cols * rows];
        open = new List<int[]>();
        for (int i = 0; i < floor.Length; i++) floor[i] = white(i % cols * 20 + 10, i / cols * 20 + 10);
        for (int i = 0; i < floor.Length; i++)
        {
            int x = i % cols, y = i / cols;
            if (x < cols - 1 && white(x * 20 + 20, y * 20 + 10)) open.Add(new[] { i, i + 1 });
            if (y < rows - 1 && white(x * 20 + 10, y * 20 + 20)) open.Add(new[] { i, i + cols });
        }
    }

    /// <summary>Whether the open walls join all floor cells into one tree (no loops).</summary>
    private static bool IsPerfect(bool[] floor, List<int[]> open)
    {
        int[] root = Enumerable.Range(0, floor.Length).ToArray();
        Func<int, int> find = null;
        find = i => root[i] == i ? i : (root[i] = find(root[i]));
        foreach (int[] e in open)
        {
            if (!floor[e[0]] || !floor[e[1]] || find(e[0]) == find(e[1])) return false;
            root[find(e[0])] = find(e[1]);
        }
        return open.Count == floor.Count(f => f) - 1;
    }

    private static Bitmap Maze(MazeBase maze, Bitmap src)
    {
        FilterInfo info = maze.GetFilterInfo();
        info.Bool1 = info.Bool2 = info.Bool3 = false;
        info.Color1 = Color.Gray;
        info.Color2 = Color.White;
        info.Color3 = Color.Black;
        return maze.Apply(src);
    }

    [Fact]
    public void MazeConnectsEveryCellByOnePath()
    {
        MazeGenerator generator = new MazeGenerator();
        FilterInfo info = generator.GetFilterInfo();
        info.Int1 = 12;
        info.Int2 = 9;
        info.Int3 = 2;
        info.List1 = 0;
        info.List2 = 8; // connected squares: each square carved first, then joined
        bool[] floor;
        List<int[]> open;
        ReadMaze(Maze(generator, new Bitmap(240, 180)), 12, 9, out floor, out open);
        Assert.DoesNotContain(false, floor);
        Assert.True(IsPerfect(floor, open));
    }

    [Fact]
    public void MazeFromImageJoinsTheSeparateDarkParts()
    {
        Bitmap src = new Bitmap(200, 200);
        using (Graphics g = Graphics.FromImage(src))
        {
            g.Clear(Color.White);
            g.FillRectangle(Brushes.Black, 0, 0, 80, 80);
            g.FillRectangle(Brushes.Black, 120, 120, 80, 80);
        }
        MazeFromShape maze = new MazeFromShape();
        maze.GetFilterInfo().Int1 = 10;
        maze.GetFilterInfo().Int2 = 2;
        maze.GetFilterInfo().List1 = 2; // style 3: outlined walls, in the wall colour
        maze.GetFilterInfo().Color4 = Color.Black;
        bool[] floor;
        List<int[]> open;
        ReadMaze(Maze(maze, src), 10, 10, out floor, out open);
        // Both squares are maze; of the white space only the cells of the path joining them are.
        Assert.True(floor[0] && floor[33] && floor[66] && floor[99] && floor.Count(f => f) < 100);
        Assert.True(IsPerfect(floor, open));
    }

    [Fact]
    public void PenStrokesDrawThroughSlotsTheirInitDoesNotDeclare()
    {
        // TetrisPen reads Bool2, and RetroPen hands Int2 and Int3 to its circle shapes (List1 0 and 1): slots left undeclared.
        FilterCollection collection = new FilterCollection();
        foreach (int shape in new[] { -1, 0, 1 })
        {
            MagicPen pen = (MagicPen)collection.GetFilter(shape < 0 ? EffectType.TetrisPen : EffectType.RetroPen);
            if (shape >= 0) pen.GetFilterInfo().List1 = shape;
            pen.Points = Enumerable.Range(0, 300).Select(x => new Point(50 + x, 150)).ToArray();
            using (Bitmap src = new Bitmap(400, 300))
            using (Bitmap dst = pen.Apply(src))
                Assert.True(Colours(dst).Count > 1, "shape " + shape);
        }
    }

    [Fact]
    public void ThresholdEffectsKeepBothTones()
    {
        // Their threshold parameter starts in the middle of 0..255, so a photo gives a dark and a light layer.
        using (Bitmap src = Photo())
        using (Bitmap dst = new FilterCollection().GetFilter(EffectType.TripleElvis).Apply(src))
            Assert.True(Colours(dst).Count > 1);
    }

    [Fact]
    public void TomSlaughterKeepsItsClipThroughSaveAndOpenFile()
    {
        // The clip is chosen as the dialog's presets (SetParam) and its Random button do; the saved name brings it back.
        List<ClipArtItem> clipArt = ClipArtLight.GetGroupedItems().SelectMany(g => g).ToList();
        string file = Path.Combine(Path.GetTempPath(), "TomSlaughter.xml");
        foreach (Action<TomSlaughter> choose in new Action<TomSlaughter>[] { f => f.SetParam(5), f => f.RandomValues() })
        {
            TomSlaughter saved = (TomSlaughter)new FilterCollection().GetFilter(EffectType.TomSlaughter1);
            TomSlaughter opened = (TomSlaughter)new FilterCollection().GetFilter(EffectType.TomSlaughter1);
            saved.SetClipArtItems(clipArt, 0);
            opened.SetClipArtItems(clipArt, 0);
            choose(saved);
            using (Bitmap src = Photo())
            using (Bitmap drawn = saved.Apply(src))
            {
                File.WriteAllText(file, saved.Save());
                Assert.True(opened.OpenFile(file));
                Assert.Equal(saved.clipIndex, opened.ClipArtIndex);
                using (Bitmap reopened = opened.Apply(src))
                    Assert.True(FilterTests.SamePixels(drawn, reopened));
            }
        }
    }

    // Two red squares apart, a blue circle between them, on white.
    private static Bitmap Shapes()
    {
        Bitmap bm = new Bitmap(160, 120);
        bm.SetResolution(96, 96);
        using (Graphics g = Graphics.FromImage(bm))
        {
            g.Clear(Color.White);
            g.FillRectangle(Brushes.Red, 10, 30, 40, 60);
            g.FillRectangle(Brushes.Red, 110, 30, 40, 60);
            g.FillEllipse(Brushes.Blue, 60, 40, 40, 40);
        }
        return bm;
    }

    // CornerPin and BendImage go through MyImage's copies and fills, ImageOnFire through its colorize gradient.
    [Fact]
    public void EffectsKeepThePicture()
    {
        FilterCollection collection = new FilterCollection();
        using (Bitmap src = Shapes())
        {
            // At its default corners CornerPin gives the picture back.
            using (Bitmap dst = collection.GetFilter(EffectType.CornerPin).Apply(src))
            {
                Assert.Equal(Color.Red.ToArgb(), dst.GetPixel(30, 60).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), dst.GetPixel(80, 60).ToArgb());
            }
            // BendImage on its transparent background still shows when a host draws it.
            using (Bitmap dst = collection.GetFilter(EffectType.BendImage).Apply(src))
            using (Bitmap shown = new Bitmap(dst.Width, dst.Height))
            {
                using (Graphics g = Graphics.FromImage(shown)) g.DrawImage(dst, 0, 0);
                Assert.NotEqual(0, shown.GetPixel(shown.Width / 2, shown.Height / 2).A);
            }
            // ImageOnFire colours by brightness, so a column through a square is not one colour.
            using (Bitmap dst = collection.GetFilter(EffectType.ImageOnFire).Apply(src))
                Assert.True(Enumerable.Range(0, dst.Height).Select(y => dst.GetPixel(30, y)).Distinct().Count() > 1);
            // Vectorize keeps both squares of one colour apart from the background.
            using (Bitmap dst = collection.GetFilter(EffectType.Vectorize).Apply(src))
            {
                Assert.Equal(dst.GetPixel(30, 60), dst.GetPixel(130, 60));
                Assert.NotEqual(dst.GetPixel(5, 5), dst.GetPixel(130, 60));
            }
        }
    }

    // Copies cut at an offset leave their source alone, and a picture with no resolution can be framed.
    [Fact]
    public void CuttingLeavesTheSourceAndFramingTakesAnyResolution()
    {
        FilterCollection collection = new FilterCollection();
        using (Bitmap src = Shapes())
        using (Bitmap before = new Bitmap(src))
        {
            collection.GetFilter(EffectType.GalleryWrap).Apply(src).Dispose();
            Assert.True(FilterTests.SamePixels(before, src));
            // The preview's history thumbnail crops a non-square result larger than itself.
            Favorites.GetThumb(collection.GetFilter(EffectType.Invert), null, src).Dispose();
            Assert.True(FilterTests.SamePixels(before, src));
        }
        using (Bitmap src = CanvasEffectTests.Filled(160, 120, Color.Red))
        {
            using (Bitmap dst = collection.GetFilter(EffectType.PictureFrame).Apply(src))
            {
                Assert.True(dst.Width > src.Width && dst.Height > src.Height);
                Assert.Equal(Color.Red.ToArgb(), dst.GetPixel(dst.Width / 2, dst.Height / 2).ToArgb());
            }
        }
    }

    // At the largest copy size (100 %) the Droste effect draws one copy instead of looping forever.
    [Fact]
    public void DrosteEffectAtFullCopySizeFinishes()
    {
        IFilter filter = new FilterCollection().GetFilter(EffectType.DrosteEffect);
        filter.GetFilterInfo().Int3 = 100;
        Bitmap src = Photo();
        System.Threading.Tasks.Task<Bitmap> run = System.Threading.Tasks.Task.Run(() => filter.Apply(src));
        Assert.True(run.Wait(TimeSpan.FromSeconds(30)));
        run.Result.Dispose();
        src.Dispose();
    }

    // More folds than the picture has columns leaves each fold one column wide.
    [Fact]
    public void FoldTakesMoreFoldsThanColumns()
    {
        IFilter filter = new FilterCollection().GetFilter(EffectType.Fold);
        filter.GetFilterInfo().Int1 = 100;
        using (Bitmap src = new Bitmap(60, 40))
        using (Bitmap dst = filter.Apply(src))
            Assert.Equal(60, dst.Width);
    }

    // With horizontal and vertical lines both off, the closing edge lines (Bool1) are not drawn either.
    [Fact]
    public void GridLinesDrawNoEdgeLineOfADirectionThatIsOff()
    {
        IFilter filter = new FilterCollection().GetFilter(EffectType.GridLines);
        FilterInfo info = filter.GetFilterInfo();
        info.Int1 = 4;
        info.Bool1 = true;
        info.Bool2 = false;
        info.Bool3 = false;
        using (Bitmap src = CanvasEffectTests.Filled(60, 60, Color.White))
        {
            using (Bitmap dst = filter.Apply(src))
                Assert.Equal(Colours(src), Colours(dst));
        }
    }

    // A soft brush whose first dab lies partly off the canvas still paints its whole tip on later dabs.
    [Fact]
    public void SoftBrushesPaintTheirWholeTipAfterADabOverTheEdge()
    {
        Bitmap pattern = CanvasEffectTests.Filled(100, 100, Color.Red);
        BasicBrush[] brushes = { new Effectbrush(EffectType.PatternBrush, BrushTipType.CircleBrush, 50, new Rectangle(-10, -10, 20, 20), pattern, null, null),
            new Airbrush(BrushTipType.Circle, 50, new Rectangle(-10, -10, 20, 20), Color.Red, null) };
        foreach (BasicBrush brush in brushes)
            using (Bitmap canvas = CanvasEffectTests.Filled(100, 100, Color.White))
            {
                brush.Start = true;
                brush.Apply(canvas, canvas);
                brush.FillSize = new Rectangle(40, 40, 20, 20);
                brush.Apply(canvas, canvas);
                // (46, 46) lies 6 px into the tip, a cell the first dab left off the canvas.
                Assert.True(canvas.GetPixel(46, 46).G < 255, brush.GetType().Name);
                brush.Dispose();
            }
    }

    // A one-pixel eraser at full hardness clears its pixel, as the wider tips do.
    [Fact]
    public void OnePixelEraserAtFullHardnessClears()
    {
        using (Bitmap canvas = CanvasEffectTests.Filled(10, 10, Color.Blue))
        {
            Eraser eraser = new Eraser(EffectType.Eraser, BrushTipType.CircleBrush, 100, 0, Color.White, new Rectangle(5, 5, 1, 1), null);
            eraser.Start = true;
            eraser.Apply(canvas, canvas);
            Assert.True(canvas.GetPixel(5, 5).A <= 1);
        }
    }

    // Exported as layers, Martini's layers over its background show what it draws as one image:
    // the frame in the first colour, white inside.
    [Fact]
    public void MartiniLayersOverTheirBackgroundMatchTheImage()
    {
        Martini martini = (Martini)new FilterCollection().GetFilter(EffectType.Martini);
        martini.GetFilterInfo().Color1 = Color.Red;
        using (Bitmap src = new Bitmap(120, 90))
        {
            using (Graphics g = Graphics.FromImage(src))
            {
                g.Clear(Color.White);
                g.FillEllipse(Brushes.Black, 50, 35, 20, 20);
            }
            using (Bitmap drawn = martini.Apply(src))
            {
                martini.ExportLayers(true);
                Assert.Null(martini.Apply(src));
                using (Bitmap shown = (Bitmap)martini.bgImg.Clone())
                {
                    using (Graphics g = Graphics.FromImage(shown))
                        foreach (LayerInfo layer in martini.GetLayerInfo(0))
                            g.DrawImage(layer.bm, layer.Selection.X, layer.Selection.Y, layer.bm.Width, layer.bm.Height);
                    // Blending the layers may round an anti-aliased pixel by one step.
                    for (int y = 0; y < drawn.Height; y++)
                        for (int x = 0; x < drawn.Width; x++)
                        {
                            Color a = drawn.GetPixel(x, y), b = shown.GetPixel(x, y);
                            Assert.True(Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B) < 24, x + "," + y);
                        }
                }
            }
        }
    }

    // Shift wraps each band of rows round the picture, also when the shift is wider than the picture.
    [Fact]
    public void ShiftWiderThanThePictureWrapsAround()
    {
        // The default shift of 20 px on a 10 px wide picture goes twice round, back to the same column.
        using (Bitmap src = new Bitmap(10, 4))
        {
            for (int x = 0; x < 10; x++)
                for (int y = 0; y < 4; y++) src.SetPixel(x, y, Color.FromArgb(255, x * 20, 0, 0));
            using (Bitmap dst = new FilterCollection().GetFilter(EffectType.Shift).Apply(src))
                for (int x = 0; x < 10; x++)
                    Assert.Equal(src.GetPixel(x, 0).ToArgb(), dst.GetPixel(x, 0).ToArgb());
        }
    }

    // SkyWriting puts its cloud text in the box that starts at its offset, and leaves the rest of the picture alone.
    [Fact]
    public void SkyWritingWritesInItsBoxOnly()
    {
        IFilter filter = new FilterCollection().GetFilter(EffectType.SkyWriting);
        filter.GetFilterInfo().Int1 = 50;   // box starts half way across
        filter.GetFilterInfo().Int2 = 0;
        filter.GetFilterInfo().List1 = 30;  // font size
        using (Bitmap src = CanvasEffectTests.Filled(300, 100, Color.Black))
        {
            using (Bitmap dst = filter.Apply(src))
            {
                int changed = 0, changedLeft = 0;
                for (int y = 0; y < 100; y++)
                    for (int x = 0; x < 300; x++)
                        if (dst.GetPixel(x, y).ToArgb() != Color.Black.ToArgb()) { changed++; if (x < 150) changedLeft++; }
                Assert.True(changed > 0);
                Assert.Equal(0, changedLeft);
                // The corner of the box, away from the centred text, keeps the picture.
                Assert.Equal(Color.Black.ToArgb(), dst.GetPixel(299, 99).ToArgb());
            }
        }
    }

    // Shatter's grid lines reach the bottom of a picture taller than wide.
    [Fact]
    public void ShatterGridReachesTheBottomOfATallPicture()
    {
        IFilter filter = new FilterCollection().GetFilter(EffectType.Shatter);
        FilterInfo info = filter.GetFilterInfo();
        // Two columns of 32 px, all columns kept (100%), breaking from the left, no scattered pieces.
        info.Int1 = 2; info.Int2 = 100; info.List1 = 1; info.Bool2 = false;
        using (Bitmap src = CanvasEffectTests.Filled(64, 400, Color.FromArgb(100, 100, 100)))
        {
            using (Bitmap dst = filter.Apply(src))
            {
                // The line at row 10 (y = 320) is lightened like the one at row 1 (y = 32).
                Assert.NotEqual(src.GetPixel(10, 320).ToArgb(), dst.GetPixel(10, 320).ToArgb());
                Assert.Equal(dst.GetPixel(10, 32).ToArgb(), dst.GetPixel(10, 320).ToArgb());
            }
        }
    }

    // SpeedSkater1 recolours its shapes where the thresholded photo lies, and only there.
    [Fact]
    public void SpeedSkaterRecoloursWhereThePhotoLies()
    {
        IFilter filter = new FilterCollection().GetFilter(EffectType.SpeedSkater1);
        FilterInfo info = filter.GetFilterInfo();
        // A 215 px wide photo gets side margins of 10 px and a top margin of 12 px.
        Rectangle photo = new Rectangle(10, 12, 215, 150);
        using (Bitmap src = CanvasEffectTests.Filled(photo.Width, photo.Height, Color.White))
        {
            using (Bitmap dst = filter.Apply(src))
                for (int y = 0; y < dst.Height; y++)
                    for (int x = 0; x < dst.Width; x++)
                    {
                        int p = dst.GetPixel(x, y).ToArgb();
                        // A white photo turns the whole dark band (Color2) inside it into Color3, and nothing outside it.
                        if (photo.Contains(x, y))
                            Assert.NotEqual(info.Color2.ToArgb(), p);
                        else
                            Assert.NotEqual(info.Color3.ToArgb(), p);
                    }
        }
    }

    // An empty clip-art list falls back to the source image like no list (MazeFromClipArt.cs); a zero mirror line
    // (Mirror.cs) and a short wide photo with several big-picture prints (Polaroid.cs) still give an image.
    [Fact]
    public void EdgeSettingsStillGiveAnImage()
    {
        FilterCollection collection = new FilterCollection();
        Filter maze = (Filter)collection.GetFilter(EffectType.MazeFromClipArt);
        maze.SetClipArtItems(new List<ClipArtItem>(), 0);
        using (Bitmap src = Photo())
        using (Bitmap dst = maze.Apply(src))
            Assert.True(Colours(dst).Count > 1);

        Filter mirror = (Filter)collection.GetFilter(EffectType.Photo_Mirror);
        mirror.info.Int1 = 0;
        mirror.info.Bool2 = false;
        using (Bitmap src = Photo())
        using (Bitmap dst = mirror.Apply(src))
            Assert.Equal(src.Size, dst.Size);

        using (Bitmap src = new Bitmap(1000, 150))
        using (Bitmap dst = new Polaroid(EffectType.BigPicture).Apply(src))
            Assert.NotNull(dst);
    }

    // Polar to rectangle turned by a full 360 degrees gives the unturned result (PolarCoordinates.cs).
    [Fact]
    public void PolarCoordinatesTurnedAFullCircleMatchesNoTurn()
    {
        Filter polar = (Filter)new FilterCollection().GetFilter(EffectType.PolarCoordinates);
        using (Bitmap src = Photo())
        {
            polar.info.Int1 = 0;
            using (Bitmap none = polar.Apply(src))
            {
                polar.info.Int1 = 360;
                using (Bitmap full = polar.Apply(src))
                    for (int y = 0; y < none.Height; y++)
                        for (int x = 0; x < none.Width; x++)
                        {
                            Color a = none.GetPixel(x, y), b = full.GetPixel(x, y);
                            Assert.InRange(Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B), 0, 6);
                        }
            }
        }
    }

    // The ripple moves each pixel along its radius from the image centre by at most the wavelength (5 px), so an
    // edge through the centre stays in place (Ripple.cs).
    [Fact]
    public void RippleKeepsAnEdgeThroughTheCentre()
    {
        using (Bitmap src = new Bitmap(400, 300))
        {
            using (Graphics g = Graphics.FromImage(src)) { g.Clear(Color.Black); g.FillRectangle(Brushes.White, 200, 0, 200, 300); }
            using (Bitmap dst = new FilterCollection().GetFilter(EffectType.特殊_波紋).Apply(src))
                for (int y = 0; y < 300; y += 5)
                {
                    Assert.True(dst.GetPixel(190, y).R < 128);
                    Assert.True(dst.GetPixel(210, y).R >= 128);
                }
        }
    }

    // A second photo of the same size is framed in sepia, not the first one (Polaroid.cs, sepia cache).
    [Fact]
    public void SepiaPolaroidFramesTheCurrentPhoto()
    {
        Polaroid polaroid = new Polaroid(EffectType.SepiaPolaroid);
        using (Bitmap white = CanvasEffectTests.Filled(200, 150, Color.White))
        using (Bitmap black = CanvasEffectTests.Filled(200, 150, Color.Black))
        {
            polaroid.Apply(white).Dispose();
            using (Bitmap dst = polaroid.Apply(black))
                Assert.True(dst.GetPixel(dst.Width / 2, dst.Height / 2).GetBrightness() < 0.3f);
        }
    }

    // Removed pieces are scattered with the shadow off (Puzzle.cs): all removed and all scattered leaves photo
    // pieces on the background.
    [Fact]
    public void PuzzleScattersRemovedPiecesWithoutShadow()
    {
        Filter puzzle = (Filter)new FilterCollection().GetFilter(EffectType.Puzzle);
        puzzle.info.Bool1 = false;
        puzzle.info.Bool2 = true;
        puzzle.info.Bool3 = true;
        puzzle.info.Int2 = 100;
        puzzle.info.Int3 = 100;
        using (Bitmap src = Photo())
        using (Bitmap dst = puzzle.Apply(src))
            Assert.True(Colours(dst).Count > 10);
    }

    // A shape spanning one cell is drawn (RetroPopCircles.cs): a 400 px diameter on a 120 px photo is one cell.
    [Fact]
    public void RetroPopCirclesDrawsAOneCellShape()
    {
        RetroPopCircles circles = new RetroPopCircles(EffectType.RETRO_POP_CIRCLES);
        circles.info.Int1 = 400;
        using (Bitmap src = Photo())
        using (Bitmap dst = circles.Apply(src))
            Assert.True(Colours(dst).Count > 1);
    }

    [Fact]
    public void ColoredCirclesFillsCellsAtTheGridEdge()
    {
        // 100 px circles use 16 px cells, so a 120x16 strip is one row of cells, each clipped to a single cell.
        IFilter filter = new FilterCollection().GetFilter(EffectType.ColoredCircles);
        using (Bitmap src = new Bitmap(120, 16))
        using (Bitmap dst = filter.Apply(src))
            Assert.True(Colours(dst).Count > 1);
    }

    [Fact]
    public void CornerPinWithOneFrameGivesTheSetCorners()
    {
        CornerPin filter = (CornerPin)new FilterCollection().GetFilter(EffectType.CornerPin);
        filter.GetFilterInfo().points[3, 0] = new PointF(BasicDistort.Max / 2, BasicDistort.Max / 2);
        using (Bitmap src = CanvasEffectTests.Filled(40, 30, Color.SaddleBrown))
        {
            using (Bitmap all = filter.Apply(src))
            using (Bitmap one = filter.Apply(src, 1, 0))
                Assert.True(FilterTests.SamePixels(all, one));
        }
    }

    [Fact]
    public void AdvancedMultiplyCloneKeepsTheGrid()
    {
        AdvancedMultiply filter = (AdvancedMultiply)new FilterCollection().GetFilter(EffectType.AdvancedMultiply);
        filter.W = 3;
        filter.H = 1;
        filter.rotate[1, 0] = true;
        using (Bitmap src = new Bitmap(20, 10))
        using (Bitmap dst = filter.Clone().Apply(src))
            Assert.Equal(new Size(60, 10), dst.Size);
    }

    [Fact]
    public void CheckerboardOptionsDoWhatTheirLabelsSay()
    {
        // 4 columns of 30 px on a 120x90 photo: 4x3 tiles, whose centres show the colours.
        Checkerboard board = new Checkerboard();
        board.info.Int1 = 4;
        board.info.boolPar.First(b => b?.Description == LanguageItem.Random).Value = true;
        using (Bitmap src = Photo())
        using (Bitmap dst = board.Apply(src))
            Assert.True(Enumerable.Range(0, 12).Select(i => dst.GetPixel(15 + 30 * (i % 4), 15 + 30 * (i / 4))).Distinct().Count() > 2);
    }

    [Fact]
    public void ClipArtGroupsKeepEveryItemOfTheirFont()
    {
        // Fonts of one item are groups of their own.
        List<List<ClipArtItem>> groups = ClipArtLight.GetGroupedItems();
        List<ClipArtItem> clipArt = new List<ClipArtItem> { groups[0][0], groups[1][0], groups[2][0], groups[2][1] };
        foreach (Filter filter in new Filter[] { new ClipArtBackground(), new ValentineStripes() })
        {
            filter.SetClipArtItems(clipArt, 0);
            filter.info.List1 = 1;
            filter.info.Color1 = Color.Black;
            using (Bitmap src = Photo())
            using (Bitmap dst = filter.Apply(src))
                Assert.Contains(Color.Black.ToArgb(), Colours(dst));
        }
    }

    [Fact]
    public void SphereDistortionChangesTheImage()
    {
        Sphere sphere = new Sphere();
        using (Bitmap src = Photo())
        using (Bitmap weak = sphere.Apply(src))
        {
            sphere.info.Int1 = 3;
            using (Bitmap strong = sphere.Apply(src))
                Assert.False(FilterTests.SamePixels(weak, strong));
        }
    }

    [Fact]
    public void VectorThresholdCurvedBoxCurvesTheTrace()
    {
        VectorThreshold filter = (VectorThreshold)new FilterCollection().GetFilter(EffectType.PopArtWillyBrandt);
        filter.info.boolPar.First(b => b?.Description == LanguageItem.curved).Value = true;
        filter.info.boolPar.First(b => b?.Description == LanguageItem.invert).Value = false;
        filter.VectorSettings(false);
        Assert.True(filter.vectorize.Curve);
        Assert.False(filter.info.Bool1);
    }

    [Fact]
    public void TripleElvisRandomWidthKeepsTheColours()
    {
        TripleElvis elvis = (TripleElvis)new FilterCollection().GetFilter(EffectType.TripleElvis);
        elvis.info.boolPar.First(b => b?.Description == LanguageItem.RandomizeWidth).Value = true;
        using (Bitmap src = Photo())
        using (Bitmap dst = elvis.Apply(src))
            Assert.Contains(Colours(dst), c => Color.FromArgb(c).R != Color.FromArgb(c).B);
    }

    [Fact]
    public void Despeckle2RemovesSpecksOfItsSize()
    {
        using (Bitmap src = CanvasEffectTests.Filled(8, 8, Color.Black))
        {
            for (int i = 0; i < 4; i++) src.SetPixel(3 + i % 2, 3 + i / 2, Color.White);
            Despeckle2 filter = new Despeckle2();
            filter.info.Int1 = 2;
            using (Bitmap dst = filter.Apply(src))
                Assert.Equal(new[] { Color.Black.ToArgb() }, Colours(dst));
        }
    }

    [Fact]
    public void ShatterLayersLieWhereTheirPictureIsInEveryDirection()
    {
        // Every pixel has its own colour; unscattered blocks are exported as layers cut from the picture.
        using (Bitmap src = new Bitmap(120, 120))
        {
            for (int y = 0; y < 120; y++)
                for (int x = 0; x < 120; x++) src.SetPixel(x, y, Color.FromArgb(2 * x, 2 * y, 0));
            Shatter shatter = (Shatter)new FilterCollection().GetFilter(EffectType.Shatter);
            shatter.info.Int1 = 10;
            shatter.info.Bool2 = false;
            shatter.info.ExportAsLayers = true;
            shatter.ExportLayers(true);
            for (int direction = 0; direction < 4; direction++)
            {
                shatter.info.List1 = direction;
                shatter.Apply(src).Dispose();
                List<LayerInfo> layers = shatter.GetLayerInfo(0);
                Assert.NotEmpty(layers);
                // The grid runs one block past the picture; blocks outside it are left out.
                foreach (LayerInfo layer in layers.Where(l => new Rectangle(0, 0, 120, 120).Contains(Rectangle.Round(l.Selection))))
                {
                    Rectangle r = Rectangle.Round(layer.Selection);
                    Assert.Equal(src.GetPixel(r.X, r.Y), layer.bm.GetPixel(0, 0));
                    Assert.Equal(src.GetPixel(r.Right - 1, r.Bottom - 1), layer.bm.GetPixel(r.Width - 1, r.Height - 1));
                }
            }
        }
    }
}
