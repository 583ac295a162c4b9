/*
 * Produces a shaded relief map. The source is blurred and posterized, and a 3x3 directional kernel
 * built from the light angle measures the brightness slope around every pixel. The resulting shade
 * is multiplied into one of five colours, chosen by the posterized brightness. UpdateAngle caches
 * the kernel, and Apply rebuilds it only when the angle setting changes. Pixels are read and
 * written through locked 32-bit buffers, and the tinted copy is handed with the source to
 * ApplyBrush, whose result is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using RenleZa;

namespace PopArtLibrary {
    public class ReliefMap : Filter {
        public ReliefMap() {
            Init();
        }

        public override void Init() {
            this.effectType = EffectType.ReliefMap;
            // Int1 is the posterize level count (180, range 0 to 255), Int2 the blur radius (5,
            // range 5 to 200) and Int3 the light angle in degrees (45). Color1 to Color5 tint the
            // brightness bands from darkest to lightest.
            this.info.Initialize(
                this.effectType,
                false, false, true, /*1*/new IntParameter(LanguageItem.Posterize, 180,    0, 255, LanguageItem.Levels, ""),
                                          /*2*/new IntParameter(LanguageItem.Blur,        5,    5, 200, LanguageItem.Radius, ""),
                                          /*3*/new IntParameter(LanguageItem.Angle,       45,   0, 360, LanguageItem.Degrees, ""),
                                          /*4*/null,
                                          /*5*/null,
                                          /*6*/null,
                                          /*7*/null,
                                          /*8*/null,
                                          new ColorParameter(Color.FromArgb(58, 207, 224), LanguageItem.Color1),
                                          new ColorParameter(Color.FromArgb(117, 215, 106), LanguageItem.Color2),
                                          new ColorParameter(Color.FromArgb(55, 160, 44), LanguageItem.Color3),
                                          new ColorParameter(Color.FromArgb(179, 120, 32), LanguageItem.Color4),
                                          new ColorParameter(Color.FromArgb(247, 247, 247), LanguageItem.Color5)
             );
        }

        public override IFilter Clone() {
            return (base.Clone(new ReliefMap()));
        }

        public override int GetParamCount() {
            return 20;
        }

        public override void SetParam(int index) {
            // Presets 0 to 19 set the level count from 12 to 240 in steps of 12; for example,
            // index 4 gives 60.
            this.info.Int1 = 12 + 12 * index;
        }

        public override string GetParamName(int language, int index) {
            // The name is built by applying the preset, so asking for a name also changes the
            // current level count.
            this.SetParam(index);
            return this.info.TextInt1(language, 1);
        }

        //----------------------------------------------
        // côte mathématiciens
        public double[,] kernel;
        /// <summary>
        /// Edge length of the kernel. The edge handling in Apply shifts a neighbour offset by only
        /// one step, which fits this size of 3.
        /// </summary>
        private int size = 3;
        /// <summary>
        /// The angle the kernel was last built for, compared with Int3 so that Apply rebuilds the
        /// kernel only when it changes.
        /// </summary>
        private int angle;
        /// <summary>
        /// Fills the 3x3 kernel with cosines of directions around the centre, shifted by the light
        /// angle, and sets the centre to 0. At angle 0 the middle row is 1, 0, -1 (cos 0, centre,
        /// cos pi), and the cells above and below the centre are cos(+-pi/2) = 0, so the kernel
        /// weighs left against right.
        /// </summary>
        public void UpdateAngle() {
            // mise à jour de la matrice kernel
            this.angle = this.info.Int3;
            if (this.kernel != null) { this.kernel = null; }
            this.kernel = new double[3, 3];

            // calcul des valeurs
            const Double _180 = Math.PI;
            const Double _45 = _180 / 4;
            // Degrees to radians: 45 gives pi/4.
            Double a = angle * 2 * _180 / 360;

            // calcul de la matrice X sur chaque point avec PI/4
            this.kernel[0, 0] =       Math.Cos(a + _45);
            this.kernel[0, 1] =       Math.Cos(a + 2 * _45);
            this.kernel[0, 2] =       Math.Cos(a + 3.1 * _45);
            this.kernel[1, 0] =       Math.Cos(a);
            this.kernel[1, 1] = 0;
            this.kernel[1, 2] =       Math.Cos(a + 4 * _45);
            this.kernel[2, 0] =       Math.Cos(a - _45);
            this.kernel[2, 1] =       Math.Cos(a - 2 * _45);
            this.kernel[2, 2] =       Math.Cos(a - 3.1 * _45);
        }

        public override unsafe Bitmap Apply(Bitmap srcImg) {
            // The kernel is rebuilt when it is missing or the angle setting differs from the one
            // it was built for.
            if (this.kernel == null || this.angle != this.info.Int3) { this.UpdateAngle(); }
            this.angle = this.info.Int3;
            //------------------------------

            // gaussian
            Bitmap cp = new GaussianBlur(this.info.Int2).Apply(srcImg);

            // posterize
            new Posterize(this.info.Int1).Apply(ref cp);

            //---------------------------
            // clone to colorize;
            int i, j, k, m, p;
            Double X;

            int width = srcImg.Width, height = srcImg.Height;
            // The slope is measured on the blurred and posterized copy cp, so it follows the broad
            // level steps. res starts as a copy of the source, and its alpha bytes stay as they
            // are because channel 3 is never written.
            Bitmap res = (Bitmap) srcImg.Clone();
            
            // ouverture
            BitmapData dst_data = Utility.LockBits(res, width, height);
            // In 32bpp ARGB each pixel is 4 bytes in the order B, G, R, A in memory, which is why
            // the code reads offsets 2, 1 and 0 for R, G and B.
            BitmapData cp_data = cp.LockBits(
                new Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // accès direct à la mémoire
            int nOffset = cp_data.Stride - width * 4;
            // Bytes per row, so a row offset k moves the pointer by k times this.
            int origine_col = cp_data.Stride;
            byte* srcPixel = (byte*) cp_data.Scan0.ToPointer();
            byte* dstPixel = (byte*) dst_data.Scan0.ToPointer();
            byte* pos;

            int middle_size = size >> 1;
            for (int l = 0; l < height; ++l) {
                for (int c = 0; c < width; ++c) {
                    // on considère la sous matrice entourant le point (l,c)

                    X = 0;
                    // i picks the kernel row (vertical offset k) and j the column (horizontal
                    // offset m).
                    for (i = 0; i < this.size; i++) {
                        k = i - middle_size;
                        // At the image edge the offset is pulled one step inward. On the top row k
                        // = -1 becomes 0, so the pixel's own row is sampled in place of the
                        // missing row above.
                        if (l + k < 0) { k = k + 1; } else if (l + k > height-1) { k = k - 1; }
                        for (j = 0; j < this.size; j++) {
                            m = j - middle_size;
                            if (c + m < 0) { m = m + 1; } else if (c + m > width-1) { m = m - 1; }

                            // calcul des 3 composantes
                            pos = srcPixel + (k * origine_col + m * 4);
                            // pos is relative to the current pixel. Its brightness, from 0 to 1,
                            // is scaled to 0 to 255 and weighted by the matching kernel entry, and
                            // X sums all nine neighbours.
                            X = X + kernel[i, j] * 255 * this.GetIntensity(*(pos + 2), *(pos + 1), *(pos + 0));
                        }
                    }

                    // On applique à chaque composante la forme du relief calculé
                    p = (int) X; // formule : modif = somme(chaqueélément * pixel coeffX) + 128
                    // The slope is centred on mid-grey, so a zero sum gives 128, and the result is
                    // clamped to 0 to 255.
                    p += 128; // relief de base : 128 (gris)
                    if (p > 255) { p = 255; }
                    if (p < 0) { p = 0; }
                    // on applique le relief sauf si on est dans un blanc strict
                    if (p != 128 || srcPixel[2] >= 50) { *(dstPixel + 2) = (byte) p; } // R
                    
                    // on teinte à l'intérieur du filtre
                    int lum = 2125 * srcPixel[2] + 7154 * srcPixel[1] + 721 * srcPixel[0];

                    // lum is the posterized pixel's brightness times 10000, since 2125 + 7154 +
                    // 721 = 10000, with a maximum of 2,550,000. Pure black uses Color1, brightness
                    // below 50 Color2, below 120 Color3, below 185 Color4, and the rest Color5.
                    // For example, mid-grey 128 gives 1,280,000 and Color4.
                    if (lum < 1) {
                        // Each channel is p times the colour divided by 128, capped at 255. A flat
                        // shade of p = 128 reproduces the colour exactly, and p = 200 with a red
                        // of 117 gives 182.
                        dstPixel[2] = (byte) Math.Min(255, p * this.info.Color1.R / 128);
                        dstPixel[1] = (byte) Math.Min(255, p * this.info.Color1.G / 128);
                        dstPixel[0] = (byte) Math.Min(255, p * this.info.Color1.B / 128);
                    }
                    else if (lum < 500000) {
                        dstPixel[2] = (byte) Math.Min(255, p * this.info.Color2.R / 128);
                        dstPixel[1] = (byte) Math.Min(255, p * this.info.Color2.G / 128);
                        dstPixel[0] = (byte) Math.Min(255, p * this.info.Color2.B / 128);
                    }
                    else if (lum < 1200000) {
                        dstPixel[2] = (byte) Math.Min(255, p * this.info.Color3.R / 128);
                        dstPixel[1] = (byte) Math.Min(255, p * this.info.Color3.G / 128);
                        dstPixel[0] = (byte) Math.Min(255, p * this.info.Color3.B / 128);
                    }
                    else if (lum < 1850000) {
                        dstPixel[2] = (byte) Math.Min(255, p * this.info.Color4.R / 128);
                        dstPixel[1] = (byte) Math.Min(255, p * this.info.Color4.G / 128);
                        dstPixel[0] = (byte) Math.Min(255, p * this.info.Color4.B / 128);
                    }
                    else if (lum < 2560000) {
                        dstPixel[2] = (byte) Math.Min(255, p * this.info.Color5.R / 128);
                        dstPixel[1] = (byte) Math.Min(255, p * this.info.Color5.G / 128);
                        dstPixel[0] = (byte) Math.Min(255, p * this.info.Color5.B / 128);
                    }
                    else { dstPixel[2] = (byte) p; dstPixel[1] = (byte) p; dstPixel[0] = (byte) p; }

                    // Moves both pointers to the next 4-byte pixel.
                    srcPixel += 4; dstPixel += 4;
                }
                // Skips the padding bytes at the end of each row.
                srcPixel += nOffset; dstPixel += nOffset;
            }

            // fermeture
            Utility.UnlockBits(res, dst_data);
            cp.UnlockBits(cp_data);

            // The helper copy is released only after it is unlocked; res goes on to ApplyBrush.
            Utility.DisposeImage(ref cp);

            //------
            return this.ApplyBrush(srcImg, res);
        }

        private Double GetIntensity(byte R, byte G, byte B) {
            // Luma weights 0.299, 0.587 and 0.114 divided by 255 give 0 for black and 1 for white.
            return (((0.114 * B) + (0.587 * G) + (0.299 * R)) / 255);
        }
    }
}
