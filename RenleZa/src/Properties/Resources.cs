/*
 * Returns five bitmaps from the assembly's Resources resource set, looked up by name. Each
 * property read fetches its bitmap again and casts it to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace RenleZa.Properties
{
    /// <summary>The bitmaps of Resources.resx (blank placeholders for art not in the project).</summary>
    internal static class Resources
    {
        /// <summary>
        /// Reads the resource set named RenleZa.Properties.Resources from this class's own
        /// assembly; every property below uses it.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("RenleZa.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap line_style { get { return (Bitmap)resourceManager.GetObject("line_style"); } }
        internal static Bitmap handle_blue { get { return (Bitmap)resourceManager.GetObject("handle_blue"); } }
        internal static Bitmap handle_white { get { return (Bitmap)resourceManager.GetObject("handle_white"); } }
        internal static Bitmap random_images { get { return (Bitmap)resourceManager.GetObject("random_images"); } }
        internal static Bitmap _lock { get { return (Bitmap)resourceManager.GetObject("_lock"); } }
    }
}
