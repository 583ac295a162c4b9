/*
 * Paints a repeating multi-colour pattern onto an image. It first fills the area with Color3, then
 * draws either one of the whole-area layouts (rings, pie slices, rays, nested circles or squares,
 * a ring of circles, stripes) or a grid of cells each holding a ShapeProvider outline. Settings
 * come from Init, the copy constructor, the preset strings through OpenCSV, SetXML or
 * RandomValues, and Draw mostly reads the backing fields directly. Colours are taken from COLORS
 * in turn and wrap at colorcount. Opacity is stored as the alpha of COLORS, Color3 and the pen
 * colours, so setting Opacity rewrites all of them. ScaleFilter saves the border width and count
 * that ScaleBack restores, so the two calls come in pairs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace RenleZa
{
    public class MCShape : Filter
    {
        public static int MIN_COLORS = 2;
        /// <summary>
        /// Sizes COLORS and bounds every loop over it; OpenCSV also expects exactly this many
        /// colour fields at the front of a preset string.
        /// </summary>
        public static int MAX_COLORS = 20;
        /// <summary>
        /// Upper bound applied by the TotCount setter.
        /// </summary>
        public static int MAX_COUNT = 100;
        /// <summary>
        /// Value before Init runs; Squares1 is not in SHAPE_TYPE, so Method reports 0 for it.
        /// </summary>
        public ShapeType shapeType = ShapeType.Squares1;
        //
        int count;
        /// <summary>
        /// Number of COLORS entries used in turn; Draw restarts its colour index at 0 once it
        /// reaches this value, so 3 gives the order 0,1,2,0,1,...
        /// </summary>
        int colorcount;
        bool curve;
        int width;
        int height;
        int angle;
        bool border;
        bool fill;
        bool antialias;
        bool fillOut;
        bool background;
        /// <summary>
        /// Kept in step with angle by the Angle setter as negated radians; Draw reads it for
        /// AcentricCircles and JamesBond.
        /// </summary>
        double radangle = 0;
        /// <summary>
        /// When set, the grid layout offsets every other row by half a cell.
        /// </summary>
        bool shift = false;
        /// <summary>
        /// Saved by ScaleFilter and put back by ScaleBack.
        /// </summary>
        float orgBorderWidth;
        int orgCount;
        /// <summary>
        /// The first eight entries, AcentricCircles through Stripes1, are the whole-area layouts;
        /// RandomValues and its Method check treat indexes below 8 as those, so the order of this
        /// array matters.
        /// </summary>
        public ShapeType[] SHAPE_TYPE = new ShapeType[]{
            ShapeType.AcentricCircles, ShapeType.Pie1, ShapeType.Rays1, ShapeType.InsideCircles1, ShapeType.InsideCircles2, ShapeType.InsideSquares, ShapeType.JamesBond, ShapeType.Stripes1,
            ShapeType.Ellipse, ShapeType.Rectangle, ShapeType.TriangleBottom, ShapeType.RightTriangleBottom, ShapeType.Rhombus, ShapeType.Pentagon, ShapeType.Hexagon, ShapeType.Octagon,
            ShapeType.Capsule, ShapeType.RoundedRectangle1, ShapeType.RoundedRectangle2, ShapeType.RoundedRectangle3, ShapeType.RoundedRectangle4, ShapeType.RoundedRectangle5,
            ShapeType.Pacman, ShapeType.Crown1, ShapeType.Crown2, ShapeType.Dart, ShapeType.Kite, ShapeType.Lightning, ShapeType.SandGlass,
            ShapeType.ArrowRight, ShapeType.ArrowRightLeft, ShapeType.ArrowQuad, ShapeType.ArrowNotched, ShapeType.ArrowPentagon, ShapeType.ArrowChevron, ShapeType.Banner1, ShapeType.Banner2,
            ShapeType.Spiral1, ShapeType.Spiral2, ShapeType.Spiral3, ShapeType.Spiral4,
            ShapeType.Cross1, ShapeType.BlockCross6_1, ShapeType.BlockCross6_2, ShapeType.BlockCross8_1, ShapeType.BlockCross8_2, ShapeType.BlockCross16_1, ShapeType.BlockCross16_2, ShapeType.BlockCross24_1, ShapeType.BlockCross24_2, ShapeType.BlockCross32_1, ShapeType.BlockCross32_2,
            ShapeType.XFactor, ShapeType.Cross2, ShapeType.Cross3, ShapeType.Cross4, ShapeType.Cross5, ShapeType.Cross6, ShapeType.Cross7, ShapeType.Cross8,
            ShapeType.Star3_1, ShapeType.Star3_2, ShapeType.Star4_1, ShapeType.Star4_2, ShapeType.Star5_1, ShapeType.Star5_2,
            ShapeType.Star6, ShapeType.Star6_Alternating, ShapeType.Star7_1, ShapeType.Star7_2, ShapeType.Star8, ShapeType.Star8_Alternating,
            ShapeType.Star16_1, ShapeType.Star16_2, ShapeType.Star16_Alternating, ShapeType.Star24_1, ShapeType.Star24_2, ShapeType.Star24_Alternating, ShapeType.Star32_1, ShapeType.Star32_2, ShapeType.Star32_Alternating,
            ShapeType.Squares3,
            ShapeType.Block1, ShapeType.Block2, ShapeType.Block3, ShapeType.Block4, ShapeType.Block5, ShapeType.Block6, ShapeType.Block7, ShapeType.Block8, ShapeType.Block9, ShapeType.Block10
        };
        //
        public Color[] COLORS = new Color[MCShape.MAX_COLORS];
        /// <summary>
        /// Draws borders; its Width and Color back BorderWidth and BorderColor. Init and the copy
        /// constructor dispose it before replacing it.
        /// </summary>
        public BrushPen brushPen = new BrushPen(Color.Black, Color.White, 2f, false);
        //
        string[] preset = new string[] {
		@"248,102,19#244,98,173#32,143,255#206,207,18#255,0,0#255,255,0#154,103,20#100,100,150#205,233,146#97,46,147#0,128,0#218,161,239#191,174,5#142,160,4#233,186,178#53,99,252#123,166,123#233,138,100#228,179,14#107,140,235#24#18#65#65#False#11#0#100#3#0#False#False#255,255,255#187,178,5",      // 0 
		@"53,52,153#149,114,50#224,217,155#207,115,62#144,80,245#163,20,144#154,110,84#223,158,108#157,19,16#241,167,14#248,157,1#3,139,139#65,255,91#8,187,231#188,9,31#170,203,169#23,93,3#210,36,77#129,86,150#44,247,95#70#8#80#80#False#10#90#100#0#0#False#True#0,23,99#191,188,214", // 1 
		@"255,0,0#255,128,0#128,64,0#255,255,0#0,164,0#128,255,0#247,42,50#186,39,225#126,41,207#232,5,65#124,240,118#120,64,177#206,218,24#144,184,171#215,213,60#45,78,101#233,37,72#185,159,55#62,18,177#253,16,213#14#24#67#67#False#6#90#100#1#0#True#False#162,76,161#92,97,191", // 2 
		@"0,128,164#0,128,164#32,32,32#32,32,32#0,128,164#0,128,164#0,200,0#0,200,0#255,255,255#0,200,0#0,200,0#120,64,177#206,218,24#144,184,171#215,213,60#45,78,101#233,37,72#185,159,55#62,18,177#253,16,213#14#44#67#67#False#11#90#100#1#0#True#False#162,76,161#92,97,191", // 3
		@"255,255,255#255,255,255#255,0,0#255,255,255#255,255,255#0,128,0#255,255,255#255,255,255#255,255,0#255,255,255#255,255,255#0,128,255#206,218,24#144,184,171#215,213,60#45,78,101#233,37,72#185,159,55#62,18,177#253,16,213#14#46#67#67#False#12#90#100#1#0#True#False#162,76,161#92,97,191", // 4 
		@"142,155,255#0,53,155#156,51,255#255,255,0#255,0,0#255,128,255#158,204,56#255,255,128#135,94,38#255,128,0#255,255,0#255,0,0#255,49,156#192,192,192#255,49,156#0,0,255#190,1,0#255,128,0#255,202,0#96,96,96#14#20#65#70#True#20#90#100#0#0#False#False#170,41,1#187,33,247", // 5
		@"255,0,0#255,255,255#0,0,255#255,128,0#215,13,47#89,128,189#33,34,112#55,71,23#198,233,11#222,61,73#54,243,179#142,184,208#74,175,21#206,45,105#121,156,99#208,95,143#199,93,44#100,37,147#229,106,159#229,94,72#14#9#67#67#False#4#0#100#1#0#True#False#162,76,161#92,97,191", // 6 
		@"154,155,126#161,2,22#230,153,127#244,21,1#98,176,48#64,38,121#61,110,230#59,207,99#164,68,199#110,95,116#132,233,186#70,88,99#130,104,35#46,20,109#195,160,37#238,118,216#182,163,202#4,155,95#48,94,204#26,253,189#1#15#100#100#True#4#0#100#0#0#False#False#227,240,126#216,206,22", // 7 
		@"205,37,200#154,154,112#121,7,194#134,86,202#23,190,222#251,129,140#224,27,158#170,67,62#250,56,66#248,210,162#213,180,73#161,5,40#200,111,44#36,94,11#73,19,224#156,0,48#156,213,132#131,175,134#142,35,225#138,160,97#24#12#88#88#False#11#0#100#0#0#True#True#208,5,16#143,162,45", // 8 
		@"50,91,144#116,221,176#197,81,57#141,197,250#83,184,137#157,203,210#72,49,197#71,10,254#168,21,11#104,4,127#73,115,245#252,222,80#134,106,92#223,43,34#78,55,183#163,138,66#142,243,129#131,180,162#108,235,80#145,204,200#24#8#88#88#True#4#0#100#0#0#False#True#144,77,85#253,211,49" // 9 
        };
        /// <summary>
        /// Init sets a fixed baseline, then RandomValues with width 0 overwrites shape, counts,
        /// sizes, pen, background and colours, so a new instance starts random; Antialias and
        /// Opacity keep Init's values.
        /// </summary>
        public MCShape()
        {
            Init();
            RandomValues(0, false);
        }
        /// <summary>
        /// Init runs first so every field has a value, then each setting is copied through its
        /// property. Opacity is copied near the end so its setter re-applies the source's alpha to
        /// the copied colours, Color3 and the pen colours.
        /// </summary>
        public MCShape(MCShape mcShape)
        {
            Init();
            for (int i = 0; i < MAX_COLORS; i++)
                COLORS[i] = mcShape.COLORS[i];
            Type = mcShape.Type;
            TotCount = mcShape.TotCount;
            ColorCount = mcShape.ColorCount;
            Curve = mcShape.Curve;
            Width = mcShape.Width;
            Height = mcShape.Height;
            Angle = mcShape.Angle;
            Border = mcShape.Border;
            //
            brushPen.Dispose();
            // The cloned pen carries border width, border colour, gap colour and dash settings,
            // none of which is copied separately.
            brushPen = mcShape.brushPen.Clone();
            Fill = mcShape.Fill;
            Color3 = mcShape.Color3;
            Background = mcShape.Background;
            Antialias = mcShape.Antialias;
            FillOut = mcShape.FillOut;
            Opacity = mcShape.Opacity;
            Shift = mcShape.Shift;
        }
        /// <summary>
        /// Resets to a star grid with full opacity, antialiasing, a filled shape, a painted
        /// background and no border.
        /// </summary>
        public override void Init()
        {
            effectType = EffectType.MCShape;
            // The palette runs from red at index 0 to blue at 7, back to red at 14, then rises
            // again from 15, so any colour count picks neighbouring hues.
            COLORS[0] = COLORS[14] = Color.FromArgb(255, 0, 0);
            COLORS[1] = COLORS[13] = COLORS[15] = Color.FromArgb(255, 128, 0);
            COLORS[2] = COLORS[12] = COLORS[16] = Color.FromArgb(255, 255, 0);
            COLORS[3] = COLORS[11] = COLORS[17] = Color.FromArgb(128, 255, 0);
            COLORS[4] = COLORS[10] = COLORS[18] = Color.FromArgb(0, 255, 128);
            COLORS[5] = COLORS[9] = COLORS[19] = Color.FromArgb(0, 255, 255);
            COLORS[6] = COLORS[8] = Color.FromArgb(0, 128, 255);
            COLORS[7] = Color.FromArgb(0, 0, 255);
            Type = ShapeType.Star5_1;
            TotCount = 20;
            ColorCount = 4;
            Curve = false;
            Width = 100;
            Height = 100;
            Angle = 0;
            Border = false;
            //
            brushPen.Dispose();
            brushPen = new BrushPen(Color.Black, Color.White, 2f, false);
            Fill = true;
            Antialias = true;
            FillOut = true;
            // Set after the palette so the setter stamps full alpha onto the colours just
            // assigned.
            Opacity = 100;
            Background = true;
            shift = false;
            radangle = 0;
        }
        /// <summary>
        /// Copies through the copy constructor.
        /// </summary>
        public override IFilter Clone()
        {
            return new MCShape(this);
        }
        /// <summary>
        /// Valid indexes for OpenCSV(int) run from 0 to one less than this value.
        /// </summary>
        public override int PresetCount()
        {
            return preset.Length;
        }
        /// <summary>
        /// An index outside that range throws from the array access here, before the other
        /// overload's error handling is reached.
        /// </summary>
        public override void OpenCSV(int index)
        {
            OpenCSV(preset[index]);
        }
        /// <summary>
        /// Reads a '#'-separated string: 20 "r,g,b" colours, then shape type number, count, width,
        /// height, curve, colour count, angle, opacity, border width, dash style, border,
        /// background, Color3 and border colour, then an optional shift flag and optional pen data.
        /// A missing or unparsable required field stops the read there with earlier fields already
        /// applied, and the error goes to ErrorBoxDev. A string rejected by Utility.ValidString
        /// leaves every setting unchanged.
        /// </summary>
        public override void OpenCSV(string file)
        {
            try
            {
                if (!Utility.ValidString(file))
                    return;
                //
                string[] split = file.Split('#');
                int i = 0;
                //
                for (int j = 0; j < MAX_COLORS; j++)
                    COLORS[j] = FilterIO.StringToColor(split[i++]);
                Type = ShapeProvider.IntToShapeType(int.Parse(split[i++]));
                TotCount = int.Parse(split[i++]);
                Width = int.Parse(split[i++]);
                Height = int.Parse(split[i++]);
                Curve = bool.Parse(split[i++]);
                ColorCount = int.Parse(split[i++]);
                Angle = int.Parse(split[i++]);
                // Opacity is parsed after the colours and before Color3 and the border colour, so
                // its setter stamps the alpha on the 20 colours and the later colour setters pick
                // up the same alpha.
                Opacity = int.Parse(split[i++]);
                BorderWidth = int.Parse(split[i++]);
                brushPen.pen.DashStyle = (DashStyle)int.Parse(split[i++]);
                Border = bool.Parse(split[i++]);
                Background = bool.Parse(split[i++]);
                Color3 = FilterIO.StringToColor(split[i++]);
                BorderColor = FilterIO.StringToColor(split[i++]);
                //
                try
                {
                    // The trailing fields are optional and each has its own handler; the index is
                    // advanced before parsing, so a bad shift flag still lets the pen data load
                    // from the next field.
                    if (i < split.Length)
                        Shift = bool.Parse(split[i++]);
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
                //
                try
                {
                    if (i < split.Length)
                        brushPen.BrushPenIO(false, split[i++]);
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Reads or writes the same fields depending on save, passing backing fields by reference,
        /// so loading does not go through the property setters. The closing Opacity assignment on
        /// load runs that setter so the loaded opacity reaches the alpha of the colours.
        /// </summary>
        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            //
            XmlElement xmlElement = null;
            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Style");
            XML.SetInt(save, xmlDoc, xmlElement, "Angle", ref angle);
            XML.SetBool(save, xmlDoc, xmlElement, "Curve", ref curve);
            XML.SetInt(save, xmlDoc, xmlElement, "Height", ref height);
            XML.SetInt(save, xmlDoc, xmlElement, "Opacity", ref opacity);
            XML.SetEnum(save, xmlDoc, xmlElement, "ShapeType", ref shapeType);
            XML.SetInt(save, xmlDoc, xmlElement, "TotCount", ref count);
            XML.SetInt(save, xmlDoc, xmlElement, "Width", ref width);
            //
            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Colors");
            XML.SetInt(save, xmlDoc, xmlElement, "ColorCount", ref colorcount);
            XML.SetColors(save, xmlDoc, xmlElement, "Colors", COLORS);
            //
            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Background");
            XML.SetBool(save, xmlDoc, xmlElement, "Background", ref background);
            //
            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Border");
            XML.SetBool(save, xmlDoc, xmlElement, "Border", ref border);
            XML.SetBool(save, xmlDoc, xmlElement, "Fill", ref fill);
            //
            brushPen.SetXML(save, xmlDoc, xmlElement, "Pen");
            //
            xmlElement = XML.GetElement(save, xmlDoc, xmlCustomData, "Shift");
            XML.SetBool(save, xmlDoc, xmlElement, "Shift", ref shift);
            //
            if (!save)
                Opacity = opacity;
        }
        /// <summary>
        /// Every parameter index yields a random look from SetParam.
        /// </summary>
        public override int GetParamCount()
        {
            return 60;
        }
        /// <summary>
        /// The index is not read; each call randomizes for the effect-browser image size and then
        /// forces the background on.
        /// </summary>
        public override void SetParam(int index)
        {
            RandomValues( Settings.EFFECT_BROWSER_IMG_SIZE, false);
            Background = true;
        }
        /// <summary>
        /// aScale is a percentage: border width 3 at aScale 50 becomes (int)1.5 = 1. A non-zero
        /// par1 caps the count for ShapeProvider shape types only. The originals are saved first
        /// even when nothing changes, and a second call before ScaleBack overwrites them.
        /// </summary>
        public override void ScaleFilter(float aScale, int par1)
        {
            orgBorderWidth = BorderWidth;
            orgCount = TotCount;
            if (BorderWidth != 0f)
                BorderWidth = (int)(BorderWidth * aScale / 100f);
            if (par1 != 0 && ShapeProvider.IsShape(Type))
                TotCount = Math.Min(par1, TotCount);
        }
        /// <summary>
        /// Restores what the last ScaleFilter call saved.
        /// </summary>
        public override void ScaleBack()
        {
            BorderWidth = orgBorderWidth;
            TotCount = orgCount;
        }
        /// <summary>
        /// Linear search of SHAPE_TYPE; a type absent from it, such as Squares1 or Circles1,
        /// reports 0, the same as AcentricCircles.
        /// </summary>
        public int Method
        {
            get
            {
                for (int i = 0; i < SHAPE_TYPE.Length; i++)
                    if (this.shapeType == SHAPE_TYPE[i])
                        return i;
                return 0;
            }
        }
        public ShapeType Type
        {
            get
            {
                return shapeType;
            }
            set
            {
                this.shapeType = value;
            }
        }
        /// <summary>
        /// Clamped to 1..MAX_COUNT through Utility.Clamp, so 0 stores 1 and 250 stores 100; Draw
        /// divides by this count.
        /// </summary>
        public int TotCount
        {
            get
            {
                return count;
            }
            set
            {
                this.count = Utility.Clamp(value, 1, MAX_COUNT);
            }
        }
        public int ColorCount
        {
            get
            {
                return colorcount;
            }
            set
            {
                this.colorcount = value;
            }
        }
        /// <summary>
        /// Values outside 0..360 are ignored and the old angle kept; a valid value also refreshes
        /// radangle, so 90 gives -π/2.
        /// </summary>
        public int Angle
        {
            get
            {
                return angle;
            }
            set
            {
                if (value >= 0 && value <= 360)
                {
                    this.angle = value;
                    radangle = -angle * Math.PI / 180.0;
                }
            }
        }
        /// <summary>
        /// Percentage of a grid cell the shape takes in width, clamped to 0..100 by Utility.Clamp;
        /// 100 means the whole cell.
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                this.width = Utility.Clamp(value, 0, 100);
            }
        }
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                this.height = Utility.Clamp(value, 0, 100);
            }
        }
        public bool Curve
        {
            get
            {
                return curve;
            }
            set
            {
                this.curve = value;
            }
        }
        public bool Border
        {
            get
            {
                return border;
            }
            set
            {
                this.border = value;
            }
        }
        /// <summary>
        /// Has no field of its own: the width lives in brushPen, so replacing brushPen changes it.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return brushPen.Width;
            }
            set
            {
                brushPen.Width = value;
            }
        }
        public bool Fill
        {
            get
            {
                return fill;
            }
            set
            {
                this.fill = value;
            }
        }
        /// <summary>
        /// The setter swaps in the current opacity's alpha whatever alpha the value had, so opacity
        /// 50 stores alpha 127.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return brushPen.Color;
            }
            set
            {
                brushPen.Color = Color.FromArgb(GetAlpha(), value);
            }
        }
        public Color GapColor
        {
            get
            {
                return brushPen.GapColor;
            }
            set
            {
                brushPen.GapColor = Color.FromArgb(GetAlpha(), value);
            }
        }
        /// <summary>
        /// Values outside 0..100 are ignored. The field is set before the loop because GetAlpha
        /// reads it; each colour then keeps its RGB and takes the new alpha.
        /// </summary>
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                if (value >= 0 && value <= 100)
                {
                    this.opacity = value;
                    //
                    for (int i = 0; i < MAX_COLORS; i++)
                        COLORS[i] = Color.FromArgb(GetAlpha(), COLORS[i].R, COLORS[i].G, COLORS[i].B);
                    // Assigning the stored values back through their own setters is what re-stamps
                    // the alpha on Color3, the border colour and the gap colour.
                    Color3 = info.Color3;
                    //
                    BorderColor = BorderColor;
                    GapColor = GapColor;
                }
            }
        }
        public bool Antialias
        {
            get
            {
                return antialias;
            }
            set
            {
                this.antialias = value;
            }
        }
        public bool FillOut
        {
            get
            {
                return fillOut;
            }
            set
            {
                this.fillOut = value;
            }
        }
        public bool Background
        {
            get
            {
                return background;
            }
            set
            {
                this.background = value;
            }
        }
        /// <summary>
        /// Stored in the base's info rather than a field here; the alpha is replaced by the current
        /// opacity's.
        /// </summary>
        public override Color Color3
        {
            get
            {
                return info.Color3;
            }
            set
            {
                info.Color3 = Color.FromArgb(GetAlpha(), value.R, value.G, value.B);
            }
        }
        public bool Shift
        {
            get
            {
                return shift;
            }
            set
            {
                this.shift = value;
            }
        }
        /// <summary>
        /// Indexes at or beyond MAX_COLORS return black; a negative index throws inside the try, is
        /// reported, and also returns black.
        /// </summary>
        public Color GetColor(int index)
        {
            try
            {
                if (index < MAX_COLORS)
                {
                    return COLORS[index];
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return Color.Black;
        }
        /// <summary>
        /// The alpha of the supplied colour is dropped for the current opacity's; an out-of-range
        /// index is reported and the array left as it was.
        /// </summary>
        public void SetColor(int index, Color color)
        {
            try
            {
                COLORS[index] = Color.FromArgb(GetAlpha(), color.R, color.G, color.B);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Replaces all MAX_COLORS slots with colours from ColorSpace.PMS.RandomColor.
        /// </summary>
        public override void RandomColors()
        {
            for (int i = 0; i < MAX_COLORS; i++)
                COLORS[i] = ColorSpace.PMS.RandomColor(rand, false);
        }
        public void RandomValues(bool kaleidoscope)
        {
            RandomValues( 0, kaleidoscope);
        }
        /// <summary>
        /// w is the target image width, used only to bound the random border width; 0 uses a small
        /// fixed range instead. Shape, counts, sizes, angle, border, fill, pen style, shift,
        /// background flag, background colour and palette are all re-chosen; Antialias and Opacity
        /// are left alone.
        /// </summary>
        public void RandomValues(int w, bool kaleidoscope)
        {
            int method;
            if (kaleidoscope)
            {
                // Kaleidoscope mode draws only from the front of SHAPE_TYPE and always paints the
                // background.
                Type = SHAPE_TYPE[Utility.Rand(rand, 9)];
                ColorCount = Utility.Rand(rand, 3, 4);
                // A multiple of the colour count, so the colour cycle ends on a whole round.
                TotCount = 3 * ColorCount;
                Background = true;
            }
            else
            {
                // The whole-area layouts can be picked directly or through a draw over all of
                // SHAPE_TYPE; method < 8 then decides the count range.
                method = Utility.Rand(rand, 8);
                if (Utility.Rand(rand, 2) == 0)
                    method = Utility.Rand(rand, SHAPE_TYPE.Length);
                //
                Type = SHAPE_TYPE[method];
                ColorCount = Utility.Rand(rand, 3, 8);

                // Whole-area layouts get a larger range of extra elements than grid shapes.
                if (method < 8)
                    TotCount = ColorCount + Utility.Rand(rand, (2 * MAX_COLORS));
                else
                    TotCount = ColorCount + Utility.Rand(rand, (MAX_COLORS));
                //
                Background = (Utility.Rand(rand, 2) == 0);
            }
            //
            Width = 100 - ((Angle % 180 == 0) ? Utility.Rand(rand, 21) : Utility.Rand(rand, 20, 11));
            //
            if (Utility.Rand(rand, 2) == 0)
                Height = Math.Max(0, Math.Min(100, Width - 50 + Utility.Rand(rand, 100)));
            else
                Height = Width;
            Curve = (Utility.Rand(rand, 100) < 25);
            // Angle is either 0 or a multiple of 45.
            Angle = (Utility.Rand(rand, 2) == 0) ? 0 : Utility.Rand(rand, 8) * 45;
            // Whole-area layouts do not use border or cell size, so these are pinned to no border
            // and full size.
            if (Method < 8)
            {
                Border = false;
                BorderWidth = 0;
                Width = Height = 100;
            }
            else
            {
                Border = (Utility.Rand(rand, 2) != 0);
                // With an image width, the border width is bounded by the space per cell: w 200,
                // Width 90 and count 9 give 200*10/100 = 20, divided by 10 = 2 as the Rand bound;
                // Math.Max keeps the bound at least 1.
                if (count > 0)
                {
                    if (w == 0)
                        BorderWidth = Border ? Utility.Rand(rand, 4) : 0;
                    else
                        BorderWidth = Border ? (Utility.Rand(rand, Math.Max(1, ((w * (100 - Width) / 100) / (count + 1))))) : 0;
                }
                //
                Width = 100 - ((Angle % 180 == 0) ? Utility.Rand(rand, 21) : 30 + Utility.Rand(rand, 11));
                //
                if (Utility.Rand(rand, 100) < 33)
                    Height = Math.Max(0, Math.Min(100, Width - 50 + ((Angle % 180 == 0) ? Utility.Rand(rand, 100) : Utility.Rand(rand, 70))));
                else
                    Height = Width;
            }
            // A count of 1 gets no extra row and column in the grid.
            FillOut = (count != 1);
            // Fill is forced on when there is no border or in kaleidoscope mode, so a shape always
            // has either a fill or an outline.
            Fill = ((!Border) || kaleidoscope || (Utility.Rand(rand, 100) >= 25));
            //
            brushPen.pen.DashStyle = DashStyle.Solid;
            brushPen.Color = ColorSpace.PMS.RandomColor(rand, false);
            brushPen.GapColor = ColorSpace.PMS.RandomColor(rand, false);
            // Otherwise a coin flip chooses between round and mitred/flat ends.
            if (Curve || Utility.Rand(rand, 2) == 0)//if arc, then set round cap
            {
                brushPen.pen.LineJoin = LineJoin.Round;
                brushPen.pen.EndCap = LineCap.Round;
                brushPen.pen.StartCap = LineCap.Round;
                brushPen.pen.DashCap = DashCap.Round;
            }
            else
            {
                brushPen.pen.LineJoin = LineJoin.Miter;
                brushPen.pen.EndCap = LineCap.Flat;
                brushPen.pen.StartCap = LineCap.Flat;
                brushPen.pen.DashCap = DashCap.Flat;
            }
            //
            Shift = (Utility.Rand(rand, 2) == 0);
            // Background colour and palette are chosen last, after the layout.
            Color3 = ColorSpace.PMS.RandomColor(rand, false);
            //
            RandomColors();
        }
        /// <summary>
        /// Draws onto a copy of the source over its full size, then hands both the source and the
        /// drawn copy to ApplyBrush for the result.
        /// </summary>
        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap bmpDst = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(bmpDst);
            // The Graphics is released before ApplyBrush receives the drawn bitmap.
            Draw(g, new RectangleF(0f, 0f, (float)srcImg.Width, (float)srcImg.Height));
            g.Dispose(); g = null;
            return ApplyBrush(srcImg, bmpDst);
        }
        public void Draw(Graphics g, RectangleF layoutRectangle)
        {
            Draw(g, layoutRectangle, null, 0);
        }
        /// <summary>
        /// Paints the background, then branches on shapeType; each branch takes COLORS in turn
        /// through cindex and wraps at colorcount. layoutGraphicsPath only shapes the background
        /// fill while the layouts use layoutRectangle, and rotationAngle only decides whether
        /// antialiasing is switched off for axis-aligned edges. Errors are reported through
        /// ErrorBoxDev.
        /// </summary>
        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            try
            {
                float x = layoutRectangle.X, y = layoutRectangle.Y, w = layoutRectangle.Width, h = layoutRectangle.Height;
                SolidBrush brush = new SolidBrush(Color.Black);
                //
                if (background)
                {
                    brush.Color = info.Color3;
                    // With a path, the background fills only that path.
                    if (layoutGraphicsPath == null)
                        g.FillRectangle(brush, layoutRectangle);
                    else
                        g.FillPath(brush, layoutGraphicsPath);
                }
                // A count below 2 (only 1 passes the TotCount clamp) covers the whole rectangle
                // with the first colour and skips the pattern.
                if (count < 2)
                {
                    brush.Color = COLORS[0];
                    g.FillRectangle(brush, layoutRectangle);
                    brush.Dispose(); brush = null;
                    return;
                }
                //
                int cindex = 0;
                g.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                //
                if (shapeType == ShapeType.AcentricCircles)
                {
                    // Rings are stepped by rinc and drawn from the largest inward, so each smaller
                    // circle paints over the last.
                    float basedim = Math.Min(w, h);
                    float cx = x + w/2f, cy = y + h/2f;
                    // Example: basedim 500 and count 3 give rinc 100 and diameters 500, 300 and
                    // 100.
                    float rinc = basedim / (2 * count - 1);
                    float rcor = (rinc - (rinc / (count * count))) / 2f;//eliminate the gap issue
                    float rdia, rd;
                    for (int i = count - 1; i >= 0; i--)
                    {
                        rdia = (2 * i + 1) * rinc;
                        // Inner circles move further along the angle direction: with the numbers
                        // above rcor is about 44.4, so the innermost centre sits about 88.9 from
                        // the middle and its edge at about 138.9, inside the outer radius 250.
                        rd = (count - 1 - i) * rcor;
                        brush.Color = COLORS[cindex];
                        cindex ++;
                        if (cindex == colorcount)
                            cindex = 0;
                        g.FillEllipse(brush, (float)(cx + rd * Math.Cos(-radangle) - rdia/2f), (float)(cy + rd * Math.Sin(-radangle) - rdia/2f), rdia, rdia);
                    }
                }
                else if (shapeType == ShapeType.Pie1)
                {
                    for (int i = 0; i < count; i++)
                    {
                        brush.Color = COLORS[cindex];
                        cindex ++;
                        if (cindex == colorcount)
                            cindex = 0;
                        // Start angles use integer division and each sweep gets one extra degree,
                        // or two when 360 does not divide evenly, so slices overlap: count 7
                        // starts the last slice at 308 with sweep 53, ending at 361.
                        if (360 % count == 0)
                            g.FillPie(brush, x, y, w, h, (float)(i * 360 / count), (float)(360 / count + 1));
                        else
                            g.FillPie(brush, x, y, w, h, (float)(i * 360 / count), (float)(360 / count + 2));
                    }
                }
                else if (shapeType == ShapeType.Rays1)
                {
                    // At full opacity Clear paints the whole surface with the first colour, over
                    // the background.
                    if (opacity == 100)
                        g.Clear(COLORS[0]);
                    // The pie is drawn on a rectangle twice the size around the same centre, so
                    // its round edge lies outside the area and only the straight edges of the
                    // slices show.
                    RectangleF rect = layoutRectangle;
                    rect.X -= rect.Width / 2f;
                    rect.Y -= rect.Height / 2f;
                    rect.Width = 2f * rect.Width;
                    rect.Height = 2f * rect.Height;
                    for (int i = 0; i < count; i++)
                    {
                        brush.Color = COLORS[cindex];
                        cindex ++;
                        if (cindex == colorcount)
                            cindex = 0;
                        if (360 % count == 0)
                            g.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, (float)(i * 360 / count), (float)(360 / count + 1));
                        else
                            g.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, (float)(i * 360 / count), (float)(360 / count + 2));
                    }
                }
                else if (shapeType == ShapeType.InsideCircles1 || shapeType == ShapeType.InsideCircles2 || shapeType == ShapeType.InsideSquares)
                {
                    // These two start from a clear in the first colour at full opacity;
                    // InsideCircles2 keeps the background.
                    if (shapeType == ShapeType.InsideCircles1 || shapeType == ShapeType.InsideSquares)
                    {
                        if (opacity == 100)
                            g.Clear(COLORS[0]);
                    }
                    // Square edges fall on pixel lines when the rotation is a multiple of 90, so
                    // antialiasing is dropped.
                    if (shapeType == ShapeType.InsideSquares && rotationAngle % 90f == 0f)
                        g.SmoothingMode = SmoothingMode.None;
                    // Each step shrinks the width by w/count and the height by h/count.
                    float dim = (count > 1) ? w/count : w;
                    float dih = (count > 1) ? h/count : h;
                    float xx = 0f, yy = 0f, ww = 0f, hh = 0f;
                    int cnt = count;
                    // InsideCircles1 starts at three times the area size and runs three times as
                    // many steps, so the outer rings reach past the edges: w 300 and count 3 give
                    // widths 900, 800, down to 100.
                    if (shapeType == ShapeType.InsideCircles1)
                        cnt *= 3;
                    for (int i = 0; i < cnt; i++)
                    {
                        if (shapeType == ShapeType.InsideCircles1)
                        {
                            ww = (3 * w - i * dim);
                            hh = (3 * h - i * dih);
                            xx = (w - ww)/2;
                            yy = (h - hh)/2;
                        }
                        else
                        {
                            // Sizes are truncated to whole pixels here; for w 300 and count 3 the
                            // widths are 300, 200 and 100.
                            ww = (int)(w - i * dim);
                            hh = (int)(h - i * dih);
                            xx = (w - ww)/2;
                            yy = (h - hh)/2;
                        }
                        // Steps smaller than one increment are skipped and take no colour.
                        if (ww >= dim && hh >= dih)
                        {
                            brush.Color = COLORS[cindex];
                            cindex ++;
                            if (cindex == colorcount)
                                cindex = 0;
                            //
                            if (shapeType == ShapeType.InsideCircles1 || shapeType == ShapeType.InsideCircles2)
                                g.FillEllipse(brush, x + xx, y + yy, ww, hh);
                            else
                                g.FillRectangle(brush, x + xx, y + yy, ww, hh);
                        }
                    }
                }
                else if (shapeType == ShapeType.JamesBond)
                {
                    // At full opacity the surface is first cleared to the first colour.
                    if (opacity == 100)
                        g.Clear(COLORS[0]);
                    // Each circle has radius (w+h)/4 and its centre lies on a circle of that same
                    // radius around (x + radius, y + h/2), which is the area centre when w equals
                    // h.
                    float radius = (w + h)/4f;
                    double incangle = 2f * Math.PI / count;
                    float cx, cy;
                    // Positions start one step past the angle and advance by 2π/count, offset by
                    // radangle.
                    for (int i = 1; i < count+1; i++)
                    {
                        cx = (float)(radius * Math.Cos(i * incangle + radangle));
                        cy = (float)(radius * Math.Sin(i * incangle + radangle));
                        brush.Color = COLORS[cindex];
                        cindex ++;
                        if (cindex == colorcount)
                            cindex = 0;
                        g.FillEllipse(brush, x + radius + cx - radius, y + h/2 + cy - radius, 2 * radius, 2 * radius);
                    }
                }
                else if (shapeType == ShapeType.Stripes1 || shapeType == ShapeType.Stripes2)
                {
                    if (opacity == 100)
                        g.Clear(COLORS[0]);
                    RectangleF recto = new RectangleF(layoutRectangle.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height);
                    // Stripes whose edges end up horizontal or vertical on screen are drawn
                    // without antialiasing.
                    if (angle % 90 == 0 && rotationAngle % 90f == 0f)
                        g.SmoothingMode = SmoothingMode.None;
                    // e1 to e4 are corners of a rectangle centred on the area, built from the area
                    // diagonal and the angle folded to below 180 degrees.
                    double rangle = angle % 180 * Math.PI / 180;
                    double dia = MyMath.Pythagoras(recto.Width, recto.Height);
                    double w2 = Math.Acos(recto.Width / dia);
                    double alpha = Math.PI / 2 - rangle - w2;
                    double rest = rangle > (Math.PI / 2) ? dia * Math.Sin(alpha) : dia;
                    double adja = rangle > (Math.PI / 2) ? dia : dia * Math.Cos(alpha);
                    double dist = Math.Sqrt(rest * rest + adja * adja) / 2;
                    double add = Math.Atan(rest / adja);
                    double e12 = w2 + alpha + add;
                    double e34 = w2 + alpha - add;
                    PointF pc = new PointF(recto.X + recto.Width / 2, recto.Y + recto.Height / 2);
                    PointF e1 = new PointF((float)(pc.X + dist * Math.Cos(e12)), (float)(pc.Y + dist * Math.Sin(e12)));
                    PointF e2 = new PointF((float)(pc.X + dist * Math.Cos(e34)), (float)(pc.Y + dist * Math.Sin(e34)));
                    PointF e3 = new PointF((float)(pc.X + dist * Math.Cos(e12 - Math.PI)), (float)(pc.Y + dist * Math.Sin(e12 - Math.PI)));
                    PointF e4 = new PointF((float)(pc.X + dist * Math.Cos(e34 - Math.PI)), (float)(pc.Y + dist * Math.Sin(e34 - Math.PI)));
                    // The e1–e4 edge is cut into count equal steps; each stripe runs between the
                    // e1–e2 edge shifted by i steps and by i+1 steps.
                    PointF div = new PointF((e4.X - e1.X) / count, (e4.Y - e1.Y) / count);
                    PointF[] pp = new PointF[4];
                    pp[0] = new PointF(e1.X, e1.Y);
                    pp[1] = new PointF(e2.X, e2.Y);
                    pp[2] = new PointF(e3.X, e3.Y);
                    pp[3] = new PointF(e4.X, e4.Y);
                    for (int i = 0; i < count; i++)
                    {
                        // Below 180 degrees the colours run backwards from colorcount - 1, so an
                        // angle and that angle plus 180 give the same stripes in mirrored colour
                        // order.
                        if (angle >= 180)
                            brush.Color = COLORS[cindex];
                        else
                            brush.Color = COLORS[colorcount - 1 - cindex];
                        cindex ++;
                        if (cindex == colorcount)
                            cindex = 0;
                        pp[0].X = e1.X + i * div.X;
                        pp[0].Y = e1.Y + i * div.Y;
                        pp[1].X = e2.X + i * div.X;
                        pp[1].Y = e2.Y + i * div.Y;
                        pp[2].X = e2.X + (i+1) * div.X;
                        pp[2].Y = e2.Y + (i+1) * div.Y;
                        pp[3].X = e1.X + (i+1) * div.X;
                        pp[3].Y = e1.Y + (i+1) * div.Y;
                        g.FillPolygon(brush, pp);
                    }
                }
                else// Squares1 Squares2 
                {
                    // Plain squares at a 90-degree multiple need no antialiasing.
                    if (shapeType == ShapeType.Squares1 && angle % 90 == 0 && rotationAngle % 90f == 0f)
                        g.SmoothingMode = SmoothingMode.None;
                    // Cells are square with side min(w,h)/count, at least 1 pixel: w 400, h 300
                    // and count 10 give 30, so 13 columns and 10 rows, plus one more of each when
                    // fillOut is set.
                    float dd = Math.Max(1f, Math.Min(w, h) /count);
                    float dw, dh, ww, hh;
                    if (count == 1)
                        dw = ww = w;
                    else
                        dw = ww = dd;
                    if (count == 1)
                        dh = hh = h;
                    else
                        dh = hh = dd;
                    float dw2 = ww/2;
                    float dh2 = hh/2;
                    int xnum = (int)(w / ww) + (fillOut ? 1 : 0);
                    int ynum = (int)(h / hh) + (fillOut ? 1 : 0);
                    float xx = 0, yy = 0;
                    PointF pc = new PointF(xx + dw2, yy + dh2);
                    int shifter = 0;
                    // Shifting adds a column that starts one cell to the left and moves even rows
                    // left by half a cell, so neighbouring rows interlock.
                    if (shift && xnum > 1 && ynum > 1)
                    {
                        shifter = -1;
                        xnum ++;
                    }
                    for (int i = shifter; i < xnum; i++)
                    {
                        for (int j = 0; j < ynum; j++)
                        {
                            brush.Color = COLORS[cindex];
                            cindex ++;
                            if (cindex == colorcount)
                                cindex = 0;
                            xx = x + i * dw - ((shifter == -1 && j % 2 == 0) ? dw/2f : 0);
                            yy = y + j * dh;
                            pc.X = xx + dw2;
                            pc.Y = yy + dh2;
                            // Circles2 fills the whole cell in two halves before the circle is
                            // drawn on top.
                            if (shapeType == ShapeType.Circles2)
                            {
                                g.FillRectangle(brush, xx, yy, dw/2f, dh);
                                g.FillRectangle(brush, xx + dw/2f, yy, dw/2f, dh);
                            }
                            // A Width below 100 shrinks the shape within its cell and centres it:
                            // cell 30 and Width 80 give 24 wide, moved in by 3. At 100, ww and hh
                            // keep the cell size.
                            if (Width != 100)
                            {
                                ww = dw*Width/100f;
                                dw2 = ww/2;
                                xx += (dw - ww)/2;
                                pc.X = xx + dw2;
                            }
                            if (Height != 100)
                            {
                                hh = dh*Height/100f;
                                dh2 = hh/2;
                                yy += (dh - hh)/2;
                                pc.Y = yy + dh2;
                            }
                            // These circles are filled as two half pies.
                            if (shapeType == ShapeType.Circles1 || shapeType == ShapeType.Circles2)
                            {
                                g.FillPie(brush,xx, yy, ww, hh, 90, 180);
                                g.FillPie(brush,xx, yy, ww, hh, 270, 180);
                                if (border && BorderWidth != 0f)
                                    brushPen.DrawEllipse(g, xx, yy, ww, hh);
                            }
                            else if (shapeType == ShapeType.Circles3)
                            {
                                g.FillEllipse(brush, xx, yy, ww, hh);
                                if (border && BorderWidth != 0f)
                                    brushPen.DrawEllipse(g, xx, yy, ww, hh);
                            }
                            else if (shapeType == ShapeType.Squares1)
                                g.FillRectangle(brush, xx, yy, ww, hh);
                            else if (shapeType == ShapeType.Squares2)
                            {
                                g.FillRectangle(brush, xx, yy, ww, hh);
                            }
                            else
                            {
                                using (GraphicsPath path = ShapeProvider.GetGraphicsPath(shapeType, xx, yy, ww, hh, angle, curve))
                                {
                                    // Outline-only drawing needs border on, a non-zero width and
                                    // fill off; in every other case the path is filled.
                                    if (fill || !border || BorderWidth == 0f)
                                        g.FillPath(brush, path);
                                    if (border && BorderWidth != 0f)
                                        brushPen.DrawPath(g, path);
                                }
                            }
                        }
                    }
                }
                brush.Dispose(); brush = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        /// <summary>
        /// Integer arithmetic: opacity 100 gives 255, 50 gives 127 and 0 gives 0.
        /// </summary>
        private int GetAlpha()
        {
            return opacity * 255 / 100;
        }
    }
}
