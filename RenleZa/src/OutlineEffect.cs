/*
 * Keeps the outline, drop shadow, 3D extrusion and opacity settings for its subclasses and paints
 * them round any GraphicsPath. A subclass calls InitOutline when it initialises, CopyOutline when
 * it copies and OutlineXML when it saves or loads. It then passes each path it builds to DrawPath
 * with its fill brush. ScaleFilter and ScaleBack set the shared scale field, which DrawPath
 * multiplies every pixel distance by, so the two calls come in pairs around a preview.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// What Shape and TextTool share: an outline of up to MAX_COLORS rings round a path, a drop
    /// shadow, a 3D extrusion and an opacity. Pixel sizes are multiplied by the preview scale that
    /// ScaleFilter sets and ScaleBack resets.
    /// </summary>
    public abstract class OutlineEffect : Filter
    {
        /// <summary>
        /// Each instance sizes its arrays from MAX_COLORS when it is created, and the loops here
        /// also run to MAX_COLORS, so both rely on the same value.
        /// </summary>
        public static int MIN_COLORS = 1;
        public static int MAX_COLORS = 20;

        /// <summary>
        /// Ring 0 is the innermost, because DrawPath adds widths outward from it.
        /// </summary>
        protected Color[] outlineColors = new Color[MAX_COLORS];
        protected int[] outlineSizes = new int[MAX_COLORS];
        protected bool outline, outlineAutosize, outlineRoundEdge, d3Effect, shadow;
        protected int outlineCount, d3X, d3Y, shadowX, shadowY, shadowOpacity;
        protected Color shadowColor;
        /// <summary>
        /// The value is 1 outside a preview; ScaleFilter with 50 makes it 0.5, which halves every
        /// offset and ring width.
        /// </summary>
        protected float scale = 1f;

        public bool Outline { get => outline; set => outline = value; }
        public bool OutlineAutosize { get => outlineAutosize; set => outlineAutosize = value; }
        public bool OutlineRoundEdge { get => outlineRoundEdge; set => outlineRoundEdge = value; }
        /// <summary>
        /// Counts outside the range are pulled in: 0 becomes 1 and 25 becomes 20.
        /// </summary>
        public int OutlineCount { get => outlineCount; set => outlineCount = Utility.Clamp(value, MIN_COLORS, MAX_COLORS); }
        /// <summary>The width of the first ring; setting it gives every ring that width.</summary>
        public int OutlineSize
        {
            get => outlineSizes[0];
            // Writes all MAX_COLORS entries, not only the first OutlineCount, and SetSize raises
            // each one to at least 1.
            set { for (int i = 0; i < MAX_COLORS; i++) SetSize(i, value); }
        }
        public bool D3Effect { get => d3Effect; set => d3Effect = value; }
        public int D3X { get => d3X; set => d3X = value; }
        public int D3Y { get => d3Y; set => d3Y = value; }
        public bool Shadow { get => shadow; set => shadow = value; }
        public int ShadowX { get => shadowX; set => shadowX = value; }
        public int ShadowY { get => shadowY; set => shadowY = value; }
        public int ShadowOpacity { get => shadowOpacity; set => shadowOpacity = Utility.Clamp(value, 0, 100); }
        public Color ShadowColor { get => shadowColor; set => shadowColor = value; }
        /// <summary>
        /// Declared new and virtual: Shape overrides it, while a reference typed as Filter reaches
        /// Filter's own Opacity. Values are held between 0 and 100.
        /// </summary>
        public virtual new int Opacity { get => opacity; set => opacity = Utility.Clamp(value, 0, 100); }

        public Color GetColor(int index) { return outlineColors[index]; }
        public void SetColor(int index, Color color) { outlineColors[index] = color; }
        public int GetSize(int index) { return outlineSizes[index]; }
        public void SetSize(int index, int size) { outlineSizes[index] = Math.Max(1, size); }

        /// <summary>
        /// Defaults for everything this class holds: no outline, shadow or 3D, full opacity.
        /// </summary>
        protected void InitOutline()
        {
            outline = outlineAutosize = d3Effect = shadow = false;
            outlineRoundEdge = true;
            outlineCount = 2;
            d3X = d3Y = shadowX = shadowY = 10;
            shadowOpacity = 50;
            shadowColor = Color.Black;
            opacity = 100;
            for (int i = 0; i < MAX_COLORS; i++)
            {
                // Even rings are white and odd rings black, 3 pixels each, so the default two
                // rings show white inside black.
                outlineColors[i] = i % 2 == 0 ? Color.White : Color.Black;
                outlineSizes[i] = 3;
            }
        }

        protected void CopyOutline(OutlineEffect src)
        {
            // The arrays are cloned, so a later SetColor or SetSize on either object leaves the
            // other unchanged.
            outlineColors = (Color[])src.outlineColors.Clone();
            outlineSizes = (int[])src.outlineSizes.Clone();
            outline = src.outline; outlineAutosize = src.outlineAutosize; outlineRoundEdge = src.outlineRoundEdge;
            outlineCount = src.outlineCount; d3Effect = src.d3Effect; d3X = src.d3X; d3Y = src.d3Y;
            shadow = src.shadow; shadowX = src.shadowX; shadowY = src.shadowY; shadowOpacity = src.shadowOpacity;
            shadowColor = src.shadowColor; opacity = src.opacity;
        }

        /// <summary>
        /// Random outline colours; alternating repeats two of them ring after ring.
        /// </summary>
        public void RandomColors(bool alternating)
        {
            // With alternating, rings 0 and 1 get random colours and each later ring copies ring i
            // % 2, which gives 0, 1, 0, 1 and so on.
            for (int i = 0; i < MAX_COLORS; i++)
                outlineColors[i] = alternating && i > 1 ? outlineColors[i % 2] : ColorSpace.PMS.RandomColor(rand, false);
        }

        /// <summary>
        /// aScale is a percentage, so 200 gives a scale of 2; par1 is not used.
        /// </summary>
        public override void ScaleFilter(float aScale, int par1) { scale = aScale / 100f; }
        public override void ScaleBack() { scale = 1f; }

        /// <summary>
        /// Both overloads forward to the four-argument Draw that subclasses override, with rotation
        /// 0.
        /// </summary>
        public void Draw(Graphics g, RectangleF layoutRectangle) { Draw(g, layoutRectangle, null, 0); }
        public void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath) { Draw(g, layoutRectangle, layoutGraphicsPath, 0); }

        /// <summary>
        /// A colour at the effect's opacity.
        /// </summary>
        protected Color Alpha(Color c) { return Color.FromArgb(c.A * opacity / 100, c); }

        /// <summary>
        /// Shadow, 3D extrusion in d3Color and the outline rings (outermost first, each ring as wide
        /// as its own size plus those inside it), then the fill (null: none). autoSize is the ring
        /// width with OutlineAutosize.
        /// </summary>
        protected void DrawPath(Graphics g, GraphicsPath path, Brush fill, Color d3Color, float autoSize)
        {
            // The shadow alpha is scaled twice, first by shadowOpacity and then by opacity: 50 and
            // 100 give 127, while 50 and 50 give 63.
            if (shadow)
                using (SolidBrush b = new SolidBrush(Alpha(Color.FromArgb(shadowOpacity * 255 / 100, shadowColor))))
                    FillShifted(g, path, b, shadowX * scale, shadowY * scale);
            if (d3Effect)
            {
                // Draws one filled copy per pixel of the larger offset, up to 100. With d3X 10,
                // d3Y 4 and scale 1 there are 10 copies, from (10, 4) in to (1, 0.4), farthest
                // first so nearer copies cover it. A scaled offset under one pixel gives 0 steps
                // and draws nothing.
                int steps = Math.Min(100, (int)(Math.Max(Math.Abs(d3X), Math.Abs(d3Y)) * scale));
                using (SolidBrush b = new SolidBrush(Alpha(d3Color)))
                    for (int i = steps; i > 0; i--) FillShifted(g, path, b, d3X * scale * i / steps, d3Y * scale * i / steps);
            }
            if (outline)
            {
                // The widths are cumulative radii: sizes 3 and 3 at scale 1 give 3 and 6. With
                // OutlineAutosize each ring adds max(1, autoSize) instead.
                float[] widths = new float[outlineCount];
                for (int i = 0; i < outlineCount; i++)
                    widths[i] = (i > 0 ? widths[i - 1] : 0) + (outlineAutosize ? Math.Max(1, autoSize) : outlineSizes[i] * scale);
                // The pen is centred on the path, so a width of 2 * widths[i] reaches widths[i]
                // beyond it. Drawing from the outermost ring inward lets each narrower ring cover
                // the middle of the one before, which leaves one band of each colour.
                for (int i = outlineCount - 1; i >= 0; i--)
                    using (Pen pen = new Pen(Alpha(outlineColors[i]), 2 * widths[i]))
                    {
                        pen.LineJoin = outlineRoundEdge ? LineJoin.Round : LineJoin.Miter;
                        g.DrawPath(pen, path);
                    }
            }
            // The fill is painted last, so it covers the inner halves of the outline pens.
            if (fill != null) g.FillPath(fill, path);
        }

        private static void FillShifted(Graphics g, GraphicsPath path, Brush brush, float dx, float dy)
        {
            GraphicsState state = g.Save();
            g.TranslateTransform(dx, dy);
            g.FillPath(brush, path);
            g.Restore(state);
        }

        protected void OutlineXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            // The same method writes or reads according to save, so each field is listed once for
            // both directions. Values go straight into the fields, so loaded values bypass the
            // clamps in the properties.
            XmlElement e = XML.GetElement(save, xmlDoc, xmlCustomData, "Outline");
            XML.SetBool(save, xmlDoc, e, "Outline", ref outline);
            XML.SetBool(save, xmlDoc, e, "Autosize", ref outlineAutosize);
            XML.SetBool(save, xmlDoc, e, "RoundEdge", ref outlineRoundEdge);
            XML.SetInt(save, xmlDoc, e, "Count", ref outlineCount);
            XML.SetColors(save, xmlDoc, e, "Colors", outlineColors);
            XML.SetInts(save, xmlDoc, e, "Sizes", ref outlineSizes, 3);
            // The effects and the opacity live in a second element beside Outline, under the same
            // parent.
            e = XML.GetElement(save, xmlDoc, xmlCustomData, "Effects");
            XML.SetBool(save, xmlDoc, e, "D3Effect", ref d3Effect);
            XML.SetInt(save, xmlDoc, e, "D3X", ref d3X);
            XML.SetInt(save, xmlDoc, e, "D3Y", ref d3Y);
            XML.SetBool(save, xmlDoc, e, "Shadow", ref shadow);
            XML.SetInt(save, xmlDoc, e, "ShadowX", ref shadowX);
            XML.SetInt(save, xmlDoc, e, "ShadowY", ref shadowY);
            XML.SetInt(save, xmlDoc, e, "ShadowOpacity", ref shadowOpacity);
            XML.SetColor(save, xmlDoc, e, "ShadowColor", ref shadowColor);
            XML.SetInt(save, xmlDoc, e, "Opacity", ref opacity);
        }
    }
}
