/*
 * Shears the image horizontally, vertically or both onto a canvas enlarged by the shear
 * percentages. The source is drawn into the top-left of that canvas, a fractional coordinate map
 * is built for every canvas pixel, and Deform.OffsetFilterAntiAlias resamples the canvas with it.
 * info.Int1 and info.Int2 are the amounts in percent, and their signs pick which side is
 * displaced. info.Bool1 and info.Color1 decide how the new canvas is created.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using RenleZa;

namespace PopArtLibrary
{
    public class Skew : Filter		// 斜め歪み
    {
        public override void Init()
        {
            effectType = EffectType.特殊_斜め歪み;
            info.Initialize(effectType, false, false, true,
                new IntParameter(Lang.設定_横, 0, -100, 100, Lang.単位_ピクセル, "%"),
                new IntParameter(Lang.設定_縦, 0, -100, 100, Lang.単位_本おき, "%"),
                new BoolParameter(Lang.設定_余白を残す_日本語, false, Lang.設定_余白を残す),
                null,
                new ColorParameter(Lang.設定_余白色, Color.White, Lang.設定_余白の色を指定します),
                null);
        }

        public override IFilter Clone()
        {
            return base.Clone(new Skew());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override int GetParamMainIndex()
        {
            return 12;
        }

        public override void SetParam(int index)
        {
            // Both amounts move together: index 0 gives -100, index 10 gives 0, and the main index
            // 12 gives 20.
            info.Int1 = -100 + 10 * index;
            info.Int2 = info.Int1;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt12(language);
        }

        public Skew()
        {
            Init();
        }

        public Skew(int h, int v, Color color)
        {
            Init();

            info.Int1 = h;
            info.Int2 = v;
            info.Color1 = color;
        }

        public Color FillColor
        {
            get { return info.Color1; }
            set { info.Color1 = value; }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int h = info.Int1;
            int v = info.Int2;

            // With no shear a plain copy is returned without ApplyBrush.
            if (h == 0 && v == 0) return (Bitmap)srcImg.Clone();

            int moveH = Math.Abs(h), moveV = Math.Abs(v);
            Bitmap dstImg;
            
            if (info.Bool1)
            {
                // The canvas grows by the absolute percentages, so 200x100 with h = 50 becomes
                // 300x100. The two branches differ only in the colour argument passed.
                dstImg = MyImage.NewImage(srcImg, srcImg.Width * (100 + moveH) / 100, srcImg.Height * (100 + moveV) / 100);
            }
            else
            {
                dstImg = MyImage.NewImage(srcImg, srcImg.Width * (100 + moveH) / 100, srcImg.Height * (100 + moveV) / 100, info.Color1);
            }

            Graphics g = Graphics.FromImage(dstImg);
            g.DrawImage(srcImg, new Rectangle(0, 0, srcImg.Width, srcImg.Height), 0, 0, srcImg.Width, srcImg.Height, GraphicsUnit.Pixel);
            g.Dispose();

            int	width = dstImg.Width;
            int height = dstImg.Height;
            double[,,] dstPos = new double[width, height, 2];
            double moveX, moveY;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // The horizontal shift is width * moveH / (100 + moveH), scaled by row. For h
                    // > 0 it is full at the top row and zero at the bottom, and for h < 0 the
                    // reverse. On the 300-pixel canvas above, the top row shifts by 50 * 300 / 150
                    // = 100.
                    if (h == 0) moveX = x;
                    else if (h < 0) moveX = x - (double)moveH * (double)y * width / (100 + moveH) / height;
                    else moveX = x - (double)moveH * (double)(height - y) * width / (100 + moveH) / height;

                    // The vertical shift works the same way along columns: for v > 0 it is full at
                    // x = 0, and for v < 0 it is full at the right.
                    if (v == 0) moveY = y;
                    else if (v < 0) moveY = y - (double)moveV * (double)x * height / (100 + moveV) / width;
                    else moveY = y - (double)moveV * (double)(width - x) * height / (100 + moveV) / width;

                    // Negative coordinates wrap by adding the canvas size, which points them at
                    // the far side of the canvas where the margin was added.
                    dstPos[x, y, 0] = (moveX < 0) ? width + moveX : moveX;
                    dstPos[x, y, 1] = (moveY < 0) ? height + moveY : moveY;
                }
            }

            Bitmap dest = Deform.OffsetFilterAntiAlias(dstImg, dstPos, false);
            // The enlarged canvas is only an intermediate; the resampled copy is what gets
            // returned.
            Utility.DisposeImage(ref dstImg);
            return ApplyBrush(srcImg, dest);
        }
    }
}
