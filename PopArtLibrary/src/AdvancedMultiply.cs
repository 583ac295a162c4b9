/*
 * Builds a picture made of a W by H grid of copies of the source, where each cell can be mirrored,
 * flipped and turned according to its entries in the per-cell tables. Apply first shrinks the
 * source when MaxImageSize is set and the whole grid would hold more pixels than that. It then
 * walks every cell, works out the single RotateFlip transform the cell's flags amount to, and
 * draws the result at the cell's position, either itself or through DrawImage. Quarter-turned
 * cells are scaled back into the cell's width and height. The tables, grid size and limit persist
 * between calls, and Clone carries all of them over.
 */
using System.Drawing;
using RenleZa;

namespace PopArtLibrary {
    public class AdvancedMultiply : Filter {
        // parameters
        static public int MAX = 20;

        // data
        public bool[ , ] fliph = new bool[MAX, MAX];
        /// <summary>
        /// Per-cell tables indexed [column, row]. Apply reads them for every i below W and j below
        /// H, so W and H must not exceed MAX (20) or the lookups go out of range.
        /// </summary>
        public bool[ , ] flipv = new bool[MAX, MAX];
        public bool[ , ] rotate = new bool[MAX, MAX];
        /// <summary>
        /// Only read when the cell's rotate flag is set. Reset fills it with Rotate90FlipNone, so
        /// switching rotate on alone gives a quarter turn.
        /// </summary>
        public RotateFlipType[ , ] rotateFlipType = new RotateFlipType[MAX, MAX];

        // masuring
        int maxImageSize, w, h;

        // get, set
        public int MaxImageSize {
            // Upper bound on the pixel count of the whole output grid; 0 means no limit.
            get { return this.maxImageSize; }
            set { this.maxImageSize = value; }
        }

        /// <summary>
        /// W is the number of copies across and H the number down.
        /// </summary>
        public int W {
            get { return this.w; }
            set { this.w = value; }
        }

        public int H {
            get { return this.h; }
            set { this.h = value; }
        }

        // filter
        public override void Init() {
            this.effectType = EffectType.AdvancedMultiply;
            // The default grid is 2 by 2 with every cell untransformed and no size limit.
            this.w = 2; this.h = 2;
            this.Reset();
            this.MaxImageSize = 0;
        }

        /// <summary>
        /// Array.Clone gives the copy its own arrays of these value types, so changing the copy's
        /// flags leaves this instance unchanged.
        /// </summary>
        public override IFilter Clone() {
            AdvancedMultiply copy = new AdvancedMultiply();
            copy.w = this.w; copy.h = this.h;
            copy.maxImageSize = this.maxImageSize;
            copy.fliph = (bool[ , ]) this.fliph.Clone();
            copy.flipv = (bool[ , ]) this.flipv.Clone();
            copy.rotate = (bool[ , ]) this.rotate.Clone();
            copy.rotateFlipType = (RotateFlipType[ , ]) this.rotateFlipType.Clone();
            return copy;
        }

        public AdvancedMultiply() {
            this.Init();
        }
        /// <summary>
        /// Clears all MAX by MAX cells, not only the W by H cells in use.
        /// </summary>
        public void Reset() {
            for (int i = 0; i < MAX; ++i) {
                for (int j = 0; j < MAX; ++j) {
                    this.fliph[i, j] = false;
                    this.flipv[i, j] = false;
                    this.rotate[i, j] = false;
                    this.rotateFlipType[i, j] = RotateFlipType.Rotate90FlipNone;
                }
            }
        }

