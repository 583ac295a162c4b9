using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace GraphingLibrary
{
    /// <summary>
    /// The graphing window as an effect: a hosting program reads it from FormMain.Filter after OK and
    /// applies it to an image, which receives the plot at the image's size.
    /// </summary>
    public class Graph : Filter
    {
        private readonly ExpressionPlotter plotter;

        public Graph(ExpressionPlotter plotter)
        {
            this.plotter = plotter;
            Init();
        }

        public override void Init()
        {
            effectType = EffectType.PriberoGraphing;
        }

        public override Bitmap Apply(Bitmap src)
        {
            Bitmap dst = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb);
            plotter.Apply(dst);
            return dst;
        }
    }
}
