/*
 * Builds a framed copy of an image and scatters randomly sized, rotated shapes along its four
 * borders. Apply first sizes the canvas and paints the inner picture: a clipped copy, a shape
 * filled with the picture, or whatever DrawOrgImage draws. It then runs four placement loops, one
 * per edge, each trying up to MAX positions. The pos and width arrays are state shared by those
 * loops and the helpers. ClearPos empties them before each edge, GetY rerolls a position until
 * InPos finds no overlap with shapes already placed on that edge, and DrawShape paints each
 * accepted shape. The finished canvas goes to ApplyBrush together with the source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class FrameParty : Filter
    {
        /// <summary>
        /// Upper bound on shapes per edge, and the length of the pos and width arrays.
        /// </summary>
        private const int MAX = 25;

        public override void Init()
        {
            // Apply casts info.Int1 to ShapeType in DrawShape, so a shape index must stay within
            // the enum's count. info.Int2 divides shape sizes for both the outline width and the
            // overlap margin. Color1 paints the background and the outlines, and Color2 fills
            // shapes for effect types other than 特殊_形状変形 and 特殊_散りばめ.
            info.Initialize(effectType, false, true, true,
                new IntParameter[]{
                    new IntParameter(Lang.重複_アイテム, 67, 0, Enum.GetNames(typeof(ShapeType)).Length - 1, Lang.単位_m, ""),
                    new IntParameter(Lang.重複_アイテム, 15, 1, 1000, Lang.単位_w, "")
                },
                new ColorParameter[]{
                    new ColorParameter(Lang.設定_色1, Color.White, Lang.設定_パレットの色を塗りつぶした部分へコーティングします, true),
                    new ColorParameter(Lang.設定_枠色2, Color.Blue, Lang.設定_パレットの色を枠線に反映します, true)
                });
            // The frame size and frame shape are set here, outside the parameter lists; OpenCSV
            // can overwrite the size.
            frameWidth = 50;
            frameHeight = 50;
            frameShapeType = ShapeType.四角;
        }

        public override IFilter Clone()
        {
            return base.Clone(new FrameParty(effectType));
        }

        public override void OpenCSV(string file)
        {
            // Fields are read in a fixed order: Int2, frame width, frame height, Color1, Color2;
            // info.Int1 and the frame shape are not read. A short list or an unparsable value
            // raises an exception that is reported through MyMsgBox.ErrorBoxDev, and any fields
            // assigned before it keep their new values.
            try
            {
                if (!Utility.ValidString(file)) return;
                string[] items = filterIO.Split(file);
                int pos = 0;
                info.Int2 = int.Parse(items[pos++]);
                frameWidth = int.Parse(items[pos++]);
                frameHeight = int.Parse(items[pos++]);
                info.Color1 = FilterIO.StringToColor(items[pos++]);
                info.Color2 = FilterIO.StringToColor(items[pos++]);
            }
            catch (Exception e)
            {
                MyMsgBox.ErrorBoxDev(e);
            }
        }

        /// <summary>
        /// Start positions along the current edge of the shapes placed so far, paired by index with
        /// their sizes in width; -1000 marks an empty slot.
        /// </summary>
        private int[] pos = new int[MAX];
        private int[] width = new int[MAX];

        /// <summary>
        /// 散りばめ
        /// </summary>
        public FrameParty(EffectType effectType)
        {
            this.effectType = effectType;
            Init();
        }

        /// <summary>
        /// 枠線幅
        /// </summary>
        public int BorderWidth
        {
            // Int2 and the border width always add up to 51. Setting 50 gives Int2 = 1, the
            // thickest outline ratio in DrawShape, and setting 0 gives Int2 = 51, which DrawShape
            // treats as no outline. Values of 51 or more are ignored by the setter.
            get { return 51 - info.Int2; }
            set { if (value < 51) info.Int2 = 51 - value; }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int dstx, dsty;
            Bitmap dstImg;

            // For 特殊_形状変形 the canvas grows only when the frame is wider than a quarter of the
            // source. A 120-pixel-wide source with frameWidth 50 gives dstx = 50 - 30 = 20 and a
            // 160-pixel canvas, while a 400-pixel source gives dstx = 0 and keeps its size. Other
            // effect types add the full frame on each side.
            if (effectType == EffectType.特殊_形状変形)
            {
                dstx = Math.Max(0, frameWidth - srcImg.Width / 4);
                dsty = Math.Max(0, frameHeight - srcImg.Height / 4);
                dstImg = MyImage.NewImage(srcImg, srcImg.Width + dstx * 2, srcImg.Height + dsty * 2);
            }
            else
            {
                dstx = dsty = 0;
                dstImg = MyImage.NewImage(srcImg, srcImg.Width + frameWidth * 2, srcImg.Height + frameHeight * 2);
            }

            Graphics g = Graphics.FromImage(dstImg);

            // The background colour shows wherever neither the picture nor a shape is drawn.
            g.Clear(info.Color1);

            // Inner area inset by the frame on every side. For 特殊_形状変形 with dstx = 0 it is smaller
            // than the source, so the outer band of the source is left as background.
            Rectangle rect = new Rectangle(frameWidth, frameHeight, dstImg.Width - frameWidth * 2, dstImg.Height - frameHeight * 2);

            if (effectType == EffectType.特殊_形状変形)
            {
                if (frameShapeType == ShapeType.四角)
                {
                    // Copies the source region starting at (frameWidth - dstx, frameHeight -
                    // dsty), so when the canvas did not grow, the inner pixels stay at their
                    // original positions.
                    g.DrawImage(srcImg, rect, frameWidth - dstx, frameHeight - dsty, rect.Width, rect.Height, GraphicsUnit.Pixel);
                }
                else
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    Bitmap backImg;
                    TextureBrush backgroundBrush;

                    // With no frame the brush tiles the source itself. Otherwise a copy of the
                    // canvas with the source drawn into rect serves as the texture, so the shape
                    // shows the picture at the same offset as the square case.
                    if (frameWidth == 0 && frameHeight == 0)
                    {
                        backgroundBrush = new TextureBrush(srcImg);
                    }
                    else
                    {
                        backImg = (Bitmap)dstImg.Clone();

                        Graphics bg = Graphics.FromImage(backImg);

                        bg.DrawImage(srcImg, rect, frameWidth - dstx, frameHeight - dsty, rect.Width, rect.Height, GraphicsUnit.Pixel);
                        backgroundBrush = new TextureBrush(backImg);

                        bg.Dispose();

                        Utility.DisposeImage(ref backImg);
                    }

                    // The frame shape fitted to rect is filled with that texture, leaving the
                    // background colour outside it.
                    using (System.Drawing.Drawing2D.GraphicsPath path = ShapeProvider.GetGraphicsPath(frameShapeType, rect, 0, false))
                    {
                        g.FillPath(backgroundBrush, path);
                    }

                    backgroundBrush.Dispose();
                    backgroundBrush = null;
                }
            }
            else
            {
                DrawOrgImage(g, srcImg, dstImg);
            }

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            SolidBrush drawBrush = new SolidBrush(Color.White);
            TextureBrush b = new TextureBrush(srcImg);
            Pen borderPen = new Pen(info.Color1, 1);
            // Base shape size and depth of the scatter band: with frameWidth 50 it is 25 for 四角
            // and 33 otherwise. All four edges use this value, the top and bottom included.
            int space = (frameShapeType == ShapeType.四角) ? frameWidth / 2 : 2 * frameWidth / 3;

            // Each edge keeps its own overlap record, so shapes on different edges never block
            // each other.
            ClearPos();

            // Left edge: x is -w plus a random amount drawn with limit 3*space/2 + w, and y is the
            // coordinate checked for overlap. A -1000 from GetY ends this edge early, so fewer
            // than MAX shapes may be drawn.
            for (int i = 0; i < MAX; i++)
            {
                // With space 25, frameWidth 50 and a 600-pixel canvas, w is 25 plus a random
                // amount drawn with limit 50, capped at 150.
                int w = Math.Min(dstImg.Width / 4, space + Utility.Rand(rand, frameWidth));
                int x = -w + Utility.Rand(rand, 3 * space / 2 + w);
                int temp = -w + Utility.Rand(rand, dstImg.Height);
                int angle = Utility.Rand(rand, 360);

                temp = GetY(temp, w, dstImg.Height, rand);
                if (temp == -1000) break;
                pos[i] = temp;
                width[i] = w;

                // 特殊_形状変形 fills shapes with the source texture, 特殊_散りばめ picks a random colour for
                // each shape, and any other type uses Color2.
                if (effectType == EffectType.特殊_形状変形)
                {
                    DrawShape(g, b, borderPen, i, x, temp, w, angle);
                }
                else
                {
                    drawBrush.Color = (effectType == EffectType.特殊_散りばめ) ? ColorSpace.PMS.RandomColor(rand, false) : info.Color2;
                    DrawShape(g, drawBrush, borderPen, i, x, temp, w, angle);
                }
            }

            ClearPos();

            // Right edge: same as the left, except x is measured back from dstImg.Width -
            // frameWidth - w.
            for (int i = 0; i < MAX; i++)
            {
                int w = Math.Min(dstImg.Width / 4, space + Utility.Rand(rand, frameWidth));
                int x = dstImg.Width - frameWidth - w + Utility.Rand(rand, 3 * space / 2 + w);
                int temp = -w + Utility.Rand(rand, dstImg.Height);
                int angle = Utility.Rand(rand, 360);

                temp = GetY(temp, w, dstImg.Height, rand);
                if (temp == -1000) break;
                pos[i] = temp;
                width[i] = w;

                if (effectType == EffectType.特殊_形状変形)
                {
                    DrawShape(g, b, borderPen, i, x, temp, w, angle);
                }
                else
                {
                    drawBrush.Color = (effectType == EffectType.特殊_散りばめ) ? ColorSpace.PMS.RandomColor(rand, false) : info.Color2;
                    DrawShape(g, drawBrush, borderPen, i, x, temp, w, angle);
                }
            }

            ClearPos();

            // Top edge: the roles swap. x is the coordinate along the edge, and GetY checks it
            // against the canvas width. y is the random depth starting from -w.
            for (int i = 0; i < MAX; i++)
            {
                // Sizes here are capped at a quarter of the canvas height and vary by frameHeight.
                int w = Math.Min(dstImg.Height / 4, space + Utility.Rand(rand, frameHeight));
                int x = frameWidth + Utility.Rand(rand, dstImg.Width - frameWidth);
                int y = -w + Utility.Rand(rand, 3 * space / 2 + w);
                int angle = Utility.Rand(rand, 360);

                x = GetY(x, w, dstImg.Width, rand);
                if (x == -1000) break;
                pos[i] = x;
                width[i] = w;

                if (effectType == EffectType.特殊_形状変形)
                {
                    DrawShape(g, b, borderPen, i, x, y, w, angle);
                }
                else
                {
                    drawBrush.Color = (effectType == EffectType.特殊_散りばめ) ? ColorSpace.PMS.RandomColor(rand, false) : info.Color2;
                    DrawShape(g, drawBrush, borderPen, i, x, y, w, angle);
                }
            }

            ClearPos();

            // Bottom edge: as the top, with y measured back from dstImg.Height - frameHeight - w.
            for (int i = 0; i < MAX; i++)
            {
                int w = Math.Min(dstImg.Height / 4, space + Utility.Rand(rand, frameHeight));
                int x = frameWidth + Utility.Rand(rand, dstImg.Width - frameWidth);
                int y = dstImg.Height - frameHeight - w + Utility.Rand(rand, 3 * space / 2 + w);
                int angle = Utility.Rand(rand, 360);

                x = GetY(x, w, dstImg.Width, rand);
                if (x == -1000) break;
                pos[i] = x;
                width[i] = w;

                if (effectType == EffectType.特殊_形状変形)
                {
                    DrawShape(g, b, borderPen, i, x, y, w, angle);
                }
                else
                {
                    drawBrush.Color = (effectType == EffectType.特殊_散りばめ) ? ColorSpace.PMS.RandomColor(rand, false) : info.Color2;
                    DrawShape(g, drawBrush, borderPen, i, x, y, w, angle);
                }
            }

            b.Dispose();
            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, dstImg);
        }

        #region privateメソッド

        /// <summary>
        /// The outline width scales with the shape: w = 40 and Int2 = 15 give 40 / 15 = 2 pixels,
        /// and anything under 1 is raised to 1. Int2 of 51 skips the outline, matching BorderWidth
        /// 0.
        /// </summary>
        private void DrawShape(Graphics g, Brush brush, Pen pen, int i, int x, int y, int w, int a)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = ShapeProvider.GetGraphicsPath((ShapeType)info.Int1, x, y, w, w, a, true))
            {
                g.FillPath(brush, path);
                if (info.Int2 == 51) return;
                if (info.Int2 != 0)
                {
                    pen.Width = Math.Max(1, w / info.Int2);
                    g.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// Rerolls y as -w plus a random value drawn with limit h until InPos reports no overlap,
        /// for at most 100 tries. Once the counter reaches 100 it returns the sentinel -1000, which
        /// the callers treat as the edge being full.
        /// </summary>
        private int GetY(int y, int w, int h, Random rand)
        {
            int count = 0;
            while (InPos(y, w) && count < 100)
            {
                y = -w + Utility.Rand(rand, h);
                count++;
            }
            if (count == 100) return -1000;
            return y;
        }

        /// <summary>
        /// Resets every slot to the empty marker. With pos -1000 and width 0, an empty slot can
        /// only match a y at or below -1000 in InPos.
        /// </summary>
        private void ClearPos()
        {
            for (int i = 0; i < pos.Length; i++)
            {
                pos[i] = -1000;
                width[i] = 0;
            }
        }

        /// <summary>
        /// Treats each shape as the span from its start to start + w - w / Int2, and returns true
        /// when the new span and a recorded one overlap, that is, when either start falls inside
        /// the other span. The w / Int2 term lets neighbours overlap slightly: w = 40 and Int2 = 15
        /// give a span of 38. It divides by info.Int2, so Int2 must be nonzero here.
        /// </summary>
        private bool InPos(int y, int w)
        {
            for (int i = 0; i < pos.Length; i++)
            {
                if ((y <= pos[i] && y + w - w / info.Int2 >= pos[i]) || (pos[i] <= y && pos[i] + width[i] - width[i] / info.Int2 >= y))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