        /// <summary>
        /// Draws one cell; when no cached bitmap is given it builds a rotated copy that is
        /// disposed after drawing. Quarter turns are squeezed back into the cell's size.
        /// </summary>
        private void DrawImage(Graphics g, Bitmap orgImg, int i, int j, Bitmap bm, RotateFlipType rfType) {
            // Records ownership: only a bitmap built here is disposed here, and a bitmap passed in
            // as bm is left for the caller.
            bool created = bm == null;
            if (bm == null) {
                bm = (Bitmap) orgImg.Clone();
                bm.RotateFlip(rfType);
            }

            // A quarter turn swaps width and height. For example, a 300x200 cell image becomes
            // 200x300, and drawing it into the 300x200 destination rectangle squeezes it back so
            // it fills exactly one cell without covering its neighbours.
            if (rfType == RotateFlipType.Rotate90FlipNone || rfType == RotateFlipType.Rotate270FlipNone) {
                g.DrawImage(bm, new Rectangle(i * orgImg.Width, j * orgImg.Height, orgImg.Width, orgImg.Height), 0, 0, bm.Width, bm.Height, GraphicsUnit.Pixel);
            }
            else {
                // Half turns and flips keep the size, so the image is drawn unscaled at the cell's
                // top-left corner.
                g.DrawImage(bm, i * orgImg.Width, j * orgImg.Height);
            }

            if (created) {
                bm.Dispose();
            }
        }

