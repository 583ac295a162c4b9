/*
 * Draws a maze directly over the source image through the shared ApplyMaze routine, with cell
 * size, flags and five colours taken from the filter's settings. RandomValues chooses them the
 * same way as the clip-art maze: a size of 6 to 40, Int2 a third of it, and one of four colour
 * schemes. The four presets each re-randomise the colours, then fix size 9, Int2 3 and both flags
 * on, and set List1 to the preset index.
 */
using System.Drawing;

using RenleZa;

namespace PopArtLibrary
{
    public class MazeFromShape : MazeBase
    {
        public override IFilter Clone()
        {
            return base.Clone(new MazeFromShape());
        }

        public override void RandomValues()
        {
            base.RandomValues();
            // rand.Next(35) gives 0 to 34, so Int1 ranges over 6 to 40; for example, 30 makes Int2
            // 10.
            this.info.Int1 = 6 + this.rand.Next(35);
            this.info.Int2 = this.info.Int1 / 3;
            this.info.Bool1 = Utility.Rand(this.rand, 100) < 75;
            this.info.Bool2 = Utility.Rand(this.rand, 100) < 75;
            int roll = Utility.Rand(this.rand, 100);
            // Above 80 the scheme is light then dark, and above 60 dark then light. Above 40 a
            // five-colour random palette is used; otherwise Color4 and Color5 become Color3 at
            // half each channel.
            if (roll > 80)
            {
                this.info.Color2 = ColorSpace.PMS.GetLightColor(this.rand);
                this.info.Color3 = ColorSpace.PMS.GetLightColor(this.rand);
                this.info.Color4 = ColorSpace.PMS.GetDarkColor(this.rand);
                this.info.Color5 = ColorSpace.PMS.GetDarkColor(this.rand);
            }
            else if (roll > 60)
            {
                this.info.Color2 = ColorSpace.PMS.GetDarkColor(this.rand);
                this.info.Color3 = ColorSpace.PMS.GetDarkColor(this.rand);
                this.info.Color4 = ColorSpace.PMS.GetLightColor(this.rand);
                this.info.Color5 = ColorSpace.PMS.GetLightColor(this.rand);
            }
            else if (roll > 40)
            {
                Color[] palette = ColorSpace.MyPaletteList.RandomPalette(this.rand, 5);
                for (int i = 0; i < 5; i++)
                {
                    this.info.colorPar[i].Value = palette[i];
                }
            }
            else
            {
                this.info.Color4 = Color.FromArgb(this.info.Color3.R / 2, this.info.Color3.G / 2, this.info.Color3.B / 2);
                this.info.Color5 = this.info.Color4;
            }
            // This check runs last, so matching Color2 to Color1 can override any scheme chosen
            // above.
            if (Utility.Rand(this.rand, 100) < 33)
            {
                this.info.Color2 = this.info.Color1;
            }
        }

        public override int GetParamCount()
        {
            return 4;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            this.RandomValues();
            this.info.Int1 = 9;
            this.info.Int2 = 3;
            this.info.Bool1 = true;
            this.info.Bool2 = true;
            // The preset index goes straight into List1, so ApplyMaze receives 1 to 4 after the +1
            // in Apply.
            this.info.List1 = index;
        }

        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
            return this.info.TextList1(language);
        }

        public MazeFromShape()
        {
            this.Init();
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return this.Apply(srcImg, LanguageType.English);
        }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            // Int1 is passed for both of the first two size arguments, as in the clip-art maze.
            return this.ApplyMaze(srcImg, language, this.info.Int1, this.info.Int1, this.info.Int2, this.info.Bool1, this.info.Bool2, this.info.Bool3, this.info.Color1, this.info.Color2, this.info.Color3, this.info.Color4, this.info.Color5, this.info.List1 + 1, 0);
        }
    }
}
