/*
 * Renders an image as ASCII art: the image is cut into square cells as wide as the font size, each
 * cell's average colour is turned into a character from RAMP by its brightness, and the characters
 * are drawn onto a fresh bitmap. Init declares the four parameters, SetParam and GetParamName
 * supply 20 presets, and Apply does the drawing.
 */
using System.Drawing;
using System.Drawing.Text;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// ASCII art: each cell of the image becomes one character, denser for darker cells, in the
    /// text colour or in the cell's own colour, on the background colour.
    /// </summary>
    public class AsciiArt : Filter
    {
        // From dense (dark) to empty (light).
        private const string RAMP = "@%#*+=-:. ";

        public override void Init()
        {
            effectType = EffectType.AsciiArt;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.FontSize, 10, 4, 50, LanguageItem.FontSize, "px"),
                new BoolParameter(LanguageItem.Colorize, false, LanguageItem.Colorize),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor),
                new ColorParameter(LanguageItem.DESC_FontColor, Color.Black, LanguageItem.Color));
        }

        public override IFilter Clone()
        {
            return base.Clone(new AsciiArt());
        }

        public override int GetParamCount()
        {
            // The 20 presets: SetParam maps each index to a font size and a colour flag.
            return 20;
        }

        public override void SetParam(int index)
        {
            // Index 0..19 gives font sizes 5..24 px, and the colour flag is set on odd indices.
            info.Int1 = 5 + index;
            info.Bool1 = index % 2 == 1;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1Bool1(language, 1, 1);
        }

        public AsciiArt()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // The cell side s is the font size, so each character covers an s by s pixel block.
            int w = srcImg.Width, h = srcImg.Height, s = info.Int1;
            int[] px = Pixels.Read(srcImg);
            Bitmap dst = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            using (Font font = new Font(FontFamily.GenericMonospace, s, FontStyle.Bold, GraphicsUnit.Pixel))
            using (SolidBrush brush = new SolidBrush(info.Color2))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // Color1 fills the background, and cells that map to a space are left showing it.
                g.Clear(info.Color1);
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                for (int y0 = 0; y0 < h; y0 += s)
                    for (int x0 = 0; x0 < w; x0 += s)
                    {
                        long r = 0, gr = 0, b = 0, n = 0;
                        // Cells on the right and bottom edges can be cut off; n counts only the
                        // pixels inside the image, and it is at least 1 because x0 < w and y0 < h.
                        for (int y = y0; y < y0 + s && y < h; y++)
                            for (int x = x0; x < x0 + s && x < w; x++, n++)
                            {
                                int c = px[y * w + x];
                                r += (c >> 16) & 255; gr += (c >> 8) & 255; b += c & 255;
                            }
                        Color avg = Color.FromArgb((int)(r / n), (int)(gr / n), (int)(b / n));
                        // Weighted luminance is scaled to 0..9 and rounded. For example, a mid
                        // grey of 128 gives 128/255*9 + 0.5 = 5.02, which becomes 5, the '='
                        // character.
                        int level = (int)((0.299 * avg.R + 0.587 * avg.G + 0.114 * avg.B) / 255 * (RAMP.Length - 1) + 0.5);
                        if (RAMP[level] == ' ') continue;
                        // Without colouring, the brush keeps Color2 for every cell.
                        if (info.Bool1) brush.Color = avg;
                        g.DrawString(RAMP[level].ToString(), font, brush, new RectangleF(x0, y0, s, s), format);
                    }
            }
            return ApplyBrush(srcImg, dst);
        }
    }
}