        public override Bitmap Apply(Bitmap srcImg) {
            // resize
            Bitmap input, output;
            // The products are computed in long so that a large grid of a large picture cannot
            // overflow int.
            if (this.maxImageSize != 0 && (long) this.w * srcImg.Width * this.h * srcImg.Height > this.maxImageSize) {
                // k is the square root of limit over total, and scaling both sides by k shrinks
                // the area by k squared. For example, a 2x2 grid of a 1000x1000 source with a
                // limit of 1,000,000 gives a total of 4,000,000 and k = 0.5, so input is 500x500
                // and output 1000x1000.
                double k = (float) System.Math.Sqrt((double) this.maxImageSize/((long) this.w * srcImg.Width * this.h * srcImg.Height));
                input = new Resize((int) (k * srcImg.Width), (int) (k * srcImg.Height), System.Drawing.Drawing2D.InterpolationMode.Bilinear).Apply(srcImg);
            }
            else {
                // Working on a clone means that disposing input at the end never touches the
                // caller's bitmap.
                input = (Bitmap) srcImg.Clone();
            }

            // cloning
            output = MyImage.NewImage(input, this.w * input.Width, this.h * input.Height);
            // Output is W times the input width by H times the input height, and cell (i, j)
            // starts at (i * width, j * height).
            Graphics g = Graphics.FromImage(output);

            // init img
            Bitmap inputRotate90 = null, inputRotate180 = null, inputRotate270 = null;
            // These are passed to DrawImage as its bm argument. While they are null, DrawImage
            // builds and disposes its own rotated copy for each cell; the DisposeImage calls at
            // the end release whatever they hold.
            Bitmap inputFlipH180V = null, inputFlipH = null, inputFlipV = null;

            // calculate
            for (int i = 0; i < this.w; ++i) {
                // i runs over columns (x) and j over rows (y).
                for (int j = 0; j < this.h; ++j) {
                    //--------

                    // position
                    // position + rotate + fliph + flipv
                    if (this.rotate[i, j] && (this.fliph[i, j] || this.flipv[i, j])) {
                        // With a half turn the flags collapse into one transform. Both flips equal
                        // a half turn, which cancels the turn and leaves a plain copy. A vertical
                        // flip plus a half turn equals a horizontal mirror. A horizontal mirror
                        // plus a half turn equals a vertical flip, which is what Rotate180FlipX
                        // does.
                        if (this.rotateFlipType[i, j] == RotateFlipType.Rotate180FlipNone) {
                            if (this.fliph[i, j] && this.flipv[i, j]) {
                                // fliph + flipv = rotate180
                                g.DrawImage(input, i * input.Width, j * input.Height);
                            }
                            else if (!this.fliph[i, j] && this.flipv[i, j]) {
                                // fliph alone = yaw180
                                this.DrawImage(g, input, i, j, inputFlipV, RotateFlipType.RotateNoneFlipX);
                            }
                            else if (this.fliph[i, j] && !this.flipv[i, j]) {
                                // flipv alone = pitch180
                                this.DrawImage(g, input, i, j, inputFlipH, RotateFlipType.Rotate180FlipX);
                            }
                            else {
                                g.DrawImage(input, i * input.Width, j * input.Height);
                            }
                        }
                        else {
                            try {
                                // For other turn types the flips are applied first and the quarter
                                // turn second. The order matters, because mirroring after a
                                // quarter turn would reverse the other axis of the picture.
                                Bitmap bit = (Bitmap) input.Clone();

                                // index
                                if (this.fliph[i, j] && this.flipv[i, j]) {
                                    // Mirroring both ways is the same as a half turn.
                                    bit.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                }
                                else if (this.fliph[i, j]) {
                                    bit.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                }
                                else if (this.flipv[i, j]) {
                                    // Rotate180FlipX has the effect of a vertical flip.
                                    bit.RotateFlip(RotateFlipType.Rotate180FlipX);
                                }

                                // pos
                                if (this.rotateFlipType[i, j] == RotateFlipType.Rotate90FlipNone) {
                                    // Only 90 and 270 add a turn here; any other stored type
                                    // leaves the flipped image unturned.
                                    bit.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                }
                                else if (rotateFlipType[i, j] == RotateFlipType.Rotate270FlipNone) {
                                    bit.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                }

                                // draw
                                if (this.rotateFlipType[i, j] == RotateFlipType.Rotate90FlipNone || this.rotateFlipType[i, j] == RotateFlipType.Rotate270FlipNone) {
                                    // The same squeeze as in DrawImage keeps a quarter-turned
                                    // image inside its cell.
                                    g.DrawImage(bit, new Rectangle(i * input.Width, j * input.Height, input.Width, input.Height), 0, 0, bit.Width, bit.Height, GraphicsUnit.Pixel);
                                }
                                else {
                                    g.DrawImage(bit, i * input.Width, j * input.Height);
                                }

                                // If any step in this block throws, the catch paints an
                                // untransformed copy into the cell instead.
                                Utility.DisposeImage(ref bit);
                            } catch { g.DrawImage(input, i * input.Width, j * input.Height); }
                        }
                    }

                    // position + rotate
                    else if (this.rotate[i, j] && this.rotateFlipType[i, j] == RotateFlipType.Rotate90FlipNone) {
                        // Rotation only with a known turn type. If rotate is set with some other
                        // type, the cell falls through to the flip tests and, with no flips, to a
                        // plain copy.
                        this.DrawImage(g, input, i, j, inputRotate90, RotateFlipType.Rotate90FlipNone);
                    }
                    else if (this.rotate[i, j] && this.rotateFlipType[i, j] == RotateFlipType.Rotate180FlipNone) {
                        this.DrawImage(g, input, i, j, inputRotate180, RotateFlipType.Rotate180FlipNone);
                    }
                    else if (this.rotate[i, j] && this.rotateFlipType[i, j] == RotateFlipType.Rotate270FlipNone) {
                        this.DrawImage(g, input, i, j, inputRotate270, RotateFlipType.Rotate270FlipNone);
                    }

                    // position + fliph + flipv
                    else if (this.fliph[i, j] && this.flipv[i, j]) {
                        // Without rotation, mirroring both ways is drawn as a single half turn.
                        this.DrawImage(g, input, i, j, inputFlipH180V, RotateFlipType.Rotate180FlipNone);
                    }
                    else if (this.fliph[i, j]) {
                        this.DrawImage(g, input, i, j, inputFlipH, RotateFlipType.RotateNoneFlipX);
                    }
                    else if (this.flipv[i, j]) {
                        this.DrawImage(g, input, i, j, inputFlipV, RotateFlipType.Rotate180FlipX);
                    }

                    // position
                    else {
                        // A cell with no flags gets a direct copy.
                        g.DrawImage(input, i * input.Width, j * input.Height);
                    }
                    //--------
                }
            }
  
            // dispose
            g.Dispose();
            // The Graphics is released before output is returned, so all drawing on the bitmap is
            // finished.
            g = null;
            Utility.DisposeImage(ref inputRotate90);
            Utility.DisposeImage(ref inputRotate180);
            Utility.DisposeImage(ref inputRotate270);
            Utility.DisposeImage(ref inputFlipH180V);
            Utility.DisposeImage(ref inputFlipH);
            Utility.DisposeImage(ref inputFlipV);
            // input is this method's own clone or resized copy, so freeing it leaves srcImg
            // intact; output belongs to the caller.
            Utility.DisposeImage(ref input);

            // return img
            return output;
        }
    }
}
