/*
 * Lightens (dodging) or darkens (burning) an image by scaling each pixel's HSL lightness by an
 * exposure percentage. Apply copies the source bitmap and locks both bitmaps, then converts each
 * pixel to HSL, adjusts its lightness and writes the new red, green and blue into the copy. The
 * exposure value is the filter's state and goes through SetXML, while the effect type given at
 * construction picks the direction.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;

using RenleZa;

namespace PopArtLibrary
{
    public class DodgeBurn : Filter
    {
        #region Variables

        // Exposure value
        private int exposure;

        #endregion

        public override void Init()
        {
            exposure = 0;
        }


        public override IFilter Clone()
        {
            return ( base.Clone( new DodgeBurn( effectType ) ) );
        }

        // Save/load XML
        public override void SetXML( bool save, XmlDocument xmlDoc, XmlElement xmlCustomData )
        {
            XML.SetInt( save, xmlDoc, xmlCustomData, "Exposure", ref exposure );
        }


        // Constructor
        public DodgeBurn( EffectType effectType ) :
            base( )
        {
            Init( );
            this.effectType = effectType;
        }


        #region Properties

        public int Exposure
        {
            get { return exposure; }
            // Values outside 0 to 100 are ignored and the previous exposure is kept.
            set { if ( ( value >= 0 ) && ( value <= 100 ) ) exposure = value; }
        }


        #endregion
        public unsafe override Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;
            Bitmap dst = (Bitmap) srcImg.Clone();

            BitmapData dstData = Utility.LockBits(dst, width, height);
            BitmapData srcData = Utility.LockBits(srcImg, width, height, ImageLockMode.ReadOnly);

            // Row padding beyond the 4-byte pixels, skipped at the end of each row.
            int offset = srcData.Stride - width * 4, i, j;

            byte* src = (byte*)srcData.Scan0.ToPointer();
            byte* dstPixel = (byte*)dstData.Scan0.ToPointer();
            ColorSpace.HSL hsl; RGB rgb;

            for (i = 0; i < height; i++)
            {
                for (j = 0; j < width; j++)
                {
                    // Bytes are in blue, green, red order, so index 2 is red.
                    hsl = ColorSpace.ColorSpaceConverter.RGB2HSL(src[2], src[1], src[0]);

                    if (effectType == EffectType.Dodging)
                    {
                        // With exposure 50, lightness 0.8 becomes 1.2 and is capped at 1.0.
                        hsl.L = Math.Min(1.0, hsl.L * (1 + exposure / 100.0));
                    }
                    else  //Burning
                    {
                        // With exposure 50, lightness 0.8 becomes 0.4, and exposure 100 turns
                        // every pixel black.
                        hsl.L = Math.Max(0.0, hsl.L * (1 - exposure / 100.0));
                    }

                    rgb = ColorSpace.ColorSpaceConverter.HSL2RGB(hsl);

                    dstPixel[2] = rgb.Red;
                    dstPixel[1] = rgb.Green;
                    // The fourth byte is never written, so it keeps the value cloned from the
                    // source.
                    dstPixel[0] = rgb.Blue;

                    src += 4;
                    dstPixel += 4;
                }
                src += offset;
                dstPixel += offset;
            }

            Utility.UnlockBits(dst, dstData);
            Utility.UnlockBits(srcImg, srcData);

            return dst;
        }
    }
}
