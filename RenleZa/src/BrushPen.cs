/*
 * Wraps a GDI+ outline pen together with the fill settings that become its brush, and strokes
 * shapes in up to three layered passes. Fill state (opacity, fore and gap colours, hatch,
 * gradient, pattern shape, texture bitmap and bounds) is turned into a Brush by GetBrush and
 * installed as pen.Brush by UpdateBrush. SetBrush, the Opacity setter and UpdateBrush(Rectangle)
 * always reach that path; SetPen reaches it only for plain solid or hatch fills. Each Draw method
 * paints a wide stitch underlay, then a solid gap-colour stroke under dashes, then the main pen.
 * SetXML saves or loads the settings through one code path chosen by a flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa
{
    /// <summary>
    /// pen is pen for outline, brush is solid or pattern based bitmap based
    /// </summary>
    public class BrushPen
    {
        #region Properties

        /// <summary>
        /// Main outline pen; UpdateBrush replaces its Brush, and the copy constructor clones it, so
        /// each BrushPen owns its own instance, released in Dispose.
        /// </summary>
        public Pen pen = new Pen(Color.Black, 1);
        public SmoothingMode smoothingMode = SmoothingMode.AntiAlias;
        /// <summary>
        /// Percentage from 0 to 100. The Opacity setter enforces that range, while SetPen, SetBrush
        /// and SetXML assign the field directly.
        /// </summary>
        public int opacity = 100;

        /// <summary>
        /// Kept apart from pen.Color because GetBrush rewrites its alpha from the opacity before
        /// building a solid or hatch brush.
        /// </summary>
        private Color color = Color.Black;
        /// <summary>
        /// Stored only in the pen, so the pen clone in the copy constructor carries the width over.
        /// </summary>
        public float Width
        {
            get
            {
                return pen.Width;
            }
            set
            {
                pen.Width = value;
            }
        }
        /// <summary>
        /// Sets both the field and pen.Color at once; GetBrush later reads the field for solid and
        /// hatch fills.
        /// </summary>
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
                pen.Color = value;
            }
        }

        /// <summary>
        /// Used only when no gradient, pattern or image brush was produced: true gives a SolidBrush
        /// in color, false a HatchBrush with color as foreground and gapColor as background.
        /// </summary>
        public bool solid = true;
        public HatchStyle hatchStyle = HatchStyle.BackwardDiagonal;

        /// <summary>
        /// When true and the pen is dashed, each Draw method strokes with gapPen first so the
        /// spaces between dashes show gapColor.
        /// </summary>
        private bool useGapColor = false;
        private Color gapColor = Color.White;
        /// <summary>
        /// Only its caps are set up front; UpdateGapPen rebuilds the rest from the main pen before
        /// every gap pass.
        /// </summary>
        private Pen gapPen = new Pen(Color.White, 1);
        /// <summary>
        /// Fill sources are tried by GetBrush in the order gradient, pattern, image; the first one
        /// that yields a brush is used.
        /// </summary>
        public bool useGradient = false;
        public MCGradient mcGradient;
        public bool usePattern;
        /// <summary>
        /// Pattern source; shape.Apply(bounds) renders it into imgPattern, which is cached and
        /// reused until SetBrush replaces it.
        /// </summary>
        public Shape shape;
        public Bitmap imgPattern;
        public bool useImage;
        /// <summary>
        /// Private copy of the caller's texture, cloned in SetBrush and disposed in Dispose.
        /// </summary>
        public Bitmap imgTexture;

        public bool UseGapColor
        {
            get
            {
                return useGapColor;
            }
            set
            {
                useGapColor = value;
            }
        }

        public Color GapColor
        {
            get
            {
                return gapColor;
            }
            set
            {
                gapColor = value;
            }
        }
        /// <summary>
        /// The stitch underlay is drawn only when both stitch and useStitch are true.
        /// </summary>
        private bool stitch = false;
        private bool useStitch = true;
        private Color stitchColor = Color.Silver;
        /// <summary>
        /// Configured by UpdateStitchPen just before each stitch pass.
        /// </summary>
        private Pen stitchPen = new Pen(Color.Silver, 1);
        public bool Stitch
        {
            get
            {
                return stitch;
            }
            set
            {
                stitch = value;
            }
        }
        public bool UseStitch
        {
            get
            {
                return useStitch;
            }
            set
            {
                useStitch = value;
            }
        }

        public Color StitchColor
        {
            get
            {
                return stitchColor;
            }
            set
            {
                stitchColor = value;
            }
        }

        /// <summary>
        /// Rectangle handed to GetGradientBrush and shape.Apply; set by SetBrush and
        /// UpdateBrush(Rectangle), copied by the copy constructor.
        /// </summary>
        public Rectangle bounds = new Rectangle(0, 0, 0, 0);

        #endregion

        #region Constructor and clone
        public BrushPen()
        {
            InitPen();
        }

        /// <summary>
        /// InitPen runs first so the caps are round; the Color setter then updates both the field
        /// and the pen colour. No brush is built here, so the pen keeps its plain colour until
        /// UpdateBrush runs.
        /// </summary>
        public BrushPen(Color color, Color gapColor, float width, bool useGapColor)
        {
            InitPen();
            Width = width;
            Color = color;
            GapColor = gapColor;
            UseGapColor = useGapColor;
        }

        /// <summary>
        /// Gives all three pens round caps. The copy constructor does not call it, so a clone's
        /// gapPen and stitchPen start with default caps until their update methods copy from the
        /// main pen.
        /// </summary>
        void InitPen()
        {
            pen.StartCap = pen.EndCap = LineCap.Round;
            gapPen.StartCap = gapPen.EndCap = LineCap.Round;
            stitchPen.StartCap = stitchPen.EndCap = LineCap.Round;
        }

        /// <summary>
        /// Copies through the copy constructor, which gives the clone its own pen, gradient, shape
        /// and bitmaps.
        /// </summary>
        public BrushPen Clone()
        {
            return new BrushPen(this);
        }

        /// <summary>
        /// gapPen and stitchPen come fresh from the field initializers, and useStitch is not
        /// copied, so the clone starts with useStitch true whatever the source held.
        /// </summary>
        public BrushPen(BrushPen brushPen)
        {
            smoothingMode = brushPen.smoothingMode;
            opacity = brushPen.opacity;
            color = brushPen.color;
            solid = brushPen.solid;
            hatchStyle = brushPen.hatchStyle;
            pen = (Pen)brushPen.pen.Clone();

            useGapColor = brushPen.useGapColor;
            gapColor = brushPen.gapColor;

            stitch = brushPen.stitch;
            stitchColor = brushPen.stitchColor;
            bounds = brushPen.bounds;
            useGradient = brushPen.useGradient;
            if (brushPen.mcGradient != null)
                mcGradient = new MCGradient(brushPen.mcGradient);
            usePattern = brushPen.usePattern;
            if (brushPen.shape != null)
                shape = new Shape(brushPen.shape);
            if (brushPen.imgPattern != null)
                imgPattern = (Bitmap)brushPen.imgPattern.Clone();
            useImage = brushPen.useImage;
            if (brushPen.imgTexture != null)
                imgTexture = (Bitmap)brushPen.imgTexture.Clone();
        }

        #endregion 

        /// <summary>
        /// Releases the main pen and the gradient, shape and bitmaps this object created or cloned
        /// for itself.
        /// </summary>
        public void Dispose()
        {
            if (pen != null)
                pen.Dispose();
            if (mcGradient != null)
                mcGradient.Dispose();
            if (shape != null)
                shape.Dispose();
            if (imgPattern != null)
                imgPattern.Dispose();
            if (imgTexture != null)
                imgTexture.Dispose();
        }

        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                // Out-of-range values are ignored: setting 150 leaves both opacity and the brush
                // unchanged, while a valid value rebuilds the brush at once.
                if (value >= 0 && value <= 100)
                {
                    opacity = value;
                    UpdateBrush();
                }
            }
        }

        /// <summary>
        /// Copies stroke settings from aPen through MyGraphics.CopyPenProperties, then overwrites
        /// colours, flags and opacity. With a gradient, pattern or image fill active, UpdateBrush
        /// is not called here.
        /// </summary>
        public void SetPen(Pen aPen, bool aUseGapColor, bool aStitch, Color aForeColor, Color aBackColor, Color aStitchColor, bool aSolid, HatchStyle aHatchStyle, int aOpacity)
        {
            MyGraphics.CopyPenProperties(pen, aPen);
            useGapColor = aUseGapColor;
            stitch = aStitch;

            color = aForeColor;
            gapColor = aBackColor;

            stitchColor = aStitchColor;
            solid = aSolid;
            hatchStyle = aHatchStyle;
            opacity = aOpacity;
            if (!useGradient && !usePattern && !useImage)
                UpdateBrush();
        }

        /// <summary>
        /// Stores the fill settings. When update is true or an enabled source has no object yet, it
        /// replaces only the first enabled kind (gradient, pattern, image) whose argument is
        /// non-null with a private copy. Example: update false, usePattern true and shape already
        /// set means aShape is ignored and the cached imgPattern is reused. UpdateBrush always runs
        /// at the end.
        /// </summary>
        public void SetBrush(bool update, int aOpacity, Color aForeColor, Color aBackColor,
            Rectangle rect, bool aUseGradient, MCGradient aMCGradient, bool aUsePattern, Shape aShape, bool aUseImage, Bitmap aImgTexture)
        {
            opacity = aOpacity;
            color = aForeColor;
            gapColor = aBackColor;
            
            bounds = rect;
            useGradient = aUseGradient;
            usePattern = aUsePattern;
            useImage = aUseImage;
            if (update
                || (useGradient && mcGradient == null)
                || (usePattern && shape == null)
                || (useImage && imgTexture == null))
            {
                if (useGradient && (aMCGradient != null))
                {
                    if (mcGradient != null)
                        mcGradient.Dispose();
                    mcGradient = new MCGradient(aMCGradient);
                }
                else if (usePattern && (aShape != null))
                {
                    if (shape != null)
                        shape.Dispose();
                    shape = new Shape(aShape);
                    if (imgPattern != null)
                        imgPattern.Dispose();
                    // The previous bitmap is disposed first, then the pattern is rendered afresh
                    // at the new bounds.
                    imgPattern = shape.Apply(bounds);
                }
                else if (useImage && (aImgTexture != null))
                {
                    if (imgTexture != null)
                        imgTexture.Dispose();
                    // Cloned so the caller keeps ownership of aImgTexture and may dispose it.
                    imgTexture = (Bitmap)aImgTexture.Clone();
                }
            }
            UpdateBrush();
        }

        /// <summary>
        /// Gradient brushes are rebuilt for the new bounds, but a cached imgPattern is not
        /// re-rendered, because GetBrush applies the shape only when imgPattern is null.
        /// </summary>
        public void UpdateBrush(Rectangle rect)
        {
            bounds = rect;
            UpdateBrush();
        }

        public void UpdateBrush()
        {
            // Builds a fresh brush on every call and hands it to the pen; this class keeps no
            // reference to the previous brush.
            pen.Brush = GetBrush(opacity);
        }

        // returns the brush for solid or pattern fill
        public Brush GetBrush(int op)
        {
            // Tries gradient, then pattern, then image; if none produced a brush, falls back to
            // solid or hatch. Any exception is swallowed and the shared Brushes.Black is returned
            // instead.
            try
            {
                Brush brush = null;
                if (useGradient && (mcGradient != null))
                {
                    brush = mcGradient.GetGradientBrush(bounds);
                }
                else if (usePattern)
                {
                    // Lazy render: the pattern bitmap is made from the shape on first use and then
                    // reused whatever bounds later become.
                    if (imgPattern == null && (shape != null))
                        imgPattern = shape.Apply(bounds);
                    if (imgPattern != null)
                        brush = new TextureBrush(imgPattern);
                }
                else if (useImage && (imgTexture != null))
                {
                    brush = new TextureBrush(imgTexture);
                }
                if (brush == null)
                {
                    // The fallback also rewrites the stored colours: after GetBrush(50), color
                    // keeps its RGB but carries MyGraphics.GetAlpha(50) as alpha. stitchColor
                    // changes too, so the next stitch pass uses that alpha.
                    color = Color.FromArgb(MyGraphics.GetAlpha(op), color.R, color.G, color.B);
                    gapColor = Color.FromArgb(MyGraphics.GetAlpha(op), gapColor.R, gapColor.G, gapColor.B);
                    stitchColor = Color.FromArgb(MyGraphics.GetAlpha(op), stitchColor.R, stitchColor.G, stitchColor.B);
                    if (solid)
                        brush = new SolidBrush(color);
                    else
                        brush = new HatchBrush(hatchStyle, color, gapColor);
                }
                return brush;
            }
            catch { }
            // Reached only after a swallowed exception; Brushes.Black is a shared static brush, so
            // callers should not dispose it.
            return Brushes.Black;
        }

        /// <summary>
        /// On save, returns the inner XML of a Pen element built by SetXML. On load, wraps the
        /// given inner XML in a Pen element under a temporary Parent so SetXML finds it by name.
        /// Loading, an empty input or any exception returns an empty string, and exceptions go to
        /// MyMsgBox.ErrorBoxDev.
        /// </summary>
        public string BrushPenIO(bool save, string innerXml)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlElement parentElement = doc.CreateElement(String.Empty, "Parent", String.Empty);

                if (save)
                {
                    System.Xml.XmlElement element = SetXML(save, doc, parentElement, "Pen");
                    if (element != null)
                        return element.InnerXml;
                }
                else if (!String.IsNullOrEmpty(innerXml))
                {
                    System.Xml.XmlElement element = doc.CreateElement(String.Empty, "Pen", String.Empty);
                    element.InnerXml = innerXml;
                    parentElement.AppendChild(element);
                    SetXML(save, doc, parentElement, "Pen");
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// One routine serves both directions: each XML helper takes the save flag and a ref value.
        /// Pen properties go through locals that are written back into the pen only when loading.
        /// Stroke settings sit under a LineStyle child and fill flags under Brush. The element is
        /// returned even if a later step threw.
        /// </summary>
        public System.Xml.XmlElement SetXML(bool save, System.Xml.XmlDocument xmlDoc, System.Xml.XmlElement xmlParent, string name)
        {
            System.Xml.XmlElement element = null;
            try
            {
                element = XML.GetElement(save, xmlDoc, xmlParent, name);
                XML.SetEnum(save, xmlDoc, element, ref smoothingMode);
                XML.SetInt(save, xmlDoc, element, "Opacity", ref opacity, 100);
                XML.SetColor(save, xmlDoc, element, "ForeColor", ref color, Color.Black);
                XML.SetColor(save, xmlDoc, element, "BackColor", ref gapColor, Color.White);
                XML.SetColor(save, xmlDoc, element, "StitchColor", ref stitchColor, Color.Silver);
                XML.SetBool(save, xmlDoc, element, "UseGapColor", ref useGapColor, false);
                XML.SetBool(save, xmlDoc, element, "Stitch", ref stitch, false);
                XML.SetBool(save, xmlDoc, element, "Solid", ref solid, true);
                XML.SetEnum(save, xmlDoc, element, ref hatchStyle);

                float width = pen.Width;
                XML.SetFloat(save, xmlDoc, element, "Width", ref width, 1.0f, 4);
                // The pen is updated only on load; on save the local just feeds the helper.
                if (!save)
                    pen.Width = width;
                
                PenAlignment pa = pen.Alignment;
                XML.SetEnum(save, xmlDoc, element, ref pa);
                if (!save) pen.Alignment = pa;

                System.Xml.XmlElement lineStyle = XML.GetElement(save, xmlDoc, element, "LineStyle");

                LineJoin lj = pen.LineJoin;
                XML.SetEnum(save, xmlDoc, lineStyle, "LineJoin", ref lj);
                if (!save) pen.LineJoin = lj;

                float miterLimit = pen.MiterLimit;
                XML.SetFloat(save, xmlDoc, lineStyle, "MiterLimit", ref miterLimit, miterLimit, 2);
                if (!save) pen.MiterLimit = miterLimit;

                LineCap lc = pen.StartCap;
                XML.SetEnum(save, xmlDoc, lineStyle, "StartCap", ref lc);
                if (!save) pen.StartCap = lc;

                lc = pen.EndCap;
                XML.SetEnum(save, xmlDoc, lineStyle, "EndCap", ref lc);
                if (!save) pen.EndCap = lc;

                DashCap dc = pen.DashCap;
                XML.SetEnum(save, xmlDoc, lineStyle, "DashCap", ref dc);
                if (!save) pen.DashCap = dc;

                DashStyle ds = pen.DashStyle;
                XML.SetEnum(save, xmlDoc, lineStyle, "DashStyle", ref ds);
                if (!save) pen.DashStyle = ds;

                float dashOffset = pen.DashOffset;
                XML.SetFloat(save, xmlDoc, lineStyle, "DashOffset", ref dashOffset, 0.0f, 2);
                if (!save) pen.DashOffset = dashOffset;

                // A custom dash pattern is stored as Length plus Dash0, Dash1 and so on; for
                // example {3, 1} becomes Length 2, Dash0 3, Dash1 1. On load, a length of zero or
                // any error in this block falls back to a solid line.
                if (pen.DashStyle == DashStyle.Custom)
                {
                    try
                    {
                        System.Xml.XmlElement dashPattern = XML.GetElement(save, xmlDoc, lineStyle, "DashPattern");
                        if (dashPattern != null)
                        {
                            if (save)
                            {
                                if (pen.DashPattern != null)
                                {
                                    int dashPatternLength = pen.DashPattern.Length;
                                    XML.SetInt(save, xmlDoc, dashPattern, "Length", ref dashPatternLength, 0);
                                    for (int va = 0; va < dashPatternLength; va++)
                                    {
                                        float temp = pen.DashPattern[va];
                                        XML.SetFloat(save, xmlDoc, dashPattern, "Dash" + va.ToString(), ref temp, 1.0f, 4);
                                    }
                                }
                            }
                            else
                            {
                                int length = 0;
                                XML.SetInt(save, xmlDoc, dashPattern, "Length", ref length, 0);
                                if (length > 0)
                                {
                                    float[] temp = new float[length];
                                    for (int i = 0; i < length; i++)
                                    {
                                        // Each entry defaults to 1.0 before the helper runs.
                                        float t = 1.0f;
                                        XML.SetFloat(save, xmlDoc, dashPattern, "Dash" + i.ToString(), ref t, 1.0f, 4);
                                        temp[i] = t;
                                    }
                                    pen.DashPattern = temp;
                                }
                                else
                                {
                                    pen.DashStyle = DashStyle.Solid;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyMsgBox.ErrorBoxDev(ex);
                        pen.DashStyle = DashStyle.Solid;
                    }
                }

                // Only the gradient and pattern settings are serialised here; useImage and
                // imgTexture are not part of the XML.
                System.Xml.XmlElement brush = XML.GetElement(save, xmlDoc, element, "Brush");
                XML.SetBool(save, xmlDoc, brush, "UseGradient", ref useGradient);
                XML.SetFilter(save, xmlDoc, brush, "MCGradient", mcGradient);
                XML.SetBool(save, xmlDoc, brush, "UsePattern", ref usePattern);
                XML.SetFilter(save, xmlDoc, brush, "Shape", shape);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
            return element;
        }

        /// <summary>
        /// Mirrors the main pen's geometry, then forces a solid stroke in gapColor so it fills the
        /// main pen's dash gaps.
        /// </summary>
        void UpdateGapPen()
        {
            try
            {
                MyGraphics.CopyPenProperties(gapPen, pen);
                gapPen.DashStyle = DashStyle.Solid;
                gapPen.Color = gapColor;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// The stitch underlay is solid, in stitchColor and three times as wide: a 2 px pen gets a
        /// 6 px stitch. A solid main pen is switched to Dash and stays dashed afterwards.
        /// </summary>
        void UpdateStitchPen()
        {
            try
            {
                MyGraphics.CopyPenProperties(stitchPen, pen);
                stitchPen.DashStyle = DashStyle.Solid;
                stitchPen.Color = stitchColor;
                stitchPen.Width = 3 * pen.Width;
                if (pen.DashStyle == DashStyle.Solid)
                    pen.DashStyle = DashStyle.Dash;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Pass order sets the layering: the wide stitch goes at the bottom, the gap stroke in the
        /// middle and the main pen on top. Exceptions are reported through MyMsgBox.ErrorBoxDev,
        /// not thrown.
        /// </summary>
        public void DrawLine(Graphics g, Point point1, Point point2)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawLine(stitchPen, point1, point2);
                }
                // The gap pass runs only for dashed pens. Because UpdateStitchPen can switch a
                // solid pen to Dash, enabling stitch also triggers this pass when useGapColor is
                // set.
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawLine(gapPen, point1, point2);
                }
                g.DrawLine(pen, point1, point2);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Float-coordinate overload with the same stitch, gap and main layering as the Point
        /// version.
        /// </summary>
        public void DrawLine(Graphics g, PointF point1, PointF point2)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawLine(stitchPen, point1, point2);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawLine(gapPen, point1, point2);
                    g.DrawLine(pen, point1, point2);
                }
                g.DrawLine(pen, point1, point2);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Draws a connected polyline with the same layered passes; points must hold at least two
        /// entries for GDI+.
        /// </summary>
        public void DrawLines(Graphics g, Point[] points)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawLines(stitchPen, points);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawLines(gapPen, points);
                    g.DrawLines(pen, points);
                }
                g.DrawLines(pen, points);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Float-coordinate polyline overload with the same layered passes.
        /// </summary>
        public void DrawLines(Graphics g, PointF[] points)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawLines(stitchPen, points);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawLines(gapPen, points);
                    g.DrawLines(pen, points);
                }
                g.DrawLines(pen, points);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Ellipse inside the given bounding box, with the same layered passes.
        /// </summary>
        public void DrawEllipse(Graphics g, float x, float y, float width, float height)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawEllipse(stitchPen, x, y, width, height);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawEllipse(gapPen, x, y, width, height);
                    g.DrawEllipse(pen, x, y, width, height);
                }
                g.DrawEllipse(pen, x, y, width, height);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Uses the DrawRoundedRectangle extension on Graphics for each layer, passing radius and
        /// angle through unchanged.
        /// </summary>
        public void DrawRoundedRectangle(Graphics g, float x, float y, float width, float height, float radius, double angle)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawRoundedRectangle(stitchPen, x, y, width, height, radius, angle);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawRoundedRectangle(gapPen, x, y, width, height, radius, angle);
                    g.DrawRoundedRectangle(pen, x, y, width, height, radius, angle);
                }
                g.DrawRoundedRectangle(pen, x, y, width, height, radius, angle);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Strokes the whole path with each layer; the path is not modified.
        /// </summary>
        public void DrawPath(Graphics g, GraphicsPath gp)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawPath(stitchPen, gp);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawPath(gapPen, gp);
                    g.DrawPath(pen, gp);
                }
                g.DrawPath(pen, gp);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Pie outline with the same layered passes; the angles are in degrees as GDI+ expects.
        /// </summary>
        public void DrawPie(Graphics g, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawPie(stitchPen, x, y, width, height, startAngle, sweepAngle);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawPie(gapPen, x, y, width, height, startAngle, sweepAngle);
                    g.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
                }
                g.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Closed polygon outline with the same layered passes.
        /// </summary>
        public void DrawPolygon(Graphics g, PointF[] points)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawPolygon(stitchPen, points);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawPolygon(gapPen, points);
                    g.DrawPolygon(pen, points);
                }
                g.DrawPolygon(pen, points);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }

        /// <summary>
        /// Closed cardinal spline through the points with the same layered passes.
        /// </summary>
        public void DrawClosedCurve(Graphics g, PointF[] points)
        {
            try
            {
                if (stitch && (useStitch))
                {
                    UpdateStitchPen();
                    g.DrawClosedCurve(stitchPen, points);
                }
                if (useGapColor && (pen.DashStyle != DashStyle.Solid))
                {
                    UpdateGapPen();
                    g.DrawClosedCurve(gapPen, points);
                    g.DrawClosedCurve(pen, points);
                }
                g.DrawClosedCurve(pen, points);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
    }
}
