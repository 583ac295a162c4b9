/*
 * Darkens the edges of an image. A black layer the size of the source gets an alpha that rises
 * with distance from the center; the layer is then blurred and drawn over a copy of the source.
 * Int1 sets how far from the center the darkening starts, and Int2 how dark the corners get.
 * Unlike the other filters here, the result is returned without ApplyBrush.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary
{
    /// <summary>
    /// Black window effect
    /// </summary>
    public class Vignette : Filter
    {
        #region Initialize

        public override void Init()
        {
            effectType = EffectType.Vignette;
            info.Initialize(effectType, false, true, true,
                // Hard
                new IntParameter(LanguageItem.Hard, 50, 1, 100, LanguageItem.percent, "%"),
                // Soft
                new IntParameter(LanguageItem.Soft, 100, 0, 100, LanguageItem.radius, "%"));
        }

        public override IFilter Clone()
        {
            return base.Clone(new Vignette());
        }

        #endregion

        public Vignette()
        {
            Init();
        }

        #region Params

        public override int GetParamCount()
        {
            return 15;
        }

        public override int GetParamMainIndex()
        {
            return 6;
        }
        public override void SetParam(int index)
        {
            // The 15 indexes give 10 to 80; the main index 6 gives 40.
            info.Int1 = 10 + 5 * index;
        }

        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextInt1(language, 1);
        }

        #endregion

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            Bitmap imgBlack = MyImage.NewImage(srcImg, Color.Black);
            int wi = imgBlack.Width;
            int he = imgBlack.Height;
            // outc is the distance from the center to a corner. The fade starts at outRadius and
            // spans inRadius, which equals outc * Int1 / 100, so it ends at the corners. Int1's
            // minimum of 1 keeps inRadius above zero.
            float outc = MyMath.Pythagoras(wi, he) / 2;
            float outRadius = outc * (100 - info.Int1) / 100;
            float inRadius = outc - outRadius;
            int p2 = info.Int2; // áttetszőség lágybb-softTrans
            float hw = wi / 2;
            float hh = he / 2;

            BitmapData bmData = Utility.LockBits(imgBlack, wi, he);
            // Four bytes per pixel are used, with the fourth as alpha. Only that byte is written,
            // so the color stays black.
            int scanOffset = bmData.Stride - wi * 4;

            byte* ptr = (byte*)(bmData.Scan0.ToPointer());

            for (int i = 0; i < he; ++i)
            {
                for (int j = 0; j < wi; ++j)
                {
                    // Radius
                    byte v = 0;
                    float r = MyMath.Pythagoras(j - hw, i - hh);
                    if (r > outRadius)
                    {
                        // Soft
                        if (p2 < 100)
                        {
                            // Example: 600x800 gives outc 500, and Int1 50 gives outRadius 250. A
                            // pixel at r 375 gets alpha 127 with Int2 100, or 63 with Int2 50.
                            // Corners reach 255 * Int2 / 100.
                            v = (byte)(255 * p2 * (r - outRadius) / inRadius / 100);
                        }
                        else
                        {
                            v = (byte)(255 * (r - outRadius) / inRadius);
                        }
                    }
                    ptr[3] = v;
                    ptr += 4;
                }
                ptr += scanOffset;
            }
            // unlock
            imgBlack.UnlockBits(bmData);

            // The blurred copy is the one drawn over the source; the unblurred layer is disposed
            // right after.
            Bitmap imgBlack2 = new GaussianBlur(100).Apply(imgBlack);

            Utility.DisposeImage(ref imgBlack);
            Bitmap dstImg = MyImage.Clone(srcImg);
            Graphics.FromImage(dstImg).DrawImage(imgBlack2, 0, 0);

            Utility.DisposeImage(ref imgBlack2);

            return dstImg;
        }
    }
}
