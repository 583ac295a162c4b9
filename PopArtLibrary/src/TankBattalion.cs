/*
 * Configures the shared maze routine with fixed colours: black, a dark red (208, 0, 0) and yellow,
 * with a variant chosen by List1 passed as the last argument. Width and height sizes are separate
 * settings, though the presets always make them equal.
 */
using System.Drawing;
using RenleZa;

namespace PopArtLibrary
{
    public class TankBattalion : MazeBase
    {
        private MazeGenerator mazeGenerator = new MazeGenerator();

        public override IFilter Clone()
        {
            return base.Clone(new TankBattalion());
        }

        public override void RandomValues()
        {
            base.RandomValues();
            // rand.Next(26) gives 0 to 25, so Int1 ranges over 5 to 30. Int2 copies it when the
            // roll is below 75; otherwise it is drawn independently from the same range.
            this.info.Int1 = 5 + this.rand.Next(26);
            if (Utility.Rand(this.rand, 100) < 75)
            {
                this.info.Int2 = this.info.Int1;
            }
            else
            {
                this.info.Int2 = 5 + this.rand.Next(26);
            }
            this.info.Bool1 = Utility.Rand(this.rand, 100) < 75;
        }

        public TankBattalion()
        {
            this.Init();
        }

        public override int GetParamCount()
        {
            return 22;
        }

        public override int GetParamMainIndex()
        {
            return 0;
        }

        public override void SetParam(int index)
        {
            int sizesPerVariant = 2;
            // Even presets use size 5 and odd ones size 9, and index / 2 maps the 22 presets to
            // List1 0 to 10. For example, index 7 gives size 9 and List1 3.
            this.info.Int1 = ((index % 2 == 0) ? 5 : 9);
            this.info.Int2 = this.info.Int1;
            this.info.Bool1 = true;
            this.info.List1 = index / sizesPerVariant;
        }

        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
            return this.info.TextList1(language);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return this.Apply(srcImg, LanguageType.English);
        }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            return this.ApplyMaze(srcImg, language, this.info.Int1, this.info.Int2, 1, this.info.Bool1, true, false, Color.Black, Color.Black, Color.FromArgb(208, 0, 0), Color.Black, Color.FromArgb(255, 255, 0), 4, this.info.List1);
        }
    }
}
