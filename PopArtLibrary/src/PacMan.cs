/*
 * Configures the shared maze routine for an arcade-style maze: one size setting, a smoothing flag
 * and two colours, with the three other colours fixed to black. The twenty presets set the size
 * from 5 to 24, with smoothing on.
 */
using System;
using System.Drawing;

using RenleZa;

namespace PopArtLibrary
{
    public class PacMan : MazeBase
    {
        private MazeGenerator mazeGenerator = new MazeGenerator();

        public override void Init()
        {
            base.effectType = EffectType.PacMan;
            // Int1 is the maze size (default 12, range 5 to 200) and Bool1 is smoothing. Color1
            // and Color2 are the only colours Apply passes through.
            this.info.Initialize(base.effectType, false, true, true, new IntParameter(LanguageItem.MazeSize, 12, 5, 200, LanguageItem._5_200Pixel, ""), new BoolParameter(LanguageItem.Smoothing, true, LanguageItem.DrawSmoothBordersToTheShapes), null, new ColorParameter(LanguageItem.StartColor, Color.FromArgb(33, 33, 222), LanguageItem.Light), new ColorParameter(LanguageItem.MazeBackgroundColor, Color.FromArgb(255, 255, 255), LanguageItem.SetTheBackgroundColor));
            this.info.Maximized = true;
            this.info.ExportAsLayers = true;
        }

        public override IFilter Clone()
        {
            return base.Clone(new PacMan());
        }

        public override void RandomValues()
        {
            base.RandomValues();
            // rand.Next(35) yields 0 to 34, so the size falls in 6 to 40.
            this.info.Int1 = 6 + this.rand.Next(35);
            this.info.Bool1 = Utility.Rand(this.rand, 100) < 75;
        }

        public PacMan()
        {
            this.Init();
        }

        public override int GetParamCount()
        {
            return 20;
        }

        public override int GetParamMainIndex()
        {
            return 1;
        }

        public override void SetParam(int index)
        {
            this.info.Int1 = 5 + index;
            this.info.Bool1 = true;
        }

        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
            return this.info.TextInt1(language, 1);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return this.Apply(srcImg, LanguageType.English);
        }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            // The third argument is the smaller of width/Int1 and height/Int1, divided by 5. A
            // 600x400 image with size 12 gives min(50, 33) / 5 = 6.
            return this.ApplyMaze(srcImg, language, this.info.Int1, this.info.Int1, Math.Min(srcImg.Width / this.info.Int1, srcImg.Height / this.info.Int1) / 5, this.info.Bool1, true, false, Color.Black, Color.Black, Color.Black, this.info.Color1, this.info.Color2, 3, 0);
        }
    }
}
