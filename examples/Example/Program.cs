using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PopArtLibrary;
using RenleZa;

namespace Example
{
    /// <summary>
    /// The host's part for RenleZa and PopArtLibrary: applies one effect to an image file, directly or after the user
    /// tunes it in the effect's own dialog, and saves the result.
    /// Usage: Example.exe [--dialog] EffectType input output; 0 on success, else 1 with a message.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            bool dialog = Array.IndexOf(args, "--dialog") >= 0;
            args = Array.FindAll(args, a => a != "--dialog");
            if (args.Length != 3) return Fail("usage: Example.exe [--dialog] EffectType input output");

            EffectType type;
            IFilter filter = Enum.IsDefined(typeof(EffectType), args[0]) && Enum.TryParse(args[0], out type)
                ? new FilterCollection().GetFilter(type) : null;
            if (filter == null) return Fail("unknown effect: " + args[0]);
            Bitmap src = MyImage.FromFile(args[1]);
            if (src == null) return Fail("cannot read image: " + args[1]);

            StaticVariables staticVariables = new StaticVariables(ProgramType.PA, Application.StartupPath);
            if (dialog && !Tune(staticVariables, ref filter, src)) return Fail("cancelled");
            filter.IsPreview(false); // the dialog's preview left it on; the full image is no preview
            using (Bitmap dst = filter.Apply(src))
                return MyImage.Save(staticVariables, dst, args[2], Path.GetExtension(args[2]).TrimStart('.'), 90, 128, 0)
                    ? 0 : Fail("cannot save image: " + args[2]);
        }

        /// <summary>Shows the dialog LP.GetPreviewIndex names (none for 0) on src; false when the user cancels.</summary>
        private static bool Tune(StaticVariables staticVariables, ref IFilter filter, Bitmap src)
        {
            switch (LP.GetPreviewIndex(filter.GetEffectType()))
            {
                case 0:
                    return true;
                case 16:
                    using (PreviewForm16 form = new PreviewForm16(staticVariables, null, null))
                    {
                        form.Image = src;
                        form.Filter = filter;
                        if (form.ShowDialog() == DialogResult.Cancel) return false;
                        filter = form.Filter;
                        return true;
                    }
                default:
                    using (PreviewForm1 form = new PreviewForm1(staticVariables, null, null))
                    {
                        form.Image = src;
                        form.Filter = filter;
                        if (form.ShowDialog() == DialogResult.Cancel) return false;
                        filter = form.Filter;
                        return true;
                    }
            }
        }

        private static int Fail(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }
    }
}
