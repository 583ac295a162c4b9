using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace RenleZa
{
    /// <summary>
    /// Bitmap helpers every effect calls: new, cloned, loaded and saved images. Images made here are 32bpp ARGB.
    /// </summary>
    public static partial class MyImage
    {
        public static readonly Color TransparentColor = Color.Transparent;

        #region NewImage
        public static Bitmap NewImage(int width, int height)
        {
            return new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        public static Bitmap NewImage(int width, int height, float dpiX, float dpiY)
        {
            Bitmap bmp = NewImage(width, height);
            // Files without a resolution load with 0 dpi under libgdiplus, which SetResolution refuses.
            if (dpiX > 0 && dpiY > 0) bmp.SetResolution(dpiX, dpiY);
            return bmp;
        }

        public static Bitmap NewImage(int width, int height, Color color, float dpiX, float dpiY)
        {
            Bitmap bmp = NewImage(width, height, dpiX, dpiY);
            Clear(bmp, color);
            return bmp;
        }

        /// <summary>A transparent image of the size and resolution of src.</summary>
        public static Bitmap NewImage(Image src) { return NewImage(src, src.Width, src.Height); }

        public static Bitmap NewImage(Image src, Color color) { return NewImage(src, src.Width, src.Height, color); }

        public static Bitmap NewImage(Image src, int width, int height)
        {
            return NewImage(width, height, src.HorizontalResolution, src.VerticalResolution);
        }

        public static Bitmap NewImage(Image src, int width, int height, Color color)
        {
            return NewImage(width, height, color, src.HorizontalResolution, src.VerticalResolution);
        }

        public static Bitmap NewImage(Graphics g, int width, int height) { return NewImage(width, height, g.DpiX, g.DpiY); }

        public static Bitmap NewImage(Graphics g, int width, int height, Color color)
        {
            return NewImage(width, height, color, g.DpiX, g.DpiY);
        }

        /// <summary>An 8bpp indexed image with a 256-step gray palette.</summary>
        public static Bitmap NewGrayscaleImage(int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = bmp.Palette;
            for (int i = 0; i < 256; i++)
                palette.Entries[i] = Color.FromArgb(i, i, i);
            bmp.Palette = palette;
            return bmp;
        }

        public static Bitmap TempImage(int size) { return NewImage(size, size); }
        #endregion

        #region Clone
        public static Bitmap Clone(Image img) { return Clone(img, PixelFormat.Format32bppArgb); }

        public static Bitmap Clone(Image img, PixelFormat format)
        {
            Bitmap bmp = new Bitmap(img.Width, img.Height, format);
            if (img.HorizontalResolution > 0 && img.VerticalResolution > 0) bmp.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
            }
            return bmp;
        }

        /// <summary>The part of src inside rect; pixels outside src stay transparent.</summary>
        public static Bitmap Clone(Bitmap src, Rectangle rect)
        {
            Bitmap dst = NewImage(src, rect.Width, rect.Height);
            CopyPixels(src, rect, dst, Point.Empty);
            return dst;
        }

        public static Bitmap Clone(Bitmap src, RectangleF rect)
        {
            Bitmap dst = NewImage(src, Math.Max(1, (int)Math.Ceiling(rect.Width)), Math.Max(1, (int)Math.Ceiling(rect.Height)));
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(src, new RectangleF(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
            }
            return dst;
        }

        /// <summary>The centred square of src with the shorter side.</summary>
        public static Bitmap CloneSquare(Bitmap src)
        {
            int side = Math.Min(src.Width, src.Height);
            return Clone(src, new Rectangle((src.Width - side) / 2, (src.Height - side) / 2, side, side));
        }

        public static Bitmap SquareImage(Bitmap src) { return CloneSquare(src); }

        /// <summary>A copy with a transparent one-pixel edge around it; src sits at (1, 1).</summary>
        public static Bitmap CloneWithEdge1(Bitmap src)
        {
            Bitmap dst = NewImage(src, src.Width + 2, src.Height + 2);
            CopyPixels(src, new Rectangle(0, 0, src.Width, src.Height), dst, new Point(1, 1));
            return dst;
        }

        /// <summary>Replaces img by its copy with a transparent edge, so rotated drawing gets smooth borders.</summary>
        public static void CloneWithEdge2(ref Bitmap img)
        {
            Bitmap edged = CloneWithEdge1(img);
            img.Dispose();
            img = edged;
        }

        /// <summary>Copies srcRect of src to dst at dstPos; parts falling outside either image are skipped.</summary>
        private static unsafe void CopyPixels(Bitmap src, Rectangle srcRect, Bitmap dst, Point dstPos)
        {
            Rectangle r = Rectangle.Intersect(srcRect, new Rectangle(0, 0, src.Width, src.Height));
            r.Offset(dstPos.X - srcRect.X, dstPos.Y - srcRect.Y);
            r.Intersect(new Rectangle(0, 0, dst.Width, dst.Height));
            if (r.Width <= 0 || r.Height <= 0) return;
            Rectangle s = new Rectangle(r.X - dstPos.X + srcRect.X, r.Y - dstPos.Y + srcRect.Y, r.Width, r.Height);
            BitmapData sd = src.LockBits(new Rectangle(0, 0, src.Width, src.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData dd = dst.LockBits(new Rectangle(0, 0, dst.Width, dst.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            for (int y = 0; y < r.Height; y++)
                Buffer.MemoryCopy((byte*)sd.Scan0 + (s.Y + y) * sd.Stride + s.X * 4, (byte*)dd.Scan0 + (r.Y + y) * dd.Stride + r.X * 4, r.Width * 4, r.Width * 4);
            dst.UnlockBits(dd);
            src.UnlockBits(sd);
        }
        #endregion

        #region Clear, transparency and alpha
        public static void Clear(Bitmap bmp, Color color) { Fill(bmp, color, new RectangleF(0, 0, bmp.Width, bmp.Height)); }

        /// <summary>Makes rect transparent.</summary>
        public static void Clear(Bitmap bmp, Rectangle rect) { MakeTransparent(bmp, (RectangleF)rect); }

        public static void MakeTransparent(Bitmap bmp) { Clear(bmp, TransparentColor); }

        public static void MakeTransparent(Bitmap bmp, Rectangle rect) { MakeTransparent(bmp, (RectangleF)rect); }

        public static void MakeTransparent(Bitmap bmp, RectangleF rect) { Fill(bmp, TransparentColor, rect); }

        /// <summary>Sets rect to color, alpha included; Graphics.Clear leaves a transparent colour undrawable under Mono.</summary>
        private static void Fill(Bitmap bmp, Color color, RectangleF rect)
        {
            using (Graphics g = Graphics.FromImage(bmp))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.FillRectangle(brush, rect);
            }
        }

        /// <summary>Pixels with the RGB of color become transparent.</summary>
        public static unsafe void MakeTransparent(Bitmap bmp, Color color)
        {
            int rgb = color.ToArgb() & 0xFFFFFF;
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            for (int y = 0; y < data.Height; y++)
            {
                int* p = (int*)((byte*)data.Scan0 + y * data.Stride);
                for (int x = 0; x < data.Width; x++)
                    if ((p[x] & 0xFFFFFF) == rgb) p[x] = rgb;
            }
            bmp.UnlockBits(data);
        }

        /// <summary>
        /// Turns mask into a cut-out of src: mask takes the colours of src, and its darkness becomes opacity
        /// (black opaque, white transparent), multiplied by the mask's own alpha.
        /// </summary>
        public static void MakeTransparent(Bitmap src, Bitmap mask)
        {
            CombinePixels(src, mask, (s, m) =>
            {
                int gray = (((m >> 16) & 255) * 299 + ((m >> 8) & 255) * 587 + (m & 255) * 114) / 1000;
                int alpha = ((m >> 24) & 255) * (255 - gray) / 255;
                return (alpha << 24) | (s & 0xFFFFFF);
            });
        }

        /// <summary>Gives dst the alpha channel of src.</summary>
        public static void CopyAlpha(Bitmap src, Bitmap dst)
        {
            CombinePixels(src, dst, (s, d) => (int)(((uint)s & 0xFF000000) | ((uint)d & 0xFFFFFF)));
        }

        /// <summary>dst pixel = f(src pixel, dst pixel) over the area both images cover.</summary>
        private static unsafe void CombinePixels(Bitmap src, Bitmap dst, Func<int, int, int> f)
        {
            Rectangle r = new Rectangle(0, 0, Math.Min(src.Width, dst.Width), Math.Min(src.Height, dst.Height));
            BitmapData sd = src.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData dd = src == dst ? sd : dst.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            for (int y = 0; y < r.Height; y++)
            {
                int* s = (int*)((byte*)sd.Scan0 + y * sd.Stride);
                int* d = (int*)((byte*)dd.Scan0 + y * dd.Stride);
                for (int x = 0; x < r.Width; x++)
                    d[x] = f(s[x], d[x]);
            }
            if (src != dst) dst.UnlockBits(dd);
            src.UnlockBits(sd);
        }
        #endregion

        #region Thumbnails
        /// <summary>The size of a width x height image shrunk, keeping its aspect ratio, to fit maxWidth x maxHeight.</summary>
        public static Size CreateThumbnail(int width, int height, int maxWidth, int maxHeight)
        {
            if (width <= maxWidth && height <= maxHeight)
                return new Size(width, height);
            double scale = Math.Min((double)maxWidth / width, (double)maxHeight / height);
            return new Size(Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale)));
        }

        public static Bitmap CreateThumbnail(Bitmap src, int maxWidth, int maxHeight)
        {
            Size size = CreateThumbnail(src.Width, src.Height, maxWidth, maxHeight);
            Bitmap thumb = NewImage(src, size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.DrawImage(src, new Rectangle(0, 0, size.Width, size.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel);
            }
            return thumb;
        }
        #endregion

        #region Load
        /// <summary>Loads an image file without keeping it locked; null when it cannot be read.</summary>
        public static Bitmap FromFile(string path)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
                    return FromStream(stream);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>A 32bpp copy of the image in stream; null for a null stream (a missing resource).</summary>
        public static Bitmap FromStream(Stream stream)
        {
            if (stream == null) return null;
            using (Image img = Image.FromStream(stream))
                return Clone(img);
        }

        /// <summary>The image of a manifest resource, or null when the assembly has no such resource.</summary>
        public static Bitmap FromResource(Assembly assembly, string name)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
                return FromStream(stream);
        }
        #endregion

        #region Save
        /// <summary>
        /// Saves bmp as JPG (with quality 0-100), GIF (alpha cut at threshold, colours reduced with dithering 0-8),
        /// BMP, TIF or PNG (any other extension). A failure is reported and gives false.
        /// </summary>
        public static bool Save(StaticVariables staticVariables, Bitmap bmp, string file, string EXT, int quality, int threshold, int dithering)
        {
            try
            {
                switch (EXT.ToUpper())
                {
                    case "JPG":
                    case "JPEG":
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                        bmp.Save(file, Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
                        break;
                    case "GIF":
                        using (Bitmap gif = ReduceForGif(bmp, threshold, dithering))
                            gif.Save(file, ImageFormat.Gif);
                        break;
                    case "BMP":
                        bmp.Save(file, ImageFormat.Bmp);
                        break;
                    case "TIF":
                    case "TIFF":
                        bmp.Save(file, ImageFormat.Tiff);
                        break;
                    default:
                        bmp.Save(file, ImageFormat.Png);
                        break;
                }
                return true;
            }
            catch (Exception e)
            {
                ReportSaveError(e, file, staticVariables);
                return false;
            }
        }

        /// <summary>Shows the save error; written in MyImage.Dialogs.cs, which joins the build with MyMsgBox.</summary>
        static partial void ReportSaveError(Exception e, string file, StaticVariables staticVariables);

        /// <summary>Alpha below threshold becomes transparent, the rest opaque; then an octree palette of 255 colours.</summary>
        private static Bitmap ReduceForGif(Bitmap bmp, int threshold, int dithering)
        {
            using (Bitmap copy = Clone(bmp))
            {
                CombinePixels(copy, copy, (s, d) => s & 0xFFFFFF | (((s >> 24) & 255) < threshold ? 0 : 255 << 24));
                Quantize.OctreeQuantizer quantizer = new Quantize.OctreeQuantizer(255, 8);
                quantizer.DitherLevel = dithering;
                return quantizer.Quantize(copy);
            }
        }
        #endregion
    }
}
