/*
 * Paints a grid of shapes, full-picture bands or clip art into a rectangle, which can be clipped
 * to a path. Draw sets the clipping and smoothing, paints the background and builds one or two
 * fill brushes. It hands them to DrawShapes, which builds a path per grid cell, or to DrawPattern
 * for bands. Each grid path goes through the inherited DrawPath for shadow, 3D, outline and fill,
 * then through brushPen for the border. Settings come from Init, from the '#' presets through
 * OpenCSV, from SetXML or from RandomValues, and the grid values live in info slots read through
 * the properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// One shape (Shape1, or Count 1), a grid of Count shapes per row, a full-picture pattern
    /// (stripes, rays, rings, nested squares) or, for ClipArt1 with clip art items, clip art.
    /// Colour 1 fills the shapes and the even bands, colour 2 every second shape or band when
    /// Alternating (and the 3D side), colour 3 the background; gradients and images can replace them.
    /// </summary>
    public class Shape : OutlineEffect
    {
        /// <summary>
        /// Init sets this same default again.
        /// </summary>
        public ShapeType shapeType = ShapeType.Star5_1;
        // The presets and stored '#' texts keep the position in this list: do not reorder it.
        public ShapeType[] SHAPE_TYPE = {
            ShapeType.Ellipse, ShapeType.Rectangle, ShapeType.TriangleBottom, ShapeType.RightTriangleBottom, ShapeType.Rhombus,
            ShapeType.Pentagon, ShapeType.Hexagon, ShapeType.Octagon, ShapeType.Capsule, ShapeType.RoundedRectangle1,
            ShapeType.RoundedRectangle3, ShapeType.RoundedRectangle5, ShapeType.Star5_1, ShapeType.Star6, ShapeType.Star8,
            ShapeType.Stripes1, ShapeType.Rays1, ShapeType.InsideCircles2, ShapeType.InsideSquares,
            ShapeType.RoundedRectangle2, ShapeType.RoundedRectangle4, ShapeType.Pacman, ShapeType.Crown1, ShapeType.Crown2,
            ShapeType.Dart, ShapeType.Kite, ShapeType.Lightning, ShapeType.SandGlass, ShapeType.ArrowRight, ShapeType.ArrowRightLeft,
            ShapeType.ArrowQuad, ShapeType.ArrowNotched, ShapeType.ArrowPentagon, ShapeType.ArrowChevron, ShapeType.Banner1,
            ShapeType.Banner2, ShapeType.Spiral1, ShapeType.Spiral2, ShapeType.Spiral3, ShapeType.Spiral4,
            ShapeType.Cross1, ShapeType.Cross2, ShapeType.Cross3, ShapeType.Cross4, ShapeType.Cross5, ShapeType.Cross6, ShapeType.Cross7,
            ShapeType.Cross8, ShapeType.XFactor, ShapeType.BlockCross6_1, ShapeType.BlockCross6_2, ShapeType.BlockCross8_1,
            ShapeType.BlockCross8_2, ShapeType.BlockCross16_1, ShapeType.BlockCross16_2, ShapeType.BlockCross24_1, ShapeType.BlockCross24_2,
            ShapeType.BlockCross32_1, ShapeType.BlockCross32_2, ShapeType.Star3_1, ShapeType.Star3_2, ShapeType.Star4_1, ShapeType.Star4_2,
            ShapeType.Star5_2, ShapeType.Star6_Alternating, ShapeType.Star7_1, ShapeType.Star7_2, ShapeType.Star8_Alternating,
            ShapeType.Star16_1, ShapeType.Star16_2, ShapeType.Star16_Alternating, ShapeType.Star24_1, ShapeType.Star24_2,
            ShapeType.Star24_Alternating, ShapeType.Star32_1, ShapeType.Star32_2, ShapeType.Star32_Alternating, ShapeType.Squares3,
            ShapeType.Block1, ShapeType.Block2, ShapeType.Block3, ShapeType.Block4, ShapeType.Block5, ShapeType.Block6, ShapeType.Block7,
            ShapeType.Block8, ShapeType.Block9, ShapeType.Block10
        };
        /// <summary>
        /// Draws the border. Init and the copy constructor dispose it before replacing it.
        /// </summary>
        public BrushPen brushPen = new BrushPen(Color.Black, Color.White, 2f, false);
        /// <summary>
        /// These replace colours 1, 2 and 3 when the matching useGradient flag is on.
        /// </summary>
        public MCGradient mcGradient1 = new MCGradient(), mcGradient2 = new MCGradient(), mcGradient3 = new MCGradient();
        /// <summary>
        /// SetClipArtItems sets this list and copies share it, so the items are never copied.
        /// </summary>
        public List<ClipArtItem> clipArtItems;
        private bool curve, flipX, flipY, useGradient1, useGradient2, useGradient3, useImage1, useImage2;
        /// <summary>
        /// The raw stored index; the ClipArtIndex getter clamps it to the list.
        /// </summary>
        private int clipArtIndex;
        private string image1Name = "", image2Name = "";
        /// <summary>
        /// Bitmaps owned by this object and disposed by Dispose and LoadImage.
        /// </summary>
        private Bitmap image1, image2;
        /// <summary>
        /// Holds the border width from before ScaleFilter so that ScaleBack can restore it.
        /// </summary>
        private float orgBorderWidth;

        // Fields of the '#' text (OpenCSV); the trailing ones may be left out:
        // type index # count # width # height # angle # border width # dash style # opacity # curve # alternating # antialias #
        // colour 1 # colour 2 # colour 3 # border colour # gap colour # background # fill # fill out # border # shift #
        // use gradient 1..3 # gradient 1..3 (MCGradient texts) # clip art index # 3D x # 3D y # 3D # shadow x # shadow y #
        // shadow opacity # shadow # shadow colour. Presets 40-41 are CocaCola2's frame, 42-45 the Whisky posters'.
        private static readonly string[] preset = {
            "0#12#70#70#0#0#0#100#F#F#T#220,20,60#220,20,60#255#0#255#T#T#T#F#T",
            "1#8#100#100#0#0#0#100#F#T#T#0#255#255#0#255#T#T#T#F#F",
            "12#8#80#80#0#0#0#100#F#F#T#255,215,0#255,215,0#0,0,128#0#255#T#T#T#F#T",
            "15#10#100#100#0#0#0#100#F#T#T#255,0,0#255#255#0#255#T#T#T#F#F",
            "15#16#100#100#45#0#0#100#F#T#T#0#255,255,0#255#0#255#T#T#T#F#F",
            "15#12#100#100#90#0#0#100#F#T#T#0,102,204#255#255#0#255#T#T#T#F#F",
            "16#16#100#100#0#0#0#100#F#T#T#255,69,0#255,215,0#255#0#255#T#T#T#F#F",
            "16#24#100#100#0#0#0#100#F#F#T#255,0,0#255#255#0#255#T#T#T#F#F",
            "17#10#100#100#0#0#0#100#F#T#T#0#255#255#0#255#T#T#T#F#F",
            "17#6#100#100#0#0#0#100#F#T#T#255,0,0#0,0,255#255#0#255#T#T#T#F#F",
            "18#12#100#100#0#0#0#100#F#T#T#0,128,0#255,255,0#255#0#255#T#T#T#F#F",
            "18#8#100#100#45#0#0#100#F#T#T#128,0,128#255,192,203#255#0#255#T#T#T#F#F",
            "6#12#100#100#0#1#0#100#F#T#T#255,204,0#255,153,0#80,40,0#80,40,0#255#T#T#T#T#T",
            "4#10#100#100#0#0#0#100#F#T#T#255,0,0#255#0#0#255#T#T#T#F#F",
            "13#8#80#80#0#0#0#100#F#T#T#0,56,168#255#173,216,230#0#255#T#T#T#F#T",
            "2#10#90#90#0#0#0#100#F#T#T#0,128,128#255,127,80#255#0#255#T#T#T#F#F",
            "8#8#90#50#45#0#0#100#F#F#T#255,105,180#255#255#0#255#T#T#T#F#T",
            "22#6#80#80#0#0#0#100#F#F#T#255,215,0#255#128,0,0#0#255#T#T#T#F#T",
            "26#8#70#90#0#0#0#100#F#F#T#255,255,0#255#0#0#255#T#T#T#F#T",
            "28#6#80#60#0#0#0#100#F#T#T#0,128,0#255,0,0#255#0#255#T#T#T#F#F",
            "36#6#90#90#0#0#0#100#F#F#T#0#255#255#0#255#T#T#T#F#F",
            "40#8#80#80#0#0#0#100#F#F#T#255,0,0#255#255#0#255#T#T#T#F#F",
            "48#10#80#80#0#0#0#100#F#T#T#0,0,255#255,0,0#255#0#255#T#T#T#F#F",
            "53#4#90#90#0#0#0#100#F#F#T#255,140,0#255#255,250,205#0#255#T#T#T#F#F",
            "61#10#80#80#0#0#0#100#F#F#T#255#255#0,0,64#0#255#T#T#T#F#T",
            "64#6#90#90#0#0#0#100#F#T#T#255,0,255#0,255,255#0#0#255#T#T#T#F#F",
            "68#4#90#90#0#0#0#100#F#F#T#255,223,0#255#255,69,0#0#255#T#T#T#F#F",
            "77#8#90#90#0#0#0#100#F#T#T#0#255,0,0#255#0#255#T#T#T#F#F",
            "78#6#90#90#0#0#0#100#F#T#T#0,0,255#255,255,0#255#0#255#T#T#T#F#F",
            "84#8#90#90#0#0#0#100#F#F#T#34,139,34#255#255#0#255#T#T#T#F#F",
            "0#10#80#80#0#2#0#100#F#F#T#255#255#0#255,0,0#255#T#F#T#T#T",
            "1#10#60#60#45#0#0#100#F#F#T#255,0,0#255#255#0#255#T#T#T#F#T",
            "9#6#85#85#0#2#0#100#F#T#T#255,192,203#173,216,230#255#0#255#T#T#T#T#F",
            "0#1#100#100#0#0#0#100#F#F#T#255,0,0#255#255#0#255#F#T#F#F#F",
            "12#1#100#100#0#0#0#100#F#F#T#255,215,0#255#255#0#255#F#T#F#F#F",
            "13#1#100#100#0#0#0#100#F#F#T#0,56,168#255#255#0#255#F#T#F#F#F",
            "21#8#80#80#0#0#0#100#F#F#T#255,255,0#255#0#0#255#T#T#T#F#T",
            "24#8#80#80#90#0#0#100#F#T#T#255,0,0#0,0,255#255#0#255#T#T#T#F#F",
            "34#5#90#60#0#0#0#100#F#T#T#128,0,0#0,0,128#255,248,220#0#255#T#T#T#F#F",
            "0#1#80#80#0#0#0#100#F#F#T#255,0,0#128,0,0#255#0#255#F#T#F#F#F#F#F#F####0#15#15#T",
            "10#1#100#100#0#0#0#100#F#F#T#14,54,20#90,132,90#90,132,90#0#255#T#T#F#F#F",
            "9#1#88#86#0#0#0#100#F#F#T#255#255#255#0#255#F#T#F#F#F",
            "12#1#100#100#0#2#0#100#F#F#T#255,215,0#255,0,0#255#255,0,0#255#F#T#F#T#F",
            "16#24#100#100#0#0#0#100#F#F#T#26,32,154#255#255#0#255#F#T#F#F#F",
            "15#24#100#100#45#0#0#100#F#F#T#128,0,128#255#255#0#255#F#T#F#F#F",
            "68#1#100#100#0#2#0#100#F#F#T#255,128,0#255,255,0#255#255,0,0#255#F#T#F#T#F"
        };

        /// <summary>
        /// EffectType.Shape draws patterns, starting with a Count of 8.
        /// </summary>
        public Shape() : this(EffectType.Shape) { }

        /// <summary>
        /// Shape and Shape2 draw patterns, Shape1 a single shape, ClipArt1 clip art.
        /// </summary>
        public Shape(EffectType effectType)
        {
            // Must come before Init, because Init reads effectType through SingleShape to pick the
            // default Count.
            this.effectType = effectType;
            Init();
        }

        /// <summary>
        /// Init gives fresh defaults and its own pen, then every setting is overwritten from the
        /// source. Bitmaps are cloned and gradients are copied through the GradientColor setters.
        /// The clip art list is shared.
        /// </summary>
        public Shape(Shape shape)
        {
            effectType = shape.effectType;
            Init();
            info = shape.info.Clone();
            CopyOutline(shape);
            shapeType = shape.shapeType;
            curve = shape.curve; flipX = shape.flipX; flipY = shape.flipY;
            useGradient1 = shape.useGradient1; useGradient2 = shape.useGradient2; useGradient3 = shape.useGradient3;
            GradientColor1 = shape.mcGradient1; GradientColor2 = shape.mcGradient2; GradientColor3 = shape.mcGradient3;
            image1Name = shape.image1Name; image2Name = shape.image2Name;
            if (shape.image1 != null) image1 = (Bitmap)shape.image1.Clone();
            if (shape.image2 != null) image2 = (Bitmap)shape.image2.Clone();
            useImage1 = shape.useImage1; useImage2 = shape.useImage2;
            clipArtItems = shape.clipArtItems; clipArtIndex = shape.clipArtIndex;
            brushPen.Dispose();
            brushPen = shape.brushPen.Clone();
        }

        public override void Init()
        {
            // The parameter order fills the info slots that the properties read: Int1 to Int4 are
            // Count, Width, Height and Angle. Bool1 to Bool7 are Background, Border, Fill,
            // FillOut, Antialias, Shift and Alternating.
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_Count, SingleShape ? 1 : 8, 0, 5000, LanguageItem.Count),
                new IntParameter(LanguageItem.DESC_Width, 80, 0, 100, LanguageItem.Width, "%"),
                new IntParameter(LanguageItem.DESC_Height, 80, 0, 100, LanguageItem.Height, "%"),
                new IntParameter(LanguageItem.DESC_Angle, 0, 0, 360, LanguageItem.Angle, "°"),
                new BoolParameter(LanguageItem.Null, true, LanguageItem.Background),
                new BoolParameter(LanguageItem.Null, false, LanguageItem.Border),
                new BoolParameter(LanguageItem.DESC_Fill, true, LanguageItem.Fill),
                new BoolParameter(LanguageItem.Null, true, LanguageItem.FillOut),
                new BoolParameter(LanguageItem.DESC_Antialias, true, LanguageItem.Antialias),
                new BoolParameter(LanguageItem.DESC_Shift, false, LanguageItem.Shift),
                new BoolParameter(LanguageItem.DESC_Alternating, true, LanguageItem.Alternating),
                new ColorParameter(Color.Red, LanguageItem.Color1),
                new ColorParameter(Color.Yellow, LanguageItem.Color2),
                new ColorParameter(Color.White, LanguageItem.Color3));
            // Resets the outline, shadow, 3D and opacity state as well as the fields below. Image
            // names and bitmaps are not reset here.
            InitOutline();
            shapeType = ShapeType.Star5_1;
            curve = flipX = flipY = useGradient1 = useGradient2 = useGradient3 = useImage1 = useImage2 = false;
            clipArtIndex = 0;
            brushPen.Dispose();
            brushPen = new BrushPen(Color.Black, Color.White, 2f, false);
            mcGradient1.Init(); mcGradient2.Init(); mcGradient3.Init();
        }

        /// <summary>
        /// The copy constructor does the deep copy, and the inherited Clone then receives the new
        /// object.
        /// </summary>
        public override IFilter Clone() { return Clone(new Shape(this)); }

        public override void Dispose()
        {
            brushPen.Dispose();
            mcGradient1.Dispose(); mcGradient2.Dispose(); mcGradient3.Dispose();
            Utility.DisposeImage(ref image1);
            Utility.DisposeImage(ref image2);
        }

        #region Properties
        public ShapeType Type { get => shapeType; set => shapeType = value; }
        /// <summary>The position of Type in SHAPE_TYPE (0 for a type not in it).</summary>
        public int ShapeTypeIndex
        {
            // IndexOf returns -1 for a type not in the list, so that case reads as 0.
            get => Math.Max(0, Array.IndexOf(SHAPE_TYPE, shapeType));
            // An index out of range is clamped, so -5 picks Ellipse and 999 picks the last entry.
            set => shapeType = SHAPE_TYPE[Utility.Clamp(value, 0, SHAPE_TYPE.Length - 1)];
        }
        public bool SingleShape => effectType == EffectType.Shape1;
        /// <summary>
        /// ClipArt1 alone is not enough: without any items, the shape type is drawn instead.
        /// </summary>
        public bool ClipArt => effectType == EffectType.ClipArt1 && clipArtItems != null && clipArtItems.Count > 0;
        public int ClipArtIndex
        {
            // With a list, the stored index is kept within the list. An empty list gives
            // Min(index, -1) and then Max 0, so the result is 0.
            get => clipArtItems == null ? clipArtIndex : Math.Max(0, Math.Min(clipArtIndex, clipArtItems.Count - 1));
            set => clipArtIndex = Math.Max(0, value);
        }
        /// <summary>
        /// These properties read and write the info slots, so presets and parameters that change
        /// info change them too.
        /// </summary>
        public int Count { get => info.Int1; set => info.Int1 = value; }
        public int Width { get => info.Int2; set => info.Int2 = value; }
        public int Height { get => info.Int3; set => info.Int3 = value; }
        public int Angle { get => info.Int4; set => info.Int4 = value; }
        public bool Background { get => info.Bool1; set => info.Bool1 = value; }
        public bool Border { get => info.Bool2; set => info.Bool2 = value; }
        public bool Fill { get => info.Bool3; set => info.Bool3 = value; }
        public bool FillOut { get => info.Bool4; set => info.Bool4 = value; }
        public bool Antialias { get => info.Bool5; set => info.Bool5 = value; }
        public bool Shift { get => info.Bool6; set => info.Bool6 = value; }
        public bool Alternating { get => info.Bool7; set => info.Bool7 = value; }
        public bool Curve { get => curve; set => curve = value; }
        public bool FlipX { get => flipX; set => flipX = value; }
        public bool FlipY { get => flipY; set => flipY = value; }
        /// <summary>
        /// ScaleFilter multiplies this in place and ScaleBack restores it.
        /// </summary>
        public float BorderWidth { get => brushPen.Width; set => brushPen.Width = value; }
        /// <summary>
        /// The alpha of the colour passed in is replaced by the current opacity: at 50 the stored
        /// alpha is 127. OpenCSV therefore sets Opacity before the border and gap colours.
        /// </summary>
        public Color BorderColor { get => brushPen.Color; set => brushPen.Color = Color.FromArgb(opacity * 255 / 100, value); }
        public Color GapColor { get => brushPen.GapColor; set => brushPen.GapColor = Color.FromArgb(opacity * 255 / 100, value); }
        public bool UseGradient1 { get => useGradient1; set => useGradient1 = value; }
        public bool UseGradient2 { get => useGradient2; set => useGradient2 = value; }
        public bool UseGradient3 { get => useGradient3; set => useGradient3 = value; }
        public bool UseImage1 { get => useImage1; set => useImage1 = value; }
        public bool UseImage2 { get => useImage2; set => useImage2 = value; }
        // The gradients are copied, so the caller's gradient stays its own.
        public MCGradient GradientColor1 { get => mcGradient1; set { mcGradient1.Dispose(); mcGradient1 = new MCGradient(value); } }
        public MCGradient GradientColor2 { get => mcGradient2; set { mcGradient2.Dispose(); mcGradient2 = new MCGradient(value); } }
        public MCGradient GradientColor3 { get => mcGradient3; set { mcGradient3.Dispose(); mcGradient3 = new MCGradient(value); } }
        /// <summary>A picture file that fills like colour 1; a file that loads also turns UseImage1 on.</summary>
        public string Image1 { get => image1Name; set => LoadImage(value, ref image1, ref image1Name, ref useImage1); }
        public string Image2 { get => image2Name; set => LoadImage(value, ref image2, ref image2Name, ref useImage2); }

        /// <summary>
        /// The opacity also goes to the border pen and the gradients.
        /// </summary>
        public override int Opacity
        {
            get => opacity;
            set
            {
                // The base setter clamps first, so the pen and gradients receive the clamped
                // value.
                base.Opacity = value;
                brushPen.Opacity = opacity;
                mcGradient1.Opacity = mcGradient2.Opacity = mcGradient3.Opacity = opacity;
            }
        }
        #endregion

        /// <summary>
        /// The old bitmap is disposed first. An invalid string leaves no image, an empty name and
        /// the use flag off.
        /// </summary>
        private static void LoadImage(string file, ref Bitmap image, ref string name, ref bool use)
        {
            Utility.DisposeImage(ref image);
            image = Utility.ValidString(file) ? MyImage.FromFile(file) : null;
            name = image != null ? file : "";
            use = image != null;
        }

        public override void SetClipArtItems(List<ClipArtItem> clipArtItems, int index)
        {
            // The index argument is not used, and the list is kept by reference.
            this.clipArtItems = clipArtItems;
        }

        #region Presets and saving
        public override int PresetCount() { return preset.Length; }
        /// <summary>
        /// Loads the preset text at that index, replacing all current settings.
        /// </summary>
        public override void OpenCSV(int index) { OpenCSV(preset[index]); }

        /// <summary>
        /// Reads the '#' text described at preset; empty or missing fields keep the defaults.
        /// </summary>
        public override void OpenCSV(string file)
        {
            // Init runs first, so every default below is an Init value rather than a previous
            // setting. Next returns an empty string past the end, so trailing fields may be left
            // out. For example, preset 39 reads type 0 (Ellipse), count 1, 80 by 80 percent, and
            // three empty gradient fields that keep Init's gradients. It then reads clip art 0, 3D
            // offsets 15 and 15, and 3D on, while the absent shadow fields keep their defaults.
            if (!Utility.ValidString(file)) return;
            try
            {
                Init();
                string[] f = file.Split('#');
                int k = 0;
                string Next() => k < f.Length ? f[k++] : "";
                // int.Parse throws on text that is not a number. The catch below then reports the
                // error and keeps the fields read so far, while the rest keep Init's values.
                int I(int d) { string s = Next(); return s.Length > 0 ? int.Parse(s) : d; }
                bool B(bool d) { string s = Next(); return s.Length > 0 ? char.ToUpperInvariant(s[0]) == 'T' : d; }
                Color C(Color d) { string s = Next(); return s.Length > 0 ? FilterIO.StringToColor(s) : d; }
                void G(MCGradient g) { string s = Next(); if (s.Length > 0) g.OpenCSV(s); }

                // The order of these calls is the field order of the text, so adding a field means
                // adding it at the end. Only ShapeTypeIndex is clamped; Count, Width, Height and
                // Angle are stored as given.
                ShapeTypeIndex = I(ShapeTypeIndex); Count = I(Count); Width = I(Width); Height = I(Height); Angle = I(Angle);
                // The width is read as a whole number. Dash style 0 is DashStyle.Solid. Opacity is
                // set here so that the border and gap colours read later take its alpha.
                BorderWidth = I((int)BorderWidth); brushPen.pen.DashStyle = (DashStyle)I(0); Opacity = I(100);
                Curve = B(false); Alternating = B(Alternating); Antialias = B(Antialias);
                Color1 = C(Color1); Color2 = C(Color2); Color3 = C(Color3); BorderColor = C(BorderColor); GapColor = C(GapColor);
                Background = B(Background); Fill = B(Fill); FillOut = B(FillOut); Border = B(Border); Shift = B(Shift);
                UseGradient1 = B(false); UseGradient2 = B(false); UseGradient3 = B(false);
                // An empty gradient field leaves that gradient as Init made it.
                G(mcGradient1); G(mcGradient2); G(mcGradient3);
                // Negative clip art indexes become 0 through the property setter.
                ClipArtIndex = I(0); D3X = I(D3X); D3Y = I(D3Y); D3Effect = B(false);
                ShadowX = I(ShadowX); ShadowY = I(ShadowY); ShadowOpacity = I(ShadowOpacity); Shadow = B(false); ShadowColor = C(ShadowColor);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// What info does not hold: the type, pen, gradients, images, clip art index, outline and effects.
        /// </summary>
        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            // Everything below sits in a Shape element under the custom data, except the outline
            // and effects.
            XmlElement e = XML.GetElement(save, xmlDoc, xmlCustomData, "Shape");
            XML.SetEnum(save, xmlDoc, e, "ShapeType", ref shapeType);
            XML.SetBool(save, xmlDoc, e, "Curve", ref curve);
            XML.SetBool(save, xmlDoc, e, "FlipX", ref flipX);
            XML.SetBool(save, xmlDoc, e, "FlipY", ref flipY);
            XML.SetInt(save, xmlDoc, e, "ClipArtIndex", ref clipArtIndex);
            XML.SetBool(save, xmlDoc, e, "UseGradient1", ref useGradient1);
            XML.SetBool(save, xmlDoc, e, "UseGradient2", ref useGradient2);
            XML.SetBool(save, xmlDoc, e, "UseGradient3", ref useGradient3);
            XML.SetFilter(save, xmlDoc, e, "Gradient1", mcGradient1);
            XML.SetFilter(save, xmlDoc, e, "Gradient2", mcGradient2);
            XML.SetFilter(save, xmlDoc, e, "Gradient3", mcGradient3);
            // Copies are used because the Image1 and Image2 setters below overwrite the flags when
            // loading.
            bool use1 = useImage1, use2 = useImage2;
            XML.SetBool(save, xmlDoc, e, "UseImage1", ref use1);
            XML.SetBool(save, xmlDoc, e, "UseImage2", ref use2);
            XML.SetString(save, xmlDoc, e, "Image1", ref image1Name, "");
            XML.SetString(save, xmlDoc, e, "Image2", ref image2Name, "");
            brushPen.SetXML(save, xmlDoc, e, "Pen");
            // Receives the parent element, so Outline and Effects sit beside Shape rather than
            // inside it.
            OutlineXML(save, xmlDoc, xmlCustomData);
            // Loading continues: assigning the names reloads the bitmaps.
            if (save) return;
            Image1 = image1Name;
            Image2 = image2Name;
            // A flag stays on only if it was stored on and the file loaded. A stored true with a
            // missing file gives false, and a stored false with a loaded file also gives false.
            useImage1 &= use1;
            useImage2 &= use2;
        }
        #endregion

        #region Parameters and random values
        /// <summary>
        /// The parameter steps are the presets, so choosing a parameter replaces all settings with
        /// that preset.
        /// </summary>
        public override int GetParamCount() { return preset.Length; }
        public override void SetParam(int index) { OpenCSV(index); }
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            // Index 0 gives the effect's name followed by 1.
            return LP.Name(language, effectType) + " " + (index + 1);
        }

        public override void ScaleFilter(float aScale, int par1)
        {
            // The base call must come first, because it sets scale. A width of 4 at aScale 50
            // becomes 2. A second call before ScaleBack would record the already scaled width as
            // the original.
            base.ScaleFilter(aScale, par1);
            orgBorderWidth = BorderWidth;
            BorderWidth *= scale;
        }

        public override void ScaleBack()
        {
            base.ScaleBack();
            BorderWidth = orgBorderWidth;
        }

        /// <summary>
        /// Gradients get new colours only when used. The outline rings get independent random
        /// colours, not alternating ones.
        /// </summary>
        public override void RandomColors()
        {
            Color1 = ColorSpace.PMS.RandomColor(rand);
            Color2 = ColorSpace.PMS.RandomColor(rand);
            Color3 = ColorSpace.PMS.RandomColor(rand);
            BorderColor = ColorSpace.PMS.RandomColor(rand);
            if (useGradient1) mcGradient1.RandomColors();
            if (useGradient2) mcGradient2.RandomColors();
            if (useGradient3) mcGradient3.RandomColors();
            RandomColors(false);
        }

        /// <summary>
        /// Uses Settings.EFFECT_BROWSER_IMG_SIZE as w.
        /// </summary>
        public override void RandomValues() { RandomValues(true, Settings.EFFECT_BROWSER_IMG_SIZE); }
        public void RandomValues(int w) { RandomValues(true, w); }

        /// <summary>
        /// Random style and colours; all also picks the shape (a single shape for Shape1) or the
        /// clip art. The border stays thinner than a hundredth of w.
        /// </summary>
        public void RandomValues(bool all, int w)
        {
            // With clip art, only the item changes. For Shape1, the loop keeps drawing until
            // ShapeProvider accepts the type as a shape, which rules out the band patterns.
            if (all && ClipArt) ClipArtIndex = Utility.Rand(rand, clipArtItems.Count);
            else if (all)
                do ShapeTypeIndex = Utility.Rand(rand, SHAPE_TYPE.Length); while (SingleShape && !ShapeProvider.IsShape(shapeType));
            Count = SingleShape ? 1 : Utility.Rand(rand, 2, 19);
            Width = Utility.Rand(rand, 50, 51);
            // Height gets its own random value only when the first draw is 0; otherwise it copies
            // Width.
            Height = Utility.Rand(rand, 3) == 0 ? Utility.Rand(rand, 50, 51) : Width;
            // The angle is either 0 or a multiple of 45.
            Angle = Utility.Rand(rand, 2) == 0 ? 0 : Utility.Rand(rand, 8) * 45;
            Curve = Utility.Rand(rand, 4) == 0;
            Alternating = Utility.Rand(rand, 2) == 0;
            Shift = Utility.Rand(rand, 2) == 0;
            // Patterns always get a background; only a single shape may go without one.
            Background = !SingleShape || Utility.Rand(rand, 2) == 0;
            Border = Utility.Rand(rand, 2) == 0;
            // w / 100 is integer division held to at least 1, so w 250 gives 2 and w 50 gives 1.
            // The width is 1 plus a random value below that, or 0 when there is no border.
            BorderWidth = Border ? 1 + Utility.Rand(rand, Math.Max(1, w / 100)) : 0;
            // A shape without a border is always filled, so it never disappears.
            Fill = !Border || Utility.Rand(rand, 4) != 0;
            FillOut = true;
            // Everything is switched off before RandomColors, so that call skips the gradients.
            UseGradient1 = UseGradient2 = UseGradient3 = UseImage1 = UseImage2 = false;
            RandomColors();
        }
        #endregion

        #region Drawing
        public override Bitmap Apply(Bitmap srcImg)
        {
            // The drawing goes onto a copy, and ApplyBrush receives both the source and the copy.
            Bitmap dst = (Bitmap)srcImg.Clone();
            using (Graphics g = Graphics.FromImage(dst)) Draw(g, new RectangleF(0, 0, dst.Width, dst.Height));
            return ApplyBrush(srcImg, dst);
        }

        /// <summary>
        /// The pattern on a new transparent image of the rectangle's size (BrushPen's pattern fill).
        /// </summary>
        public Bitmap Apply(Rectangle rect)
        {
            // A width or height of 0 is raised to 1, so a bitmap is always created.
            Bitmap dst = MyImage.NewImage(Math.Max(1, rect.Width), Math.Max(1, rect.Height));
            using (Graphics g = Graphics.FromImage(dst)) Draw(g, new RectangleF(0, 0, dst.Width, dst.Height));
            return dst;
        }

        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            // The state is saved so that the clip and smoothing set below are undone in finally,
            // even when drawing throws. rotationAngle is not used here; Angle turns the drawing
            // instead.
            GraphicsState state = g.Save();
            Brush brush1 = null, brush2 = null;
            try
            {
                // Shape1 always draws one shape, whatever Count says.
                int n = SingleShape ? 1 : Count;
                // Decides whether the grid or the band pattern is drawn.
                bool shapes = ClipArt || ShapeProvider.IsShape(shapeType);
                // Only a single shape may reach out of the rectangle (with its shadow or outline).
                if (n > 1 || !shapes) g.SetClip(layoutRectangle, CombineMode.Intersect);
                // Combines with the rectangle clip, so drawing stays inside both.
                if (layoutGraphicsPath != null) g.SetClip(layoutGraphicsPath, CombineMode.Intersect);
                g.SmoothingMode = Antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                // The background takes gradient 3 or colour 3 but never an image, and it is
                // painted before everything else.
                if (Background)
                    using (Brush brush3 = GetBrush(useGradient3 ? mcGradient3 : null, null, Color3, layoutRectangle))
                        g.FillRectangle(brush3, layoutRectangle);
                brush1 = GetBrush(useGradient1 ? mcGradient1 : null, useImage1 ? image1 : null, Color1, layoutRectangle);
                // Without Alternating, brush2 stays null: DrawShapes then uses brush1 everywhere
                // and DrawPattern skips odd bands.
                if (Alternating) brush2 = GetBrush(useGradient2 ? mcGradient2 : null, useImage2 ? image2 : null, Color2, layoutRectangle);
                // A count of 0 or less paints only the background; the finally block still runs.
                if (n <= 0) return;
                if (shapes) DrawShapes(g, layoutRectangle, n, brush1, brush2);
                else DrawPattern(g, layoutRectangle, n, brush1, brush2);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            finally
            {
                if (brush1 != null) brush1.Dispose();
                if (brush2 != null) brush2.Dispose();
                g.Restore(state);
            }
        }

        private Brush GetBrush(MCGradient gradient, Bitmap image, Color color, RectangleF rect)
        {
            // An image takes precedence over a gradient, and a gradient over the solid colour. If
            // the gradient returns no brush, the solid colour is used. Only the solid colour
            // passes through Alpha here.
            if (image != null) return new TextureBrush(image);
            Brush brush = gradient != null ? gradient.GetGradientBrush(rect) : null;
            return brush ?? new SolidBrush(Alpha(color));
        }

        /// <summary>
        /// Rows of n square cells across the rectangle (one cell filling it when n is 1), each shape
        /// Width and Height percent of its cell. Shift moves every second row by half a cell; FillOut
        /// also draws the cells cut by the edges. Alternating paints a checkerboard with colour 2.
        /// </summary>
        private void DrawShapes(Graphics g, RectangleF r, int n, Brush brush1, Brush brush2)
        {
            // Cells are square, cw wide, except when n is 1. For a 400 by 300 rectangle with n 8,
            // cells are 50 by 50 and a shape at 80 percent is 40 by 40.
            float cw = n == 1 ? r.Width : r.Width / n, ch = n == 1 ? r.Height : cw;
            // With FillOut, a partial last row is drawn. At a height of 320, FillOut gives
            // Ceiling(6.4) = 7 rows; without it there are 6 rows, centred with 10 pixels above.
            int rows = n == 1 ? 1 : Math.Max(1, (int)(FillOut ? Math.Ceiling(r.Height / ch) : r.Height / ch));
            float top = FillOut ? r.Y : r.Y + (r.Height - rows * ch) / 2;
            float sw = cw * Width / 100f, sh = ch * Height / 100f;
            for (int j = 0; j < rows; j++)
            {
                bool shifted = Shift && n > 1 && j % 2 == 1;
                // Shifted rows with FillOut start at -1 so the left edge is filled, giving 9 cells
                // for n 8. Without FillOut they stop one cell short, giving 7 cells, so none
                // crosses the right edge.
                for (int i = shifted && FillOut ? -1 : 0; i < (shifted && !FillOut ? n - 1 : n); i++)
                {
                    // Each shape is centred in its cell: with cw 50 and sw 40, i 0 starts 5 pixels
                    // in, and a shifted row adds 25.
                    float x = r.X + i * cw + (shifted ? cw / 2 : 0) + (cw - sw) / 2, y = top + j * ch + (ch - sh) / 2;
                    using (GraphicsPath path = ClipArt
                        ? ShapeProvider.GetGraphicsPath(clipArtItems[ClipArtIndex].gp, x, y, sw, sh, Angle, flipX, flipY, false)
                        : ShapeProvider.GetGraphicsPath(shapeType, x, y, sw, sh, Angle, curve))
                    {
                        bool border = Border && BorderWidth > 0;
                        // A checkerboard of brushes. i is -1 only on odd rows, so i + j never goes
                        // negative.
                        Brush fill = brush2 != null && (i + j) % 2 != 0 ? brush2 : brush1;
                        // The fill is left out only when Fill is off and a border will be drawn.
                        // The 3D side uses colour 2, and autoSize for a 40 by 40 shape is 2.
                        DrawPath(g, path, Fill || !border ? fill : null, Color2, Math.Min(sw, sh) / 20);
                        // The border is drawn after DrawPath, so it sits on top of the outline and
                        // fill.
                        if (border) brushPen.DrawPath(g, path);
                    }
                }
            }
        }

        /// <summary>
        /// n bands over the whole rectangle, turned by Angle: stripes (horizontal at 0), rays from the
        /// centre, nested squares or nested ellipses. Odd bands take colour 2 when Alternating and are
        /// left out otherwise.
        /// </summary>
        private void DrawPattern(Graphics g, RectangleF r, int n, Brush brush1, Brush brush2)
        {
            PointF c = new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
            double a = Angle * Math.PI / 180;
            // across is the rectangle's extent at right angles to the stripes: the height at 0
            // degrees, the width at 90, and about 495 for 400 by 300 at 45. far, the sum of width
            // and height, is long enough for band ends and ray radii to reach every corner after
            // rotation.
            float across = (float)(Math.Abs(r.Width * Math.Sin(a)) + Math.Abs(r.Height * Math.Cos(a))), far = r.Width + r.Height;
            using (Matrix m = new Matrix())
            {
                // Every band is rotated about the centre by the same matrix.
                m.RotateAt(Angle, c);
                for (int i = 0; i < n; i++)
                {
                    Brush brush = i % 2 == 0 ? brush1 : brush2;
                    // Odd bands have no brush without Alternating and are left transparent.
                    if (brush == null) continue;
                    // f runs from 1 down towards 1/n: n 4 gives 1, 0.75, 0.5 and 0.25. Larger
                    // nested shapes are painted first, so smaller ones lie on top.
                    float f = 1 - (float)i / n;
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // Band i is across / n tall and starts i bands below the top edge of the
                        // span, so 300 pixels with n 10 gives 30-pixel stripes.
                        if (shapeType == ShapeType.Stripes1 || shapeType == ShapeType.Stripes2)
                            path.AddRectangle(new RectangleF(c.X - far, c.Y - across / 2 + i * across / n, 2 * far, across / n));
                        else if (shapeType == ShapeType.Rays1 || shapeType == ShapeType.Pie1)
                            path.AddPie(c.X - far, c.Y - far, 2 * far, 2 * far, i * 360f / n, 360f / n);
                        else if (shapeType == ShapeType.InsideSquares)
                            path.AddRectangle(new RectangleF(c.X - f * r.Width / 2, c.Y - f * r.Height / 2, f * r.Width, f * r.Height));
                        else
                            path.AddEllipse(c.X - f * r.Width / 2, c.Y - f * r.Height / 2, f * r.Width, f * r.Height);
                        path.Transform(m);
                        g.FillPath(brush, path);
                        // The border traces each band's own edge after its fill.
                        if (Border && BorderWidth > 0) brushPen.DrawPath(g, path);
                    }
                }
            }
        }
        #endregion
    }
}
