/*
 * Draws one of four line patterns, chosen by the effect type given to the constructor, onto a copy
 * of the source image: wavy rows for shine waves, concentric circles or ellipses for poly waves,
 * concentric rectangles for square waves, and straight, optionally crossed, parallel lines for
 * plain waves. Init builds a parameter set whose optional slots are null for effect types that do
 * not use them, and RandomValues and SetParam check those slots before writing. Apply clones the
 * source, lets Draw paint into it and passes both images to ApplyBrush. Line width plus line
 * distance gives the period used by every pattern.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class RenderWaves : Filter
    {
        public override void Init()
        {
            // Slots: Int1 line width, Int2 gap, Int3 angle (absent for poly and square), Int4 and
            // Int5 only for shine, Bool1 keeps the source visible, Bool2 doubles poly waves or
            // crosses plain waves; Color1 is the line colour and Color2 the background.
            info.Initialize(
                effectType, true, false, true,
                new IntParameter(LanguageItem.LINE_WIDTH, 3, 1, 100, LanguageItem.LINE_WIDTH_EXP, "px"),
                new IntParameter(LanguageItem.LINE_DISTANCE, 9, 0, 1000, LanguageItem.LINE_DISTANCE_EXP, "px"),
                (effectType == EffectType.RENDER_POLY_WAVES || effectType == EffectType.RENDER_SQUARE_WAVES) ? null :
                    new IntParameter(LanguageItem.ROTATION, 0, 0, 180, LanguageItem.ANGLE),
                (effectType != EffectType.RENDER_SHINE_WAVES) ? null :
                    new IntParameter(LanguageItem.SHINE_DIST2, 100, 1, 1000, LanguageItem.VALUE_RANGE),
                (effectType != EffectType.RENDER_SHINE_WAVES) ? null :
                    new IntParameter(LanguageItem.SHINE_DIST, 20, 1, 1000, LanguageItem.LENGTH),
                null,

                new BoolParameter(LanguageItem.SHOW_BACKGROUND, false, LanguageItem.SHOW_BACKGROUND_EXP),
                (effectType == EffectType.RENDER_POLY_WAVES) ? new BoolParameter(LanguageItem.DOUBLE, false, LanguageItem.DOUBLE_EXP) :
                    ((effectType == EffectType.RENDER_WAVES) ? new BoolParameter(LanguageItem.CROSS, false, LanguageItem.CROSS_EXP) : null),
                null, null, null, null,

                new ColorParameter(LanguageItem.COLOR1, Color.FromArgb(8, 8, 8), LanguageItem.COLOR1_EXP),
                new ColorParameter(LanguageItem.COLOR, Color.White, LanguageItem.COLOR_EXP),
                null, null, null, null,

                null, null, null
            );
        }

        public override void RandomValues()
        {
            info.Int1 = Utility.Rand(rand, 1, 5);
            // The gap is a random whole multiple of the width.
            info.Int2 = info.Int1 * Utility.Rand(rand, 1, 8);
            if (info.intPar[2] != null)
            {
                // The angle is either a multiple of 45 or any value from Utility.Rand(rand, 180);
                // multiples of 90 later take Draw's axis-aligned paths.
                info.Int3 = Utility.Rand(rand, 100) > 50 ? 45 * Utility.Rand(rand, 5) : Utility.Rand(rand, 180);
            }
            if (info.intPar[3] != null)
            {
                info.Int4 = Utility.Rand(rand, 20, 81);
            }
            if (info.intPar[4] != null)
            {
                info.Int5 = Utility.Rand(rand, 40);
            }

            if (info.boolPar[0] != null)
            {
                info.Bool1 = Utility.Rand(rand, 100) > 75;
            }
            if (info.boolPar[1] != null)
            {
                info.Bool2 = Utility.Rand(rand, 100) > 75;
            }

            info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color2 = ColorSpace.PMS.RandomColor(rand);
        }

        public override IFilter Clone()
        {
            return base.Clone(new RenderWaves(effectType));
        }

        public override int GetParamCount()
        {
            // Twenty gap and angle steps, each with the flag off (indexes 0..19) and on (20..39).
            return 5 * 8;
        }
        public override int GetParamMainIndex()
        {
            return 0;
        }
        public override void SetParam(int index)
        {
            info.Int1 = 2;
            // Index modulo 20 drives gap and angle together; e.g. index 27 gives Int2 = 13 and
            // Int3 = 63, and, being 20 or above, sets the flag.
            info.Int2 = 6 + (index % 20);
            if (info.intPar[2] != null)
            {
                info.Int3 = 9 * (index % 20);
            }
            if (info.intPar[3] != null)
            {
                info.Int4 = 50;
            }
            if (info.intPar[4] != null)
            {
                // Int5 is derived from Int4, which is set first: 50 / 5 = 10.
                info.Int5 = info.Int4 / 5;
            }

            // The upper half of the index toggles Bool2 where that slot exists and Bool1
            // otherwise; when Bool2 exists, Bool1 is forced false so Draw clears to Color2.
            if (info.boolPar[1] == null)
            {
                info.Bool1 = (index >= 20);
            }
            else
            {
                info.Bool1 = false;
            }
            if (info.boolPar[1] != null)
            {
                info.Bool2 = (index >= 20);
            }

            info.Color1 = ColorSpace.PMS.GetDarkColor(rand);
            info.Color2 = ColorSpace.PMS.RandomColor(rand);
        }

        public override string GetParamName(int language, int index)
        {
            // Names the same flag that SetParam toggles, with 0 for indexes below 20 and 1 from 20
            // up.
            if (info.boolPar[1] == null)
            {
                return info.boolPar[0].GetName(language) + " = " + ((index >= 20) ? 1 : 0);
            }
            return info.boolPar[1].GetName(language) + " = " + ((index >= 20) ? 1 : 0);
        }

        #region RenderWaves
        public RenderWaves(EffectType effectType)
        {
            // effectType is assigned before Init because Init decides from it which parameters
            // exist.
            this.effectType = effectType;
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Drawing happens on a copy, so the pattern either covers it after a clear to Color2
            // (Bool1 false) or lies over the source pixels.
            Bitmap result = (Bitmap)srcImg.Clone();

            Graphics g = Graphics.FromImage(result);

            Draw(g, new RectangleF(0, 0, result.Width, result.Height), null, 0);

            g.Dispose();
            g = null;

            return ApplyBrush(srcImg, result);
        }

        public override void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            float width = layoutRectangle.Width;
            float height = layoutRectangle.Height;
            if (!info.Bool1)
            {
                g.Clear(info.Color2);
            }

            g.SmoothingMode = SmoothingMode.AntiAlias;
            Matrix matrix = new Matrix();
            Pen pen = new Pen(info.Color1, info.Int1);
            // dist, the rectangle's diagonal, is the side of a square that covers the rectangle at
            // any rotation about its centre; d is one line plus one gap.
            float dist = MyMath.Pythagoras(width, height);
            int d = info.Int1 + info.Int2;
            if (effectType == EffectType.RENDER_SHINE_WAVES)
            {
                int minusDist = info.Int5;
                // Rows cover the diagonal plus the wave amplitude at both ends. E.g. 300×400 gives
                // dist = 500; width 2 and gap 8 give d = 10; amplitude Int5 = 10 gives n = 53
                // rows.
                int n = (int)((dist + 2 * minusDist) / d + 1);
                matrix.RotateAt(info.Int3, new PointF(width / 2, height / 2));
                // Matrix.Translate prepends by default, so points are first shifted to centre the
                // dist×dist square on the layout and then rotated by Int3 about the centre.
                matrix.Translate((width - dist) / 2, (height - dist) / 2);
                g.Transform = matrix;
                for (int k = 0; k < n; k++)
                {
                    // A row that throws while drawing is skipped, and the remaining rows still
                    // draw.
                    try
                    {
                        float offset_height = k * d - minusDist;
                        // Points are spaced about Int4 apart along the row and alternate between
                        // +Int5 and -Int5 around it, and DrawCurve smooths that zigzag into a
                        // wave. Dist 500 with Int4 = 50 gives 11 points spaced 50 apart.
                        PointF[] points = new PointF[(int)((dist) / info.Int4 + 1)];
                        for (int i = 0; i < points.Length; i++)
                        {
                            points[i] = new PointF(i * dist / (points.Length - 1), offset_height + ((i % 2 == 0) ? minusDist : -minusDist));
                        }
                        g.DrawCurve(pen, points);
                    }
                    catch { }
                }
            }
            else if (effectType == EffectType.RENDER_POLY_WAVES)
            {
                if (info.Bool2)
                {
                    // Double mode: ellipses start half a diagonal outside the rectangle and shrink
                    // by 2d per ring, with width and height shrinking equally, until a side is no
                    // larger than twice the pen width.
                    int n = (int)((dist + Math.Max(width, height)) / d / 2) + 1;
                    for (int k = 0; k < n; k++)
                    {
                        float x = -dist / 2 + k * d;
                        float y = -dist / 2 + k * d;
                        float w = dist + width - 2 * k * d;
                        float h = dist + height - 2 * k * d;
                        if (w <= 2 * pen.Width || h <= 2 * pen.Width)
                        {
                            break;
                        }
                        g.DrawEllipse(pen, x, y, w, h);
                    }
                }
                else
                {
                    // Single mode: circles of diameter dist centred on the rectangle, each 2d
                    // smaller and offset d further in; n ends before the diameter would turn
                    // negative.
                    int n = (int)(dist / d / 2 + 1);
                    float x = (width - dist) / 2;
                    float y = (height - dist) / 2;
                    for (int k = 0; k < n; k++)
                    {
                        float w = dist - 2 * k * d;
                        g.DrawEllipse(pen, x + k * d, y + k * d, w, w);
                    }
                }
            }
            else if (effectType == EffectType.RENDER_SQUARE_WAVES)
            {
                // Inset alignment keeps each rectangle's stroke inside its bounds, so the
                // outermost ring lies on the image border; antialiasing is off for these
                // axis-aligned edges.
                pen.Alignment = PenAlignment.Inset;
                g.SmoothingMode = SmoothingMode.None;
                int n = (int)(Math.Max(width, height) / d / 2) + 1;
                for (int k = 0; k < n; k++)
                {
                    float x = k * d;
                    float y = k * d;
                    float w = width - 2 * k * d;
                    float h = height - 2 * k * d;
                    if (w <= 2 * pen.Width || h <= 2 * pen.Width)
                    {
                        break;
                    }
                    g.DrawRectangle(pen, x, y, w, h);
                }
            }
            else if (effectType == EffectType.RENDER_WAVES)
            {
                // Angles that are multiples of 90 produce axis-aligned lines, so antialiasing is
                // turned off for them.
                if (info.Int3 % 90 == 0)
                {
                    g.SmoothingMode = SmoothingMode.None;
                }
                // 90 gives vertical lines and 0 or 180 gives horizontal ones, since Int3 is
                // limited to 0..180. Lines extend one pen width past each edge, and the count uses
                // the longer side for both directions.
                if (info.Int3 == 90)
                {
                    int n = (int)(Math.Max(width, height) / d) + 1;
                    for (int k = 0; k < n; k++)
                    {
                        float x = k * d;
                        g.DrawLine(pen, x, -pen.Width, x, height + pen.Width);
                    }
                    if (info.Bool2)
                    {
                        for (int k = 0; k < n; k++)
                        {
                            float y = k * d;
                            g.DrawLine(pen, -pen.Width, y, width + pen.Width, y);
                        }
                    }
                }
                else if (info.Int3 % 180 == 0)
                {
                    int n = (int)(Math.Max(width, height) / d) + 1;
                    for (int k = 0; k < n; k++)
                    {
                        float y = k * d;
                        g.DrawLine(pen, -pen.Width, y, width + pen.Width, y);
                    }
                    if (info.Bool2)
                    {
                        for (int k = 0; k < n; k++)
                        {
                            float x = k * d;
                            g.DrawLine(pen, x, -pen.Width, x, height + pen.Width);
                        }
                    }
                }
                else
                {
                    // Any other angle reuses the centred, rotated dist×dist square of the shine
                    // waves and fills it with lines, so the rotated set still reaches every corner
                    // of the rectangle.
                    int n = (int)(dist / d + 1);
                    matrix.RotateAt(info.Int3, new PointF(width / 2, height / 2));
                    matrix.Translate((width - dist) / 2, (height - dist) / 2);
                    g.Transform = matrix;
                    for (int k = 0; k < n; k++)
                    {
                        float offset_height = k * d;
                        g.DrawLine(pen, -pen.Width, offset_height, dist + pen.Width, offset_height);
                    }
                    if (info.Bool2)
                    {
                        for (int k = 0; k < n; k++)
                        {
                            float offset_width = k * d;
                            g.DrawLine(pen, offset_width, -pen.Width, offset_width, dist + pen.Width);
                        }
                    }
                }
            }
            matrix.Dispose();
            matrix = null;

            g.Dispose();
            g = null;
        }
        #endregion
    }
}
