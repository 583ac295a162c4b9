/*
 * Ages a photo with fixed colour, contrast and saturation shifts, then stretches a chosen crack
 * texture over it. Each texture is loaded from disk on first use and cached per style. Init
 * registers the one crack-style list parameter, and SetParam and GetParamName drive that same
 * value. Apply reads the style, runs the colour filters in sequence, draws the overlay and
 * sharpens before handing the result to ApplyBrush.
 */
using System.Drawing;
using RenleZa;
using System.Drawing.Drawing2D;

namespace PopArtLibrary
{
    public class PaintingOnCrackedWall : Filter, IFilter
    {
        public override void Init()
        {
            effectType = EffectType.PaintingOnCrackedWall;
            // The one list parameter picks the crack style, defaulting to 0 and bounded to 0 ..
            // CRACK_COUNT - 1, so every entry of CRACK_FILES is reachable.
            info.Initialize(effectType, true, false, false, new ListParameter[] {
                new ListParameter(LanguageItem.CrackStyle, 0, 0, PopArtLibrary.MySettings.CRACK_COUNT - 1, LanguageItem.NoteCrackStyle, "")});
        }
        public override IFilter Clone()
        {
            // The fresh instance is built with its own empty crack caches before base.Clone fills
            // in the rest.
            PaintingOnCrackedWall r = new PaintingOnCrackedWall();
            return base.Clone(r);
        }

        #region member variable
        /// <summary>
        /// Per-style cache of crack overlays, indexed like CRACK_FILES; a slot stays null until
        /// that style is first applied, and a failed load leaves it null, so the next Apply tries
        /// the file again.
        /// </summary>
        private Bitmap [] crackImg = new Bitmap[PopArtLibrary.MySettings.CRACK_COUNT];
        /// <summary>
        /// Cache of 90-degree-turned copies, built only when a landscape crack meets a portrait
        /// photo.
        /// </summary>
        private Bitmap[] crackImg_rotated = new Bitmap[PopArtLibrary.MySettings.CRACK_COUNT];
        private TransparencyFromColor transparencyFromColor = new TransparencyFromColor();

        private RedGreenBlue redGreenBlue = new RedGreenBlue();
        private BrightnessContrast brightnessContrast = new BrightnessContrast();
        private HSLCorrection hslCorrection = new HSLCorrection();
        private UnsharpMask unsharpMask = new UnsharpMask(EffectType.UnsharpMask);
        #endregion

        public PaintingOnCrackedWall()
        {
            Init();
        }

        /// <summary>
        /// One preview entry per crack style, so parameter index N maps straight to List1 = N.
        /// </summary>
        public override int GetParamCount()
        {
            return PopArtLibrary.MySettings.CRACK_COUNT;
        }

        public override int GetParamMainIndex()
        {
            return 1;
        }

        public override void SetParam(int index)
        {
            info.List1 = index;
        }

        /// <summary>
        /// Writes index into List1 before reading the label, so asking for a name also changes the
        /// filter's current style.
        /// </summary>
        public override string GetParamName(int language, int index)
        {
            SetParam(index);
            return info.TextList1(language);
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // Clamping keeps an out-of-range List1 from indexing past the caches; e.g. List1 =
            // CRACK_COUNT + 2 becomes CRACK_COUNT - 1.
            int crackIndex = Utility.Clamp(info.List1, 0, PopArtLibrary.MySettings.CRACK_COUNT - 1);

            if (crackImg[crackIndex] == null)
            {
                crackImg[crackIndex] = MyImage.FromFile(FullPath(PopArtLibrary.MySettings.CRACK_PATH + PopArtLibrary.MySettings.CRACK_FILES[crackIndex]));
                if (crackImg[crackIndex] != null)
                {
                    transparencyFromColor.info.Bool2 = true;
                    // Transparency is applied in place to the cached bitmap, so it runs once per
                    // style and later calls reuse the converted texture.
                    transparencyFromColor.Apply(ref crackImg[crackIndex]);
                }
            }

            // When the crack file can't be loaded, the photo comes back as an unfiltered copy
            // rather than null.
            if (crackImg[crackIndex] == null)
                return (Bitmap)srcImg.Clone();

            redGreenBlue.info.Int1 = 5;
            redGreenBlue.info.Int2 = 0;
            redGreenBlue.info.Int3 = -20;
            // The RGB shift creates the working bitmap; brightness/contrast and HSL then adjust
            // that same bitmap in place.
            Bitmap result = redGreenBlue.Apply(srcImg);

            brightnessContrast.info.Int1 = 5;
            brightnessContrast.info.Int2 = 140;
            brightnessContrast.Apply(ref result);

            hslCorrection.info.Int1 = 0;
            hslCorrection.info.Int2 = 10;
            hslCorrection.info.Int3 = 0;
            hslCorrection.Apply(ref result);

            Graphics g = Graphics.FromImage(result);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // A landscape crack over a portrait photo would be squashed, so a turned copy is used;
            // e.g. a 1200x800 crack on a 600x900 photo is turned to 800x1200 and then scaled into
            // 600x900.
            if (crackImg[crackIndex].Width > crackImg[crackIndex].Height && result.Width < result.Height)
            {
                if (crackImg_rotated[crackIndex] == null)
                {
                    crackImg_rotated[crackIndex] = (Bitmap)crackImg[crackIndex].Clone();
                    crackImg_rotated[crackIndex].RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                g.DrawImage(crackImg_rotated[crackIndex], new Rectangle(0, 0, result.Width, result.Height), 0, 0,
                    crackImg_rotated[crackIndex].Width, crackImg_rotated[crackIndex].Height, GraphicsUnit.Pixel);
            }
            else
            {
                // The overlay is stretched with bicubic scaling to cover the whole result whatever
                // its own size; its transparent areas let the photo show through.
                g.DrawImage(crackImg[crackIndex], new Rectangle(0, 0, result.Width, result.Height), 0, 0, 
                    crackImg[crackIndex].Width, crackImg[crackIndex].Height, GraphicsUnit.Pixel);
            }

            g.Dispose();
            g = null;

            unsharpMask.info.Int1 = 5;
            unsharpMask.info.Int2 = 5;
            unsharpMask.info.Int3 = 0;
            unsharpMask.info.Bool1 = false;
            // Sharpening after the overlay also crisps the crack lines themselves.
            unsharpMask.Apply(ref result);

            return ApplyBrush(srcImg, result);
        }
        
    }
}
