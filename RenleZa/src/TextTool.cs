using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace RenleZa
{
    /// <summary>
    /// A text layer: Text in FamilyName at TextSize pixels, placed in the layout rectangle by
    /// Alignment and LineAlignment and turned by the constructor's angle, with the outline, shadow
    /// and 3D of OutlineEffect, a glow and a background box. Text and font are kept in info.
    /// </summary>
    public class TextTool : OutlineEffect
    {
        private StringAlignment alignment, lineAlignment;
        private bool background, glowEffect;
        private int glowSize;
        private float angle;

        public TextTool()
        {
            Init();
        }

        /// <summary>
        /// Text in foreColor with a backColor box, turned by angle degrees; font (may be null) gives
        /// the family, pixel size and style.
        /// </summary>
        public TextTool(Color foreColor, Color backColor, float angle, Font font)
        {
            Init();
            ForeColor = foreColor;
            Color2 = backColor;
            this.angle = angle;
            if (font == null) return;
            FamilyName = font.FontFamily.Name;
            // font.Size is in the font's own unit and is taken as pixels with no conversion. The
            // cast drops the fraction, so 10.5 becomes 10, and the setter lifts anything below 1
            // to 1.
            TextSize = (int)font.Size;
            info.fontStyle = font.Style;
        }

        public TextTool(TextTool textTool)
        {
            Init();
            // Init runs first so every field has a default. info then becomes the source's Clone
            // instead of sharing its reference.
            info = textTool.info.Clone();
            CopyOutline(textTool);
            alignment = textTool.alignment;
            lineAlignment = textTool.lineAlignment;
            background = textTool.background;
            glowEffect = textTool.glowEffect;
            glowSize = textTool.glowSize;
            angle = textTool.angle;
        }

        public override void Init()
        {
            effectType = EffectType.Text;
            info.Initialize(effectType, false, false, true,
                new ColorParameter(Color.Black, LanguageItem.TextColor),
                new ColorParameter(Color.White, LanguageItem.BackgroundColor),
                new ColorParameter(Color.Yellow, LanguageItem.Color3));
            info.InitializeString(new StringParameter(LanguageItem.DESC_Text, "Text", LanguageItem.Text), Fonts.ArialFontFamilyName, 48, FontStyle.Regular);
            InitOutline();
            alignment = lineAlignment = StringAlignment.Center;
            background = glowEffect = false;
            glowSize = 5;
            angle = 0;
        }

        public override IFilter Clone() { return Clone(new TextTool(this)); }

        #region Properties
        public string Text { get => info.String1; set => info.String1 = value; }
        public string FamilyName { get => info.familyName; set => info.familyName = value; }
        public int TextSize { get => (int)info.emSize; set => info.emSize = Math.Max(1, value); }
        public bool Bold { get => GetStyle(FontStyle.Bold); set => SetStyle(FontStyle.Bold, value); }
        public bool Italic { get => GetStyle(FontStyle.Italic); set => SetStyle(FontStyle.Italic, value); }
        public bool Underline { get => GetStyle(FontStyle.Underline); set => SetStyle(FontStyle.Underline, value); }
        public bool Strikeout { get => GetStyle(FontStyle.Strikeout); set => SetStyle(FontStyle.Strikeout, value); }
        public StringAlignment Alignment { get => alignment; set => alignment = value; }
        public StringAlignment LineAlignment { get => lineAlignment; set => lineAlignment = value; }
        public Color ForeColor { get => Color1; set => Color1 = value; }
        /// <summary>A box in colour 2 behind the text.</summary>
        public bool Background { get => background; set => background = value; }
        public bool DropShadow { get => Shadow; set => Shadow = value; }
        public bool GlowEffect { get => glowEffect; set => glowEffect = value; }
        public Color GlowColor { get => Color3; set => Color3 = value; }
        /// <summary>
        /// Values below 0 are raised to 0, which draws no glow.
        /// </summary>
        public int GlowSize { get => glowSize; set => glowSize = Math.Max(0, value); }
        #endregion

        private bool GetStyle(FontStyle style) { return (info.fontStyle & style) != 0; }
        private void SetStyle(FontStyle style, bool on) { info.fontStyle = on ? info.fontStyle | style : info.fontStyle & ~style; }

        public override void SetXML(bool save, XmlDocument xmlDoc, XmlElement xmlCustomData)
        {
            XmlElement e = XML.GetElement(save, xmlDoc, xmlCustomData, "Text");
            int a = (int)alignment, l = (int)lineAlignment;
            XML.SetInt(save, xmlDoc, e, "Alignment", ref a);
            XML.SetInt(save, xmlDoc, e, "LineAlignment", ref l);
            // On load the values arrive in the int locals, so the enums must be assigned back from
            // them.
            alignment = (StringAlignment)a;
            lineAlignment = (StringAlignment)l;
            XML.SetBool(save, xmlDoc, e, "Background", ref background);
            XML.SetBool(save, xmlDoc, e, "Glow", ref glowEffect);
            XML.SetInt(save, xmlDoc, e, "GlowSize", ref glowSize);
            XML.SetFloat(save, xmlDoc, e, "Angle", ref angle);
            // The outline settings go under xmlCustomData itself, not under the "Text" element.
            OutlineXML(save, xmlDoc, xmlCustomData);
        }

        public override void RandomColors()
        {
            ForeColor = ColorSpace.PMS.RandomColor(rand);
            Color2 = ColorSpace.PMS.RandomColor(rand);
            GlowColor = ColorSpace.PMS.RandomColor(rand);
            RandomColors(false);
        }

        public override void RandomValues()
        {
            Bold = Utility.Rand(rand, 2) == 0;
            DropShadow = Utility.Rand(rand, 2) == 0;
            GlowEffect = Utility.Rand(rand, 3) == 0;
            Outline = Utility.Rand(rand, 2) == 0;
            OutlineCount = 1 + Utility.Rand(rand, 4);
            RandomColors();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            Bitmap dst = (Bitmap)srcImg.Clone();
            using (Graphics g = Graphics.FromImage(dst)) Draw(g, new RectangleF(0, 0, dst.Width, dst.Height));
            return ApplyBrush(srcImg, dst);
        }

        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            // The state is restored after the catch, so the clip and smoothing mode never reach
            // the caller, even when drawing fails.
            GraphicsState state = g.Save();
            try
            {
                if (layoutGraphicsPath != null) g.SetClip(layoutGraphicsPath, CombineMode.Intersect);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // The size never drops below 1 pixel: 48 at scale 0.5 gives 24.
                float size = Math.Max(1, TextSize * scale);
                using (GraphicsPath path = new GraphicsPath())
                using (Font font = Fonts.GetFont(FamilyName, size, info.fontStyle, GraphicsUnit.Pixel))
                using (StringFormat format = Fonts.GetStringFormat(alignment, lineAlignment))
                using (SolidBrush brush = new SolidBrush(Alpha(ForeColor)))
                {
                    // Family and style come from the created font, so the path follows whatever
                    // family Fonts.GetFont returned. A null Text is drawn as an empty string.
                    path.AddString(Text ?? "", font.FontFamily, (int)font.Style, size, layoutRectangle, format);
                    if (angle != 0)
                        using (Matrix m = new Matrix())
                        {
                            // The text turns about the centre of the layout rectangle, not its own
                            // centre: a 200 by 100 rectangle at the origin turns about (100, 50).
                            m.RotateAt(angle, new PointF(layoutRectangle.X + layoutRectangle.Width / 2, layoutRectangle.Y + layoutRectangle.Height / 2));
                            path.Transform(m);
                        }
                    if (background)
                    {
                        // The box is taken after the rotation, so it is the upright bounds of the
                        // turned text. It grows by size / 8 on every side: 6 pixels for 48-pixel
                        // text.
                        RectangleF box = path.GetBounds();
                        box.Inflate(size / 8, size / 8);
                        // Box, then glow, then text, each painted over the last.
                        using (SolidBrush back = new SolidBrush(Alpha(Color2))) g.FillRectangle(back, box);
                    }
                    // The glow is glowSize widening strokes, faint each, that add up near the letters.
                    if (glowEffect)
                        for (int i = glowSize; i > 0; i--)
                            using (Pen pen = new Pen(Alpha(Color.FromArgb(Math.Max(16, 255 / glowSize), GlowColor)), 2 * i * scale))
                            {
                                // Each pen is 2 * i * scale wide, so it reaches i * scale past the
                                // outline, widest first. Alpha is 255 / glowSize with a floor of
                                // 16: glowSize 5 gives 51 per stroke, glowSize 20 gives 16. The
                                // division only runs inside the loop, where glowSize is at least
                                // 1. Round joins stop the wide strokes from spiking at corners.
                                pen.LineJoin = LineJoin.Round;
                                g.DrawPath(pen, path);
                            }
                    DrawPath(g, path, brush, Color2, size / 16);
                }
            }
            catch (Exception ex)
            {
                // The error is reported, not rethrown, so a failing font or path leaves only what
                // was drawn before it.
                MyMsgBox.ErrorBoxDev(ex);
            }
            g.Restore(state);
        }
    }
}
