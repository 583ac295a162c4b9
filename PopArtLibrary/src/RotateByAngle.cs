using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Rotates the image clockwise by any angle, on a canvas that fits the turned image or on one of
    /// the original size; the corners are transparent or the background colour.
    /// </summary>
    public class RotateByAngle : Filter
    {
        public override void Init()
        {
            effectType = EffectType.RotateByAngle;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_InterpolationRotate, 45, -180, 180, LanguageItem.Angle, "°"),
                new BoolParameter(LanguageItem.DESC_KeepCanvasSize, false, LanguageItem.KeepCanvasSize),
                new BoolParameter(LanguageItem.DESC_BackgroundTransparent, true, LanguageItem.Transparent),
                new ColorParameter(LanguageItem.DESC_BackgroundColor, Color.White, LanguageItem.BackgroundColor));
        }

        public override IFilter Clone()
        {
            return base.Clone(new RotateByAngle());
        }

        public RotateByAngle()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            double a = info.Int1 * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
            int nw = w, nh = h;
            if (!info.Bool1)
            {
                nw = Math.Max(1, (int)Math.Round(Math.Abs(w * cos) + Math.Abs(h * sin)));
                nh = Math.Max(1, (int)Math.Round(Math.Abs(w * sin) + Math.Abs(h * cos)));
            }
            // Each target pixel centre turned back by the angle about the centres of both canvases.
            Bitmap dst = Pixels.Map(srcImg, nw, nh, false, (x, y) =>
            {
                double dx = x + 0.5 - nw / 2.0, dy = y + 0.5 - nh / 2.0;
                return new PointF((float)(cos * dx + sin * dy + w / 2.0 - 0.5), (float)(-sin * dx + cos * dy + h / 2.0 - 0.5));
            });
            if (!info.Bool2)
            {
                Bitmap back = new Bitmap(nw, nh, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(back))
                {
                    g.Clear(info.Color1);
                    g.DrawImage(dst, 0, 0, nw, nh);
                }
                dst.Dispose();
                dst = back;
            }
            return ApplyBrush(srcImg, dst);
        }
    }
}
