/*
 * Draws a maze inside a clip-art silhouette. The selected clip-art path is filled black on a white
 * canvas the size of the source, and that canvas, not the photo, goes to the shared ApplyMaze
 * routine. When there are no clip-art items, the source image goes to ApplyMaze unchanged. The
 * item list is stored by reference and passed on to clones, and Int3 selects an item once its
 * bounds match the list. RandomValues picks the cell size, flags and one of four colour schemes;
 * the 40 presets reuse that randomisation and then fix the size.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using RenleZa;

namespace PopArtLibrary
{
    public class MazeFromClipArt : MazeBase
    {
        private List<ClipArtItem> clipArtItems;

        public override IFilter Clone()
        {
            return base.Clone(new MazeFromClipArt(this.clipArtItems));
        }

        public override void RandomValues()
        {
            base.RandomValues();
            // rand.Next(35) yields 0 to 34, so Int1 falls in 6 to 40, and Int2 is a third of it:
            // 21 gives 7.
            this.info.Int1 = 6 + this.rand.Next(35);
            this.info.Int2 = this.info.Int1 / 3;
            this.info.Bool1 = Utility.Rand(this.rand, 100) < 75;
            this.info.Bool2 = Utility.Rand(this.rand, 100) < 75;
            int roll = Utility.Rand(this.rand, 100);
            // Above 80, light Color2 and Color3 are paired with dark Color4 and Color5; above 60
            // the pairing is reversed. Above 40, all five colours come from one random palette.
            // Otherwise only Color4 and Color5 change, to Color3 at half intensity, e.g. (200,
            // 120, 60) becomes (100, 60, 30).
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
            // This runs after the scheme is chosen, so it can override Color2 from any of the four
            // branches.
            if (Utility.Rand(this.rand, 100) < 33)
            {
                this.info.Color2 = this.info.Color1;
            }
        }

        public override int GetParamCount()
        {
            return 40;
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
            // List1 cycles through 0 to 3, so presets 0, 4, 8 and so on share a list value and
            // differ only in their random colours.
            this.info.List1 = index % 4;
        }

        public override string GetParamName(int language, int index)
        {
            this.SetParam(index);
            return this.info.TextList1(language);
        }

        public override void SetClipArtItems(List<ClipArtItem> clipArtItems, int language)
        {
            this.clipArtItems = clipArtItems;
            this.ClampClipArtIndex();
        }

        public MazeFromClipArt()
        {
            this.Init();
        }

        public MazeFromClipArt(List<ClipArtItem> clipArtItems)
        {
            this.Init();
            this.SetClipArtItems(clipArtItems, 0);
        }

        public void ClampClipArtIndex()
        {
            if (this.clipArtItems != null)
            {
                this.info.intPar[2].Minimum = 0;
                // An empty list gives Maximum -1; Apply never indexes the list in that case,
                // because it checks Count first.
                this.info.intPar[2].Maximum = this.clipArtItems.Count - 1;
                // The self-assignment passes the current value through the Int3 setter again after
                // the bounds change.
                this.info.Int3 = this.info.Int3;
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            return this.Apply(srcImg, LanguageType.English);
        }

        public override Bitmap Apply(Bitmap srcImg, LanguageType language)
        {
            Bitmap bitmap = srcImg;
            if (this.clipArtItems != null && this.clipArtItems.Count > 0)
            {
                // The bounds are applied again before Int3 indexes the list.
                this.ClampClipArtIndex();
                bitmap = MyImage.NewImage(srcImg, Color.White);
                Graphics graphics = Graphics.FromImage(bitmap);
                // The path is fitted to a rectangle with a 5% margin on each side, using integer
                // division. A 400x300 image gives origin (20, 15) and size 360x270.
                GraphicsPath graphicsPath = ShapeProvider.GetGraphicsPath(this.clipArtItems[this.info.Int3].gp, (float)(bitmap.Width / 20), (float)(bitmap.Height / 20), (float)(bitmap.Width * 9 / 10), (float)(bitmap.Height * 9 / 10), 0.0);
                graphics.FillPath(Brushes.Black, graphicsPath);
                graphicsPath.Dispose();
                graphicsPath = null;
                graphics.Dispose();
            }
            // Int1 fills both of the first two size arguments, and the zero-based List1 is shifted
            // up by one.
            Bitmap result = this.ApplyMaze(bitmap, language, this.info.Int1, this.info.Int1, this.info.Int2, this.info.Bool1, this.info.Bool2, this.info.Bool3, this.info.Color1, this.info.Color2, this.info.Color3, this.info.Color4, this.info.Color5, this.info.List1 + 1, 0);
            if (this.clipArtItems != null && this.clipArtItems.Count > 0)
            {
                // Only the canvas drawn here is disposed, never the caller's srcImg.
                Utility.DisposeImage(ref bitmap);
            }
            return result;
        }
    }
}
