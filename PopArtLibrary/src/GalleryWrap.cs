/*
 * Adds a border of the given horizontal and vertical width around an image. Mirror fills the
 * border with reflected strips of the picture's own edges, while Filler leaves the border in the
 * fill colour. Resize instead stretches the whole picture to the enlarged size, and any other type
 * returns a copy. Settings live in the shared info slots, which the properties, the CSV loader and
 * the preset methods all write.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenleZa;

namespace PopArtLibrary {
    public class GalleryWrap : Filter {
        // parameters

        public override void Init() {
            this.effectType = EffectType.GalleryWrap;
            // Parameter slots are Int1, the horizontal border (360, range 0 to 1000); Int2, the
            // vertical border; Int3, the wrap type (0 to 10); and Color1, the fill colour (white).
            // The properties below read and write these slots.
            this.info.Initialize(
                this.effectType,
                true, true, false,
                /*params*/
                new IntParameter(LanguageItem.Size, 360, 0, 1000, LanguageItem.Xpixel, ""),
                new IntParameter(LanguageItem.Size, 360, 0, 1000, LanguageItem.Ypixel, ""),
                new IntParameter(LanguageItem.Size, 0, 0, 10, LanguageItem.Wrap, ""),
                /*params*/
                null, null, null, null, null,
                /*params*/
                new ColorParameter(LanguageItem.Size, Color.White, LanguageItem.ColorFill),
                null, null, null, null
             );
        }

        public override IFilter Clone() {
            return (base.Clone(new GalleryWrap()));
        }

        public override void OpenCSV(string file) {
            try {
                // When Utility.ValidString rejects the text, the current settings stay as they
                // were.
                if (!Utility.ValidString(file)) { return; }
                // Four fields are read in a fixed order: horizontal, vertical, wrap type as an
                // integer, and fill colour. A failing parse stops at that field, the fields before
                // it stay assigned, and the error is reported through ErrorBoxDev.
                string[] s = this.filterIO.Split(file);
                int i = 0;
                this.HorizontalPixels = int.Parse(s[i++]);
                this.VerticalPixels = int.Parse(s[i++]);
                this.GalleryWrapType = (GalleryWrapType) int.Parse(s[i++]);
                this.FillColor = FilterIO.StringToColor(s[i++]);
            } catch (Exception ex) { MyMsgBox.ErrorBoxDev(ex); }
        }

        public override int GetParamCount() {
            return 12;
        }

        public override void SetParam(int index) {
            // Presets 0 to 11 give square mirror borders of 5 to 60 pixels; for example, index 3
            // gives 20.
            this.HorizontalPixels = this.VerticalPixels = 5 + 5 * index;
            this.GalleryWrapType = GalleryWrapType.Mirror;
        }

        public override string GetParamName(int language, int index) {
            // The name is built by applying the preset, so asking for a name also changes the
            // filter's current settings.
            this.SetParam(index);
            return (LP.Text(language, LanguageItem.Pixels) + " = " + LP.Text(language, LanguageItem.Mirror));
        }

        public GalleryWrap() {
            this.Init();
        }

        public int HorizontalPixels {
            get { return this.info.Int1; }
            set { this.info.Int1 = value; }
        }

        public int VerticalPixels {
            get { return this.info.Int2; }
            set { this.info.Int2 = value; }
        }

        public GalleryWrapType GalleryWrapType {
            get { return (GalleryWrapType) this.info.Int3; }
            set { this.info.Int3 = (int) value; }
        }

        public Color FillColor { 
            get { return this.info.Color1; }
            set { this.info.Color1 = value; }
        }
            
        public override Bitmap Apply(Bitmap srcImg) {
            if (srcImg == null) { return null; }
            // A negative size, or both sizes zero, returns an unchanged copy. One side alone may
            // be zero: 0 and 20 gives borders only at the top and bottom.
            if (this.info.Int1 < 0 || this.info.Int2 < 0 || this.info.Int1 == 0 && this.info.Int2 == 0) { return (Bitmap) srcImg.Clone(); }

            // flexibility of wrap
            int width = srcImg.Width, height = srcImg.Height;
            // The border is capped at the image size because the mirror strips are cut from inside
            // the image. For example, a 400x300 image with 360 on both sides gives 360 and 300.
            int wrapWidth = Math.Min(width, this.info.Int1), wrapHeight = Math.Min(height, this.info.Int2);
            Bitmap newImg = null;
            // rect is where the source sits inside the new canvas, offset by the border on both
            // axes.
            Rectangle rect = new Rectangle(wrapWidth, wrapHeight, width, height);

            // draw wrap surface
            if (this.GalleryWrapType == GalleryWrapType.Mirror || this.GalleryWrapType == GalleryWrapType.Filler) {
                // The canvas grows by two borders on each axis, so 400x300 with borders of 360 and
                // 300 becomes 1120x900. It starts in Color1, which stays visible in the corners
                // for Mirror and across the whole border for Filler.
                newImg = MyImage.NewImage(srcImg, width + 2 * wrapWidth, height + 2 * wrapHeight, this.info.Color1);
                MyImage.Clear(newImg, rect);
                Graphics g = Graphics.FromImage(newImg);
                g.DrawImage(srcImg, rect, 0, 0, width, height, GraphicsUnit.Pixel);

                if (this.GalleryWrapType == GalleryWrapType.Mirror) {
                    // The leftmost wrapWidth columns are mirrored so that the picture's edge
                    // column meets its copy, then drawn at x 0 just below the top border.
                    Bitmap img = MyImage.Clone(srcImg, new Rectangle(0, 0, wrapWidth, height));
                    img.RotateFlip(RotateFlipType.RotateNoneFlipX);  // mirror
                    g.DrawImage(img, 0, wrapHeight);
                    Utility.DisposeImage(ref img);

                    // The rightmost wrapWidth columns are mirrored the same way and placed right
                    // after the picture, at x = width + wrapWidth.
                    img = MyImage.Clone(srcImg, new Rectangle(width - wrapWidth, 0, wrapWidth, height));
                    img.RotateFlip(RotateFlipType.RotateNoneFlipX);  // mirror
                    g.DrawImage(img, width + wrapWidth, wrapHeight);
                    Utility.DisposeImage(ref img);

                    img = MyImage.Clone(srcImg, new Rectangle(0, 0, width, wrapHeight));
                    // Rotate180FlipX has the effect of a vertical flip, so the top rows are
                    // reflected upward into the top border.
                    img.RotateFlip(RotateFlipType.Rotate180FlipX);  // flip
                    g.DrawImage(img, wrapWidth, 0);
                    Utility.DisposeImage(ref img);

                    // The bottom wrapHeight rows are reflected down into the bottom border.
                    img = MyImage.Clone(srcImg, new Rectangle(0, height - wrapHeight, width, wrapHeight));
                    img.RotateFlip(RotateFlipType.Rotate180FlipX);  // flip
                    g.DrawImage(img, wrapWidth, height + wrapHeight);
                    Utility.DisposeImage(ref img);
                }

                g.Dispose();
                g = null;
            }
            else if (this.GalleryWrapType == GalleryWrapType.Resize) {
                // Resize stretches the whole picture to the canvas size using the uncapped Int1
                // and Int2, so there is no separate border and the picture itself is scaled.
                newImg = new Resize(width + 2 * this.info.Int1, height + 2 * this.info.Int2, InterpolationMode.Bicubic).Apply(srcImg);
            }
            else {
                // Any other wrap type returns an unchanged copy.
                newImg = (Bitmap) srcImg.Clone();
            }

            // return
            return newImg;
        }
    }
}
