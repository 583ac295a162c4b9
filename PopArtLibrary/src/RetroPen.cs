/*
 * Stamps one of three nested-shape pop-art effects at each brush point by handing this pen's
 * settings to a helper filter, which then draws. Init declares the pen's parameters. DrawShape
 * reads List1, and in the random modes a fresh random number, to pick the helper. It then copies
 * sizes, colours and a flag into that helper's info and draws the shape centred on the point. The
 * three helpers are created once per pen and rewritten on every call, so they keep the last call's
 * settings between calls.
 */
using System.Drawing;

namespace PopArtLibrary
{
    public class RetroPen : MagicPen
    {
        /// <summary>
        /// Virtual Clone function to make a deep copy of itself as IFilter.
        /// </summary>
        /// <returns></returns>
        public override RenleZa.IFilter Clone()
        {
            // The new RetroPen runs Init in its constructor and creates its own helper instances,
            // so the copy shares no helper state with this pen.
            return base.Clone(new RetroPen());
        }

        /// <summary>
        /// These helper filters are reused on every call; before each use DrawShape overwrites only
        /// the info fields it copies into them.
        /// </summary>
        private ColoredCircles coloredCircles = new ColoredCircles();
        private RetroPopCircles retroPopCircles = new RetroPopCircles(RenleZa.EffectType.RETRO_POP_CIRCLES);
        private RetroPopSquares retroPopSquares = new RetroPopSquares();

        public override void Init()
        {
            effectType = RenleZa.EffectType.RetroPen;
            // List1: 0 coloured circles, 1 retro circles, 2 retro squares, 3 a random one of them, 4 also a random Bool1.
            info.Initialize(effectType, false, false, true,
                new RenleZa.IntParameter(RenleZa.LanguageItem.BRUSH_SIZE, 100, 10, 1000, RenleZa.LanguageItem.PX_LABEL, "px"),
                new RenleZa.IntParameter(RenleZa.LanguageItem.OVERLAPPING, 5, 1, 20, RenleZa.LanguageItem.NUMBER_OF_NESTED_SHAPES, ""),
                new RenleZa.IntParameter(RenleZa.LanguageItem.ANGLE, 45, 0, 360, RenleZa.LanguageItem.ANGLE_OF_THE_NESTED_SHAPES, ""),
                new RenleZa.BoolParameter(RenleZa.LanguageItem.ANTIALIASING, false, RenleZa.LanguageItem.SMOOTH_EDGES),
                new RenleZa.BoolParameter(RenleZa.LanguageItem.DESC_RandomSize, false, RenleZa.LanguageItem.RandomSize),
                new RenleZa.ColorParameter(RenleZa.LanguageItem.BACKGROUND, Color.White, RenleZa.LanguageItem.COLOR_OF_THE_BACKGROUND),
                new RenleZa.ColorParameter(Color.FromArgb(0, 114, 153), RenleZa.LanguageItem.COLOR1),
                new RenleZa.ColorParameter(Color.FromArgb(186, 216, 10), RenleZa.LanguageItem.COLOR2),
                new RenleZa.ColorParameter(Color.FromArgb(255, 128, 0), RenleZa.LanguageItem.COLOR3),
                new RenleZa.ColorParameter(Color.FromArgb(153, 0, 0), RenleZa.LanguageItem.COLOR4),
                new RenleZa.ColorParameter(Color.FromArgb(255, 255, 128), RenleZa.LanguageItem.COLOR5),
                new RenleZa.ListParameter(RenleZa.LanguageItem.Shape, 3, RenleZa.LanguageItem.Shape, "", false, RenleZa.LanguageItem.Circles,
                    RenleZa.LanguageItem.RetroCircles, RenleZa.LanguageItem.RetroSquares, RenleZa.LanguageItem.SquaresAndCircles, RenleZa.LanguageItem.Random));
        }

        public RetroPen()
            : base()
        {
            // Init must run here so that effectType and info exist before any DrawShape call reads
            // info.List1.
            Init();
        }

        public override void DrawShape(Graphics g, float x, float y, int w)
        {
            try
            {
                // The draw happens on every call, but i only decides the helper when List1 is 3 or
                // 4.
                int i = RenleZa.Utility.Rand(rand, 3);
                // In mode 4 the flag is redrawn for each shape by checking whether a draw exceeds
                // 50; in every other mode it is the pen's own Bool1.
                bool rand_bool = info.List1 == 4 ? RenleZa.Utility.Rand(rand, 100) > 50 : info.Bool1;
                if (info.List1 == 0 || (info.List1 >= 3 && info.List1 <= 4 && i == 0))
                {
                    coloredCircles.info.Int1 = info.Int1;
                    coloredCircles.info.Int2 = info.Int2;
                    coloredCircles.info.Int3 = info.Int3;
                    // The helper's Bool1 is forced off, and the chosen flag goes into its Bool2.
                    coloredCircles.info.Bool1 = false;
                    coloredCircles.info.Bool2 = rand_bool;
                    coloredCircles.info.Color1 = info.Color1;
                    coloredCircles.info.Color2 = info.Color2;
                    coloredCircles.info.Color3 = info.Color3;
                    coloredCircles.info.Color4 = info.Color4;
                    coloredCircles.info.Color5 = info.Color5;
                    coloredCircles.info.Color6 = info.Color6;
                    // Shifting by half the width centres the shape on (x, y). For x = 200 and w =
                    // 100 the left edge is 150; because w / 2 is integer division, an odd w such
                    // as 101 places the shape half a pixel right of centre.
                    coloredCircles.DrawShape(g, null, x - w / 2, y - w / 2, w);
                }
                else if (info.List1 == 1 || (info.List1 >= 3 && info.List1 <= 4 && i == 1))
                {
                    retroPopCircles.info.Int1 = info.Int1;
                    retroPopCircles.info.Int2 = info.Int2;
                    retroPopCircles.info.Int3 = info.Int3;
                    retroPopCircles.info.Bool1 = false;
                    retroPopCircles.info.Bool2 = rand_bool;
                    retroPopCircles.info.Color1 = info.Color1;
                    retroPopCircles.info.Color2 = info.Color2;
                    retroPopCircles.info.Color3 = info.Color3;
                    retroPopCircles.info.Color4 = info.Color4;
                    retroPopCircles.info.Color5 = info.Color5;
                    retroPopCircles.info.Color6 = info.Color6;
                    retroPopCircles.DrawShape(g, null, x - w / 2, y - w / 2, w);
                }
                else
                {
                    // This branch handles List1 2, modes 3 or 4 when i is neither 0 nor 1, and any
                    // List1 outside 0 to 4. Of the integer settings, only Int1 is copied here.
                    retroPopSquares.info.Int1 = info.Int1;
                    retroPopSquares.info.Bool1 = false;
                    // Bool2 is always on for squares, and the chosen flag is passed inverted as
                    // Bool3, so mode 4's per-shape flag still varies the squares.
                    retroPopSquares.info.Bool2 = true;
                    retroPopSquares.info.Bool3 = !rand_bool;
                    retroPopSquares.info.Color1 = info.Color1;
                    retroPopSquares.info.Color2 = info.Color2;
                    retroPopSquares.info.Color3 = info.Color3;
                    retroPopSquares.info.Color4 = info.Color4;
                    retroPopSquares.info.Color5 = info.Color5;
                    retroPopSquares.info.Color6 = info.Color6;
                    retroPopSquares.DrawShape(g, null, x - w / 2, y - w / 2, w);
                }
            }
            catch { }
        }
    }
}
