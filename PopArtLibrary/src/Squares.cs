/*
 * Frames an image with a border of square cells in a checkerboard of Color1 and Color2. The cell
 * size comes from the source width and Int1, the source is cropped to whole cells and placed in
 * the middle, and border cells whose row plus column is even are filled with Color2.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// All images ends with 4 squares
    /// </summary>
    public class Squares : Filter
    {
        #region Initialize

        public override void Init()
        {
            effectType = EffectType.Squares;
            info.Initialize(effectType, true, true, true,
                    // Count
                    new IntParameter(LanguageItem.Squares_count, 5, 3, 100, LanguageItem.pieces),
                    null, null, null, null, null, null, null,
                    // Frame color
                    new ColorParameter(Color.Black, LanguageItem.Color1),
                    // Square color
                    new ColorParameter(Color.White, LanguageItem.Color2),
                    null, null, null);
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);
            info.Int1 = Utility.Rand(rand, 3, 10);
            info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color2 = ColorSpace.PMS.GetLightColor(rand);
        }

        public override IFilter Clone()
        {
            return base.Clone(new Squares());
        }

        #endregion

        #region Params

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            // The 20 indexes give counts 3 to 22, with random colors.
            info.Int1 = 3 + index;
            info.Color1 = ColorSpace.PMS.RandomColor(rand, false);
            info.Color2 = ColorSpace.PMS.GetLightColor(rand);
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        #endregion

        public Squares()
        {
            Init();
        }

        /// <summary>
        /// !! info.Params count of squares, not square size width!!
        /// </summary>
        /// <param name="srcImg"></param>
        /// <returns></returns>
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Int1 counts the cells across, including both corner cells, and its minimum of 3
            // leaves at least one inner column. Example: Int1 5 and a 300x200 source give 3 inner
            // columns of 100 px, 2 inner rows and a 500x400 result.
            var squarecount = info.Int1 - 2;
            var width = srcImg.Width / squarecount;
            var squarecount2 = srcImg.Height / width;

            var dstImg = MyImage.NewImage(srcImg, (squarecount + 2) * width, (squarecount2 + 2) * width);

            var gr = Graphics.FromImage(dstImg);
            DrawFrame(gr, info.Color1, dstImg.Width, dstImg.Height, width, width);

            // Only the top-left part of the source that fits whole cells is drawn, unscaled. The
            // rest of its right and bottom edges is cut off.
            gr.DrawImage(srcImg, new Rectangle(width, width, dstImg.Width - 2 * width, dstImg.Height - 2 * width), 0, 0,
                dstImg.Width - 2 * width, dstImg.Height - 2 * width, GraphicsUnit.Pixel);

            var brush = new SolidBrush(info.Color2);

            // Top row cells go in even columns. The bottom row, at row index squarecount2 + 1,
            // uses even columns when that index is even, which keeps the checkerboard unbroken
            // around the corners. In the example, the bottom cells land at x 100 and 300. The loop
            // can run past the edge, where cells fall outside the canvas.
            for (var i = 0; i < squarecount / 2 + 2; i++)
            {
                gr.FillRectangle(brush, 2 * i * width, 0, width, width);
                if (squarecount2 % 2 == 1)
                    gr.FillRectangle(brush, 2 * i * width, dstImg.Height - width, width, width);
                else
                    gr.FillRectangle(brush, (2 * i + 1) * width, dstImg.Height - width, width, width);
            }
            // The same parity rule applies to the left and right columns. In the example, the
            // right column gets cells at y 0 and 200.
            for (var i = 0; i < squarecount2 / 2 + 2; i++)
            {
                gr.FillRectangle(brush, 0, 2 * i * width, width, width);
                if (squarecount % 2 == 1)
                    gr.FillRectangle(brush, dstImg.Width - width, 2 * i * width, width, width);
                else
                    gr.FillRectangle(brush, dstImg.Width - width, (2 * i + 1) * width, width, width);
            }

            brush.Dispose();
            brush = null;
            gr.Dispose();
            gr = null;
            return ApplyBrush(srcImg, dstImg);
        }
    }
}
