/*
 * Draws a Shape over a copy of the image in a rectangle whose center lands at Int1 % across and
 * Int2 % down. It then passes the result through ApplyBrush with the source. Init sets the Shape's
 * fixed gradient setup once, and Apply updates the rest from the settings on every call before
 * letting the Shape draw.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class Rays : Filter
    {

        /// <summary>
        /// Owned by this filter and kept between Apply calls, so any field Apply does not set keeps
        /// its last value.
        /// </summary>
        Shape shape = new Shape();
        public override void Init()
        {

            effectType = EffectType.RAYS;
            
            // Int1 and Int2 place the center as percentages, and Int3 goes to Shape.Count. Bool1
            // enables the background gradient, Bool2 swaps its colors, Bool3 drops the background
            // and Bool4 picks an ellipse over a rectangle. Only Color4 and Color5 are configured.
            info.Initialize(effectType, true, true, true,
                   new IntParameter[3]
                   {
                    new IntParameter(LanguageItem.CenterX, 50, 0, 100, LanguageItem.horizontal, "%"),
                    new IntParameter(LanguageItem.CenterY, 50, 0, 100, LanguageItem.vertical, "%"),
                    new IntParameter(LanguageItem.number, 15, 1, 100,LanguageItem.pixel),
                   },
                   new BoolParameter[]
                   {
                       new BoolParameter(LanguageItem.Gradient, true,LanguageItem.change_effect_color),
                       new BoolParameter(LanguageItem.antonym, false,LanguageItem.gradient_direction),
                       new BoolParameter(LanguageItem.Reverse, false, LanguageItem.instead),
                       new BoolParameter(LanguageItem.changetoCircle, false, LanguageItem.changetoRectangle),
                   },
                   new ColorParameter[]
                   {
                       null,
                       null,
                       null,
                       new ColorParameter (LanguageItem.effectcolor, Color.FromArgb(0,64, 128),LanguageItem.GradientEdgeColor),
                       new ColorParameter (LanguageItem.effect_color, Color.FromArgb(192,224,255),LanguageItem.Tint),
                   }
                   );

            shape.Type = ShapeType.Rectangle;
            shape.mcGradient3.GradientType = GradientType.PathTwoColors;
            shape.mcGradient3.Count = 2;
        }

        public override void RandomValues()
        {
            info.RandomValues(rand);

            // Often centers both axes, and otherwise may center each axis on its own.
            if (Utility.Rand(rand, 100) > 75)
            {
                info.Int1 = 50;
                info.Int2 = 50;
            }
            else
            {
                if (Utility.Rand(rand, 100) > 75)
                    info.Int1 = 50;
                if (Utility.Rand(rand, 100) > 75)
                    info.Int2 = 50;
            }


            info.Bool2 = Utility.Rand(rand, 100) > 75;
            info.Int3 = Utility.Rand(rand, 4, 60);
        }
        public override IFilter Clone()
        {
            return Clone(new Rays());
        }

        public override int GetParamCount()
        {
            return 38;
        }
        public override int GetParamMainIndex()
        {
            return 5;
        }
        public override void SetParam(int index)
        {

            // Randomizes first and then overrides the fields the presets fix, so everything else
            // comes from RandomValues.
            RandomValues();
            

            info.Bool1 = true;
            info.Bool2 = false;
            info.Bool3 = false;
            info.Int3 = 15;
            // Indexes 0 to 18 give rectangles and 19 to 37 ellipses, all centered on the diagonal
            // at 5 + 5k percent; for example, index 20 gives an ellipse at 10 %, 10 %.
            if (index < 19)
            {
                info.Bool4 = false;
                info.Int1 = info.Int2 = 5 + 5 * index;
            }
            else
            {
                info.Bool4 = true;
                info.Int1 = info.Int2 = 5 + 5 * (index - 19);
            }
        }

        public override string GetParamName(int language, int index)
        {
            // Applies the preset to this filter before naming it.
            SetParam(index);
            return info.TextInt123(language);
        }

        public Rays()
        {
            Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            int w = srcImg.Width;
            int h = srcImg.Height;


            Bitmap bmp1 = (Bitmap)srcImg.Clone();
            Graphics g = Graphics.FromImage(bmp1);

        


            // With w = 1000 and Int1 = 25, x = -500 and wN = 1500, so the box spans -500 to 1000
            // with its center at 250. Int1 = 75 gives x = 500, clamped to 0, so the box spans 0 to
            // 1500 with its center at 750. The vertical position follows the same rule.
            int x= -w + w * info.Int1 / 50;
            int y = -h + h * info.Int2 / 50;

            if (x > 0)
                x = 0;
            if (y > 0)
                y = 0;
            int wN = w + w*Math.Abs(info.Int1-50) / 50;
            int hN = h  +h * Math.Abs(info.Int2-50)/50;


            if (info.Bool3)
            {
                shape.Background = false;
            }
            else
            {
                shape.Background = true;
                if (info.Bool1)
                {
                    shape.UseGradient3 = true;
                    // Bool2 swaps which of the two colors the gradient starts from.
                    if (info.Bool2)
                    {
                        shape.mcGradient3.SetColor(0, info.Color4);
                        shape.mcGradient3.SetColor(1, info.Color5);
                    }
                    else
                    {
                        shape.mcGradient3.SetColor(0, info.Color5);
                        shape.mcGradient3.SetColor(1, info.Color4);
                    }
                }
                else
                {
                    shape.UseGradient3 = false;
                }
            }


            if (info.Bool4)
                shape.Type = ShapeType.Ellipse;
            else
                shape.Type = ShapeType.Rectangle;
            shape.Color1 = info.Color4;
            shape.Color3= info.Color5;
            shape.Count = info.Int3;
            // The drawn rectangle reaches one pixel past each side of the computed box.
            shape.Draw(g, new RectangleF(x-1, y-1, wN+2, hN+2));

            g.Dispose();
            g = null;
            return ApplyBrush(srcImg, bmp1);
        }

    }
}
