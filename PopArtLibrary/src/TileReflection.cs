using System;
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Tile reflection: the image seen through a grid of curved glass tiles, turned by the angle;
    /// each tile bends the image along a sine across it, which breaks the image at the tile edges.
    /// </summary>
    public class TileReflection : Filter
    {
        public override void Init()
        {
            effectType = EffectType.TileReflection;
            info.Initialize(effectType, false, false, true,
                new IntParameter(LanguageItem.DESC_TileSize, 40, 4, 200, LanguageItem.TileSize, "px"),
                new IntParameter(LanguageItem.Curvature, 20, -100, 100, LanguageItem.Curvature),
                new IntParameter(LanguageItem.Angle, 30, -90, 90, LanguageItem.Angle, "°"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new TileReflection());
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override void SetParam(int index)
        {
            info.Int1 = 10 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        public TileReflection()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width, h = srcImg.Height;
            double tile = info.Int1, k = info.Int2 / 100.0 * tile / 2, a = info.Int3 * Math.PI / 180;
            double cos = Math.Cos(a), sin = Math.Sin(a), cx = w / 2.0, cy = h / 2.0;
            Bitmap result = Pixels.Map(srcImg, w, h, true, (x, y) =>
            {
                // Position in the turned tile grid, shifted within its tile, then turned back.
                double u = (x - cx) * cos + (y - cy) * sin, v = -(x - cx) * sin + (y - cy) * cos;
                double fu = u / tile - Math.Floor(u / tile), fv = v / tile - Math.Floor(v / tile);
                u += k * Math.Sin(Math.PI * (fu - 0.5));
                v += k * Math.Sin(Math.PI * (fv - 0.5));
                return new PointF((float)(cx + u * cos - v * sin), (float)(cy + u * sin + v * cos));
            });
            return ApplyBrush(srcImg, result);
        }
    }
}
