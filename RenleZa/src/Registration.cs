using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenleZa
{
    /// <summary>The registration state. Every spelling callers use means unregistered (0).</summary>
    public enum RegistrationType { Free = 0, NONE = Free, Watermarker = Free }

    public class Registration
    {
        /// <summary>
        /// Loads the user's registration into staticVariables. No key format is known to the project, so no
        /// key validates and the program stays unregistered.
        /// </summary>
        public void GetRegCode(StaticVariables staticVariables)
        {
            staticVariables.regName = "";
            staticVariables.regType = RegistrationType.Free;
        }
    }

    /// <summary>Draws the visible watermark that marks output of an unregistered program.</summary>
    public static class Watermarker
    {
        public static class RegisterType
        {
            public const RegistrationType Free = RegistrationType.Free;
        }

        private const string TEXT = "UNREGISTERED";

        public static void Draw(Bitmap bitmap)
        {
            using (Graphics g = Graphics.FromImage(bitmap))
                Draw(g, bitmap.Width, bitmap.Height);
        }

        public static void Draw(Graphics g, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;
            GraphicsState state = g.Save();
            float size = Math.Max(8f, Math.Min(width, height) / 8f);
            using (Font font = new Font(FontFamily.GenericSansSerif, size, FontStyle.Bold, GraphicsUnit.Pixel))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, Color.Red)))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.TranslateTransform(width / 2f, height / 2f);
                g.RotateTransform((float)(-Math.Atan2(height, width) * 180 / Math.PI));
                g.DrawString(TEXT, font, brush, 0, 0, format);
            }
            g.Restore(state);
        }
    }
}
