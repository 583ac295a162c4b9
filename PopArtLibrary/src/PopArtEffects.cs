/*
 * Holds two image effects. OutOfBounds turns four stored corner points into a quadrilateral and
 * draws a blurred dark shadow of it. It then fills the same shape with the source image and
 * outlines it, either on the shadow canvas alone or over a gradient-filtered copy of the source.
 * Init, OpenCSV and SetParam all set the shared info fields that Apply reads. MazeGenerator only
 * chooses parameters, at random or from a preset index, and passes them all to the inherited maze
 * renderer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    public class OutOfBounds : BasicDistort
    {
        public override void Init()
        {
            effectType = EffectType.FX_OutOfBounds;
            PointF[,] points = new PointF[4, 1];
            InitPoints(points);

            // Apply reads Bool1 to choose shadow-only output and Color1 as the outline colour.
            info.Initialize(effectType, false, false, true, null, null, new BoolParameter(LanguageItem.select_1, false, LanguageItem.Option_2), null, null, null, null, null, new ColorParameter(LanguageItem.Color, Color.White, LanguageItem.Select_background_color), null, points);

            // filter1 renders the background when Bool1 is off, and SetParam and OpenCSV call into
            // it, so it must be assigned here.
            MCGradient gradientFilter = new MCGradient();
            gradientFilter.SilverGradient();
            info.filter1 = gradientFilter;
        }
        public override void InitPoints()
        {
            InitPoints(info.points);
        }
        private void InitPoints(PointF[,] points)
        {
            // Defaults are stored as top-left, top-right, bottom-left, bottom-right; Apply swaps
            // the last two to walk the outline in order.
            points[0, 0] = new PointF(2000f, 1000f);
            points[1, 0] = new PointF(7000f, 500f);
            points[2, 0] = new PointF(1000f, 9000f);
            points[3, 0] = new PointF(9000f, 8500f);

        }
        public override RenleZa.IFilter Clone()
        {
            return Clone(new OutOfBounds());
        }
        public override void OpenCSV(string file)
        {
            try
            {
                // An invalid string returns at once and leaves the current settings untouched.
                if (!Utility.ValidString(file))
                    return;
                // Fields are read in a fixed order: four points, outline colour, Bool1, then the
                // gradient's own CSV text. A short or malformed string throws, is caught below,
                // and keeps whatever was read before the failure.
                int index = 0;
                string[] part = filterIO.Split(file);
                // Points are reset to their defaults before loading, so a failure part way leaves
                // defaults for the points not yet read.
                InitPoints();
                for (int r = 0; r < info.points.GetLength(0); r++)
                {
                    SetPointF(r, filterIO.StringToPointF(part[index++]));
                }
                info.Color1 = FilterIO.StringToColor(part[index++]);
                info.Bool1 = Boolean.Parse(part[index++]);
                info.filter1.OpenCSV(part[index++]);
            }
            catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }
        public override int GetParamCount()
        {
            return 20;
        }
        public override void SetParam(int index)
        {
            // Preset 0 gives the shadow-only look; every other preset shows the gradient
            // background with freshly randomized colours.
            if (index == 0)
                info.Bool1 = true;
            else
            {
                info.Bool1 = false;
                info.filter1.RandomColors();
            }
        }
		public OutOfBounds()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            PointF[] pnts = new PointF[4];
            // CalculatePoint maps each stored point using the current image width and height.
            for (int i = 0; i < 4; i++)
                pnts[i] = CalculatePoint(info.points, i, width, height);
            // Swapping corners 2 and 3 makes the polygon run 0,1,3,2 around the shape. With the
            // stored order, as in the defaults, the outline would cross itself.
            PointF p = pnts[2];
            pnts[2] = pnts[3];
            pnts[3] = p;


            // Integer division scales the border with image size, with a minimum of 1. An 800x600
            // image gives 1400/200 = 7, so the shadow pen is 21 px wide.
            float borderSize = Math.Max(1, (width + height) / 200);


            Pen p1 = new Pen(Color.FromArgb(0, 0, 0), 3 * borderSize);
            p1.LineJoin = LineJoin.Miter;
            Bitmap temp = MyImage.NewImage(srcImg);
            Graphics g1 = Graphics.FromImage(temp);
            g1.SmoothingMode = SmoothingMode.AntiAlias;

            g1.FillPolygon(shadowBrush, pnts);
            g1.DrawPolygon(p1, pnts);


            g1.Dispose();
            g1 = null;
            // The blur radius never drops below 50; for a borderSize of 7 it is max(14, 50) = 50.
            Filter f = new GaussianBlur((int)Math.Max(2 * borderSize, 50));
            f.Apply(ref temp);

            Bitmap dstImg = null;


            // In shadow-only mode the blurred canvas itself becomes the result and is drawn on
            // below.
            if (info.Bool1)
            {
                dstImg = temp;
                g1 = Graphics.FromImage(dstImg);
                g1.SmoothingMode = SmoothingMode.AntiAlias;
            }
            else
            {
                dstImg = info.filter1.Apply(srcImg);
                g1 = Graphics.FromImage(dstImg);
                g1.SmoothingMode = SmoothingMode.AntiAlias;
                // The shadow is shifted left and down by a quarter border; borderSize is a float,
                // so 7 gives an offset of -1.75, 1.75.
                g1.DrawImage(temp, -borderSize / 4, borderSize / 4);
                temp.Dispose();
                temp = null;
            }


            // The texture brush is anchored at the canvas origin, so the polygon shows the source
            // pixels at their own positions.
            TextureBrush tBrush = new TextureBrush(srcImg);
            // The same pen, now recoloured to Color1, outlines the image on top of the shadow.
            p1.Color = info.Color1;
            g1.FillPolygon(tBrush, pnts);
            g1.DrawPolygon(p1, pnts);
            g1.Dispose();
            g1 = null;
            tBrush.Dispose();
            tBrush = null;
            p1.Dispose();
            p1 = null;
            return dstImg;
        }
        private void Lijn(PointF p1, PointF p0, ref double rc, ref double c)
        {
            Lijn(p1.X, p1.Y, p0.X, p0.Y, ref rc, ref c);
        }
        /// <summary>
        /// Returns slope rc and intercept c of the line through both points; lines within 0.1 of
        /// vertical yield 0 and 0. Example: (4,10) and (2,6) give rc = 4/2 = 2 and c = 6 - 2*2 = 2.
        /// </summary>
        private void Lijn(float x1, float y1, float x0, float y0, ref double rc, ref double c)
        {
            if (Math.Abs(x1 - x0) <= 0.1)
            {
                rc = 0;
                c = 0;
                return;
            }
            rc = ((double)y1 - y0) / (x1 - x0);
            c = y0 - rc * x0;
        }
        /// <summary>
        /// Intersects y = c1 + rc1*x with y = c2 + rc2*x. Equal intercepts return (0, c1), where
        /// both lines meet, and equal slopes otherwise return MaxValue for both coordinates.
        /// Example: c1=2, rc1=2, c2=8, rc2=-1 gives x = -6/-3 = 2 and y = 6.
        /// </summary>
        private void Snijpunt(double c1, double rc1, double c2, double rc2, ref double x, ref double y)
        {
            if (c1 == c2)
            {
                x = 0;
                y = c1;
                return;
            }
            if (rc2 == rc1)
            {
                x = Double.MaxValue;
                y = Double.MaxValue;
                return;
            }
            x = (c1 - c2) / (rc2 - rc1);
            y = c1 + rc1 * x;
        }
    }
    public class MazeGenerator : MazeBase
    {
        public override RenleZa.IFilter Clone()
        {
            return Clone(new MazeGenerator());
        }
        public override void RandomValues()
        {
            base.RandomValues();
            // Next(35) yields 0 to 34, so Int1 falls in 6 to 40 and Int3 in 2 to 20; Int2 copies
            // Int1 whenever the roll is below 75.
            info.Int1 = 6 + rand.Next(35);
            if (Utility.Rand(rand, 100) < 75)
            {
                info.Int2 = info.Int1;
            }
            else
                info.Int2 = 6 + rand.Next(35);
            info.Int3 = 2 + rand.Next(19);
            info.Bool1 = Utility.Rand(rand, 100) < 75;
            info.Bool2 = Utility.Rand(rand, 100) < 75;
            // One roll picks the colour scheme. Above 80 gives light Color2 and Color3 with dark
            // Color4 and Color5, and above 60 the reverse. Above 40 writes a five-colour palette
            // through colorPar. Otherwise Color4 and Color5 take Color3 at half strength, e.g.
            // (200,100,50) becomes (100,50,25).
            int r = Utility.Rand(rand, 100);
            if (r > 80)
            {
                info.Color2 = ColorSpace.PMS.GetLightColor(rand);
                info.Color3 = ColorSpace.PMS.GetLightColor(rand);
                info.Color4 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color5 = ColorSpace.PMS.GetDarkColor(rand);
            }
            else if (r > 60)
            {
                info.Color2 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color3 = ColorSpace.PMS.GetDarkColor(rand);
                info.Color4 = ColorSpace.PMS.GetLightColor(rand);
                info.Color5 = ColorSpace.PMS.GetLightColor(rand);
            }
            else if (r > 40)
            {
                Color[] p = ColorSpace.MyPaletteList.RandomPalette(rand, 5);
                for (int i = 0; i < 5; i++)
                    info.colorPar[i].Value = p[i];
            }
            else
            {
                info.Color4 = Color.FromArgb(info.Color3.R / 2, info.Color3.G / 2, info.Color3.B / 2);
                info.Color5 = info.Color4;
            }
            if (Utility.Rand(rand, 100) < 33) info.Color2 = info.Color1;
        }



        public override int GetParamCount()
        {
            return 55;
        }
        public override int GetParamMainIndex()
        {
            return 0;
        }
        public override void SetParam(int index)
        {
            // Randomizing first varies the colours between presets; the numeric and boolean values
            // are then pinned.
            RandomValues();
            info.Int1 = 15;
            info.Int2 = 15;
            info.Int3 = 5;
            info.Bool1 = true;
            info.Bool2 = true;
            // The index splits into List1 = index % 5 and List2 = index / 5, so the 55 presets
            // cover List2 from 0 to 10; index 12 gives List1 2 and List2 2.
            int c = 5;
            info.List1 = index % c;
            info.List2 = index / c;
        }
        public override string GetParamName(int language, int index)
        {
            // Naming a preset applies it to this filter, overwriting its current settings.
            SetParam(index);
            return info.TextList12(language);
        }
        public MazeGenerator()
        {
            Init();
        }
        public override Bitmap Apply(Bitmap srcImg)
        {
            // Without a language argument the Dutch variant is used.
            return Apply(srcImg, LanguageType.Dutch);
        }
        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            return ApplyMaze(srcImg, language, info.Int1, info.Int2, info.Int3, info.Bool1, info.Bool2, info.Bool3, info.Color1, info.Color2, info.Color3, info.Color4, info.Color5, info.List1, info.List2);
        }
    }
}
