using System;

namespace RenleZa
{
    /// <summary>Filter strings and indexes for the image open and save dialogs.</summary>
    public static class MyFilter
    {
        private static readonly string[] EXTENSIONS = { "PNG", "JPG", "GIF", "BMP", "TIF" };
        private static readonly string[] FILTERS = { "PNG (*.png)|*.png", "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg", "GIF (*.gif)|*.gif",
            "BMP (*.bmp)|*.bmp", "TIFF (*.tif;*.tiff)|*.tif;*.tiff" };

        public static string OpenDialogFilter()
        {
            return "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.tif;*.tiff|" + string.Join("|", FILTERS) + "|*.*|*.*";
        }

        public static string SaveDialogFilterSimple() { return string.Join("|", FILTERS); }

        /// <summary>The 1-based FilterIndex of an upper-case extension such as "JPG"; PNG when unknown.</summary>
        public static int SaveDialogFilterIndexSimple(string ext)
        {
            ext = ext == "JPEG" ? "JPG" : ext == "TIFF" ? "TIF" : ext;
            return Math.Max(0, Array.IndexOf(EXTENSIONS, ext)) + 1;
        }
    }
}
