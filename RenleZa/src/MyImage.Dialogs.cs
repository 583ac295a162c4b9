using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace RenleZa
{
    /// <summary>The MyImage members that show dialogs: encoder options before a save, and filter settings files.</summary>
    public static partial class MyImage
    {
        /// <summary>Asks for the JPG quality on a preview of the encoded image; false on Cancel.</summary>
        public static bool JPGQuality(IWin32Window owner, ref PreviewForm1 form, StaticVariables staticVariables, Bitmap bmp, ref int quality)
        {
            if (form == null) form = new PreviewForm1(staticVariables, null, null);
            form.Image = bmp;
            form.Filter = new RenleZa.JPGQuality(quality);
            if (form.ShowDialog(owner) == DialogResult.Cancel) return false;
            quality = form.Filter.GetFilterInfo().Int1;
            return true;
        }

        /// <summary>Asks for the GIF transparency threshold and dithering level on a preview; false on Cancel.</summary>
        public static bool GIFQuality(IWin32Window owner, ref PreviewForm2 form, StaticVariables staticVariables, Bitmap bmp, ref int threshold, ref int dithering)
        {
            if (form == null) form = new PreviewForm2(staticVariables, null, null);
            form.Image = bmp;
            form.Filter = new RenleZa.GIFQuality(threshold, dithering);
            if (form.ShowDialog(owner) == DialogResult.Cancel) return false;
            FilterInfo info = form.Filter.GetFilterInfo();
            threshold = info.Int1;
            dithering = info.Int2;
            return true;
        }

        /// <summary>Asks for a filter settings file to open; "" on Cancel.</summary>
        public static string OpenFilterFilename(IFilter filter, string fileName, StaticVariables staticVariables)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = filter.Name(staticVariables.language);
                dialog.Filter = "XML (*.xml)|*.xml";
                dialog.FileName = fileName;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : "";
            }
        }

        /// <summary>Asks for a file name and writes the filter's settings there; fileName keeps the name chosen.</summary>
        public static void SaveFilter(IFilter filter, ref string fileName, StaticVariables staticVariables)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = filter.Name(staticVariables.language);
                dialog.Filter = "XML (*.xml)|*.xml";
                dialog.FileName = fileName;
                if (dialog.ShowDialog() != DialogResult.OK) return;
                fileName = dialog.FileName;
                try
                {
                    File.WriteAllText(fileName, filter.Save());
                }
                catch (Exception e)
                {
                    MyMsgBox.ErrorBoxSave(null, e, fileName, staticVariables);
                }
            }
        }

        static partial void ReportSaveError(Exception e, string file, StaticVariables staticVariables)
        {
            MyMsgBox.ErrorBoxSave(null, e, file, staticVariables);
        }
    }
}
