/*
 * Collects static helpers for a Windows Forms imaging program: rectangle and line geometry,
 * clamping and interpolation, little-endian integer reads and writes on streams, pixel and icon
 * helpers for bitmaps, DPI-aware window sizing, font and colour pickers for controls, and token
 * parsing from string arrays. Many UI-facing methods catch every exception, report it through
 * MyMsgBox.ErrorBoxDev and return a fallback such as null, -1, an empty string or a default value.
 * The window-sizing path chains SetWindowSize through MonitorSize and GetScalingFactor down to the
 * GDI GetDeviceCaps import. Apart from readonly and const fields, the class holds no state, so its
 * methods can be called in any order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Management;
using AdobeColorPicker;

namespace RenleZa
{
    public class Utility
    {
#region GetDeviceCaps
/// <summary>
/// Win32 import used by GetScalingFactor to read the logical pixels-per-inch of the screen device
/// context.
/// </summary>
[DllImport("gdi32.dll", SetLastError = true)]
public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);

public enum DeviceCap
{
    VERTRES = 10,
    DESKTOPVERTRES = 117,
    LOGPIXELSY = 90, // Logical pixels/inch in Y
    // http://pinvoke.net/default.aspx/gdi32.GetDeviceCaps
}
#endregion
#region GetDirection
/// <summary>
/// Maps 0, 1, 2 and 3 to the localized words for up, down, left and right through LP.Text; any
/// other directionType returns an empty string.
/// </summary>
public static string GetDirection(int language,int directionType)
{
    if (directionType == 0)
        return LP.Text(language,LanguageItem.Up);
    else if (directionType == 1)
        return LP.Text(language,LanguageItem.Down);
    else if (directionType == 2)
        return LP.Text(language,LanguageItem.Left);
    else if (directionType == 3)
        return LP.Text(language,LanguageItem.Right);
    return "";
}
#endregion
#region FindFocus

    /// <summary>
    /// Depth-first search that returns the control itself if it has focus, otherwise the first
    /// focused descendant in Controls order, or null when none in the subtree is focused.
    /// </summary>
    private static System.Windows.Forms.Control FindFocus(System.Windows.Forms.Control c)
    {
        if (c.Focused)
            return c;

        foreach (System.Windows.Forms.Control child in c.Controls)
        {
            System.Windows.Forms.Control focused = FindFocus(child);
            if (focused != null)
                return focused;
        }
        return null;
    }
    #endregion
#region Fill Rectangle with Low Quality

    readonly public static Color TransparentKey = Color.FromArgb(192, 192, 192);
    /// <summary>
    /// Fills rectangle with low quality
    /// </summary>
    public static void FillClearRectangle(Graphics g, System.Drawing.Brush brush, System.Drawing.RectangleF rect)
    {
        // The caller's smoothing mode is saved and put back after the fill, so anti-aliasing is
        // off only for this one rectangle and the Graphics object is returned in its previous
        // state.
        SmoothingMode s = g.SmoothingMode; 
        g.SmoothingMode = SmoothingMode.None;
        g.FillRectangle(brush, rect);
        g.SmoothingMode = s;
    }
    #endregion
#region DoesControlHaveMouseCaptured

    /// <summary>
    /// Ors Capture over the control and its whole subtree; the loop does not stop at the first hit,
    /// so every descendant is visited even after a capture is found.
    /// </summary>
    public static bool DoesControlHaveMouseCaptured(System.Windows.Forms.Control control)
    {
        bool captured = false;
        captured |= control.Capture;
        foreach (System.Windows.Forms.Control c in control.Controls)
        {
            captured |= DoesControlHaveMouseCaptured(c);
        }
        return captured;
    }
    #endregion
#region ImageToIcon

    /// <summary>
    /// Works on a copy, so the source image's pixels are never changed; disposeImage decides
    /// whether the source is disposed afterwards.
    /// </summary>
    public static System.Drawing.Icon ImageToIcon(System.Drawing.Image image, System.Drawing.Color seeThru, bool disposeImage)
    {
        Bitmap bitmap = new Bitmap(image);
        for (int y = 0; y < bitmap.Height; y++)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                // Each pixel that equals seeThru becomes ARGB 0, which is fully transparent black,
                // and that becomes the icon's transparent area.
                if (GetPixel(bitmap, x, y) == seeThru)
                {
                    SetPixel(bitmap, x, y, Color.FromArgb(0));
                }
            }
        }

        // The icon is created from the bitmap's HICON before the temporary bitmap is disposed on
        // the next line.
        System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
        bitmap.Dispose();
        if (disposeImage)
            Utility.DisposeImage(ref image);

        return icon;
    }
    #endregion
    #region GetPixel SetPixel

    /// <summary>
    /// Returns White for a null bitmap and clamps out-of-range coordinates to the nearest edge
    /// pixel; on a 10x10 bitmap, x = -5 reads column 0 and x = 13 reads column 9.
    /// </summary>
    public static Color GetPixel(Bitmap bm, int x, int y)
    {
        if (bm == null)
            return Color.White;

        if (x < 0)
            x = 0;
        else if (x >= bm.Width)
            x = bm.Width - 1;

        if (y < 0)
            y = 0;
        else if (y >= bm.Height)
            y = bm.Height - 1;

        return bm.GetPixel(x, y);
    }

    /// <summary>
    /// Does nothing for a null bitmap and clamps coordinates in the same way as GetPixel, so an
    /// out-of-range write lands on the nearest edge pixel and does not throw.
    /// </summary>
    public static void SetPixel(Bitmap bm, int x, int y, Color color)
    {
        if (bm == null)
            return;

        if (x < 0)
            x = 0;
        else if (x >= bm.Width)
            x = bm.Width - 1;

        if (y < 0)
            y = 0;
        else if (y >= bm.Height)
            y = bm.Height - 1;

        bm.SetPixel(x, y, color);
    }
    #endregion
#region rectangle

    public static Point GetRectangleCenter(Rectangle rect)
    {
        // Integer division truncates, so the rectangle (0, 0, 5, 5) has Right = 5 and Bottom = 5
        // and gives the centre (2, 2).
        return new Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
    }

    public static PointF RectangleCenter(RectangleF rect)
    {
        return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
    }

    /// <summary>
    /// halfSize is the distance from the centre to each side, so the result is 2 * halfSize wide;
    /// the overload below takes the full side length instead.
    /// </summary>
    public static RectangleF RectangleFromCenter(PointF center, float halfSize)
    {
        return new RectangleF(center.X - halfSize, center.Y - halfSize, 2 * halfSize, 2 * halfSize);
    }

    public static RectangleF RectangleFromCenter(float x, float y, float fullSize)
    {
        return new RectangleF(x - fullSize / 2, y - fullSize / 2, fullSize, fullSize);
    }

    public enum RectangleEdge { Left, Right, Top, Bottom };
    /// <summary>
    /// Intersects the infinite line through a and b with the line of the chosen edge. The result is
    /// not limited to the segment or to the edge's length. Example: Bottom = 10, a = (0, 0) and b =
    /// (2, 4) give x = 0 + 2 * (10 - 0) / 4 = 5, so the result is (5, 10).
    /// </summary>
    public static PointF LineIntercept(RectangleF bounds,
                                       RectangleEdge edge,
                                       PointF a,             // One endpoint of the line
                                       PointF b)             // Another endpoint of the line
    {
        // With identical endpoints there is no direction to extend, so a itself is returned for
        // any edge.
        if (a == b)
            return a;

        switch (edge)
        {
            case RectangleEdge.Bottom:
                // A horizontal line never meets a horizontal edge, and dividing by b.Y - a.Y would
                // be division by zero, so this case throws.
                if (b.Y == a.Y)
                    throw new System.ArgumentException("no intercept found");
                return new PointF(a.X + (b.X - a.X) * (bounds.Bottom - a.Y) / (b.Y - a.Y), bounds.Bottom);

            case RectangleEdge.Left:
                if (b.X == a.X)
                    throw new System.ArgumentException("no intercept found");
                return new PointF(bounds.Left, a.Y + (b.Y - a.Y) * (bounds.Left - a.X) / (b.X - a.X));

            case RectangleEdge.Right:
                if (b.X == a.X)
                    throw new System.ArgumentException("no intercept found");
                return new PointF(bounds.Right, a.Y + (b.Y - a.Y) * (bounds.Right - a.X) / (b.X - a.X));

            case RectangleEdge.Top:
                if (b.Y == a.Y)
                    throw new System.ArgumentException("no intercept found");
                return new PointF(a.X + (b.X - a.X) * (bounds.Top - a.Y) / (b.Y - a.Y), bounds.Top);
        }

        throw new System.ArgumentException("no intercept found");
    }
    #endregion
#region Edge

    /// <summary>
    /// Integer record of a polygon edge: its vertical extent from miny to maxy, a current x and a
    /// slope step dxdy.
    /// </summary>
    private struct Edge
    {
        public int miny;
        public int maxy;
        public int x;
        public int dxdy;

        public Edge(int miny, int maxy, int x, int dxdy)
        {
            this.miny = miny;
            this.maxy = maxy;
            this.x = x;
            this.dxdy = dxdy;
        }
    }
    #endregion
#region Distance Magnitude
public static float Distance(PointF a, PointF b)
{
    // Passes the component differences of the two points to Magnitude, so the result does not
    // depend on argument order.
    return Magnitude(new PointF(a.X - b.X, a.Y - b.Y));
}

public static float Magnitude(PointF p)
{
    return MyMath.Pythagoras(p.X, p.Y);
}
#endregion
#region Clamp

    public static double Clamp(double x, double min, double max)
    {
        if (x < min)
            return min;
        else if (x > max)
            return max;
        else
            return x;
    }

    public static float Clamp(float x, float min, float max)
    {
        if (x < min)
            return min;
        else if (x > max)
            return max;
        else
            return x;
    }

    public static int Clamp(int x, int min, int max)
    {
        if (x < min)
            return min;
        else if (x > max)
            return max;
        else
            return x;
    }

    /// <summary>
    /// Values above 255 become 255 and negatives become 0; anything in between is truncated by the
    /// cast, so 12.9 gives 12.
    /// </summary>
    public static byte ClampToByte(double x)
    {
        if (x > 255)
            return 255;
        if (x < 0)
            return 0;

        return (byte)x;
    }

    public static byte ClampToByte(float x)
    {
        if (x > 255)
            return 255;
        if (x < 0)
            return 0;

        return (byte)x;
    }

    public static byte ClampToByte(int x)
    {
        if (x > 255)
            return 255;
        if (x < 0)
            return 0;

        return (byte)x;
    }
    #endregion
#region Lerp

    /// <summary>
    /// frac is not limited: 0 gives from, 1 gives to, and values outside 0..1 extrapolate; from 10
    /// to 20 with frac 0.25 gives 12.5.
    /// </summary>
    public static float Lerp(float from, float to, float frac)
    {
        return from + frac * (to - from);
    }

    public static double Lerp(double from, double to, double frac)
    {
        return from + frac * (to - from);
    }

    public static PointF Lerp(PointF from, PointF to, float frac)
    {
        return new PointF(Utility.Lerp(from.X, to.X, frac), Utility.Lerp(from.Y, to.Y, frac));
    }
    #endregion
#region ColorDifference
/// <summary>
/// Rounds the square root of the mean squared difference up. Example: a difference of (3, 4, 0)
/// gives 9 + 16 + 0 = 25, 25 / 3 = 8 by integer division, and ceil(sqrt(8)) = 3.
/// </summary>
public static int ColorDifference(ColorBgra a, ColorBgra b)
{
    return (int)Math.Ceiling(Math.Sqrt((double)ColorDifferenceSquared(a, b)));
}

/// <summary>
/// Only the R, G and B channels are compared; alpha is ignored. The sum is divided by 3 with
/// integer division, so fractions are dropped.
/// </summary>
public static int ColorDifferenceSquared(ColorBgra a, ColorBgra b)
{
    int redDiff = a.R - b.R;
    int greenDiff = a.G - b.G;
    int blueDiff = a.B - b.B;

    return (redDiff * redDiff + greenDiff * greenDiff + blueDiff * blueDiff) / 3;
}
#endregion
#region Read/Write

    /// <summary>
    /// Reads two bytes, low byte first (little-endian), so 0x34 then 0x12 gives 0x1234. It returns
    /// -1 at end of stream; if only the second read fails, the first byte has still been used up.
    /// </summary>
    public static int ReadUInt16(System.IO.Stream stream)
    {
        int b0 = stream.ReadByte();
        if (b0 == -1) return -1;
        
        int b1 = stream.ReadByte();
        if (b1 == -1) return -1;

        return b0 + (b1 << 8);
    }

    public static void WriteUInt16(System.IO.Stream stream, UInt16 word)
    {
        stream.WriteByte((byte)(word & 0xff));
        stream.WriteByte((byte)(word >> 8));
    }

    /// <summary>
    /// Writes the low three bytes, least significant first; any bits above bit 23 are dropped by
    /// the masks.
    /// </summary>
    public static void WriteUInt24(System.IO.Stream stream, int uint24)
    {
        stream.WriteByte((byte)(uint24 & 0xff));
        stream.WriteByte((byte)((uint24 >> 8) & 0xff));
        stream.WriteByte((byte)((uint24 >> 16) & 0xff));
    }

    public static void WriteUInt32(System.IO.Stream stream, UInt32 uint32)
    {
        stream.WriteByte((byte)(uint32 & 0xff));
        stream.WriteByte((byte)((uint32 >> 8) & 0xff));
        stream.WriteByte((byte)((uint32 >> 16) & 0xff));
        stream.WriteByte((byte)((uint32 >> 24) & 0xff));
    }

    public static int ReadUInt24(System.IO.Stream stream)
    {
        int b0 = stream.ReadByte();
        if (b0 == -1) return -1;
        
        int b1 = stream.ReadByte();
        if (b1 == -1) return -1;

        int b2 = stream.ReadByte();
        if (b2 == -1) return -1;

        // Little-endian assembly: bytes 0x01, 0x02 and 0x03 give 0x030201. As in ReadUInt16, -1
        // means the stream ended before all three bytes were read.
        return b0 + (b1 << 8) + (b2 << 16);
    }

    #endregion
#region FastScaleByteByByte

    /// <summary>
    /// Integer approximation of a * b / 255 with rounding. For 255 * 255: r = 65153, r &gt;&gt; 8 =
    /// 254, and (254 + 65153) &gt;&gt; 8 = 255. For 128 * 128: r = 16512, and (64 + 16512) &gt;&gt;
    /// 8 = 64, close to the exact 64.25.
    /// </summary>
    public static int FastScaleByteByByte(byte a, byte b)
    {
        int r = a * b + 128;
        return (byte)(((r >> 8) + r) >> 8);
    }
    #endregion
#region Dispose Bitmap

    #region Dispose
    /// <summary>
    /// Clears memory allocated to Bitmap
    /// </summary>
    /// <param name="bm">Bitmap</param>
    public static void DisposeImage(ref System.Drawing.Bitmap bm)
    {
        try
        {
            // ValidBitmap rejects null and bitmaps whose Width can no longer be read, so a bitmap
            // that has already been disposed is not disposed a second time.
            if (ValidBitmap(bm))
            {
                bm.Dispose();
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }

        // The caller's reference is cleared in every case, even when the bitmap was invalid or
        // Dispose threw.
        bm = null;
    }
    #endregion
    #region DisposeImage
    public static void DisposeImage(ref System.Drawing.Image bm)
    {
        try
        {
            if (bm != null)
            {
                bm.Dispose();
                // Unlike the Bitmap overload, the caller's reference is cleared only when Dispose
                // completes without throwing.
                bm = null;
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
    #endregion
#region GetISOCodes

    public static string[] GetIsoCodes()
    {
        // The array is indexed by the language number; an empty entry means no suffix is added to
        // the page name. A new array is built on every call.
        return new string[10] {"eng", "", "de", "fr", "es", "pt", "it", "ru", "pl", "eng"};
    }
    #endregion
#region GetHelpURL

    public static void Order(int language)
    {
        try
        {
            string[] isoCodes = GetIsoCodes();
            // A language outside 0..9 throws IndexOutOfRangeException, which the catch below
            // reports.
            string lang = isoCodes[language];
            // A non-empty code becomes a "_code" suffix before ".htm"; with the empty entry the
            // page name is just the base followed by ".htm".
            if (lang.Length > 0)
                lang = "_" + lang;

            string helpUrl = (lang + ".htm");
            helpUrl = "https://vendor.example/Pribero/order" + helpUrl;
            StartProcess(helpUrl);
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
#endregion
#region RaiseEvent

    public static void RaiseEvent(Object sender, EventHandler eventHandler)
    {
        RaiseEvent(sender, eventHandler, EventArgs.Empty);
    }

    /// <summary>
    /// When a handler throws, the exception is reported and not passed back to the raiser; with
    /// several handlers attached, those after the one that threw do not run.
    /// </summary>
    public static void RaiseEvent(Object sender, EventHandler eventHandler, EventArgs eventArgs)
    {
        try
        {
            if (eventHandler != null)
            {
                eventHandler(sender, eventArgs);
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
#region InitTabControl

    public static void InitTabControl(TabControl tabControl)
    {
        try
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                // Each tab page gets the system control colour, so every page has the same
                // background as ordinary dialog surfaces.
                tabControl.TabPages[i].BackColor = System.Drawing.SystemColors.Control;
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
#endregion
#region GetScalingFactor

    public static float GetScalingFactor()
    {
        // A Graphics made from the null window handle gives access to the whole screen's device
        // context; its HDC has to be released before the Graphics is disposed, which the finally
        // block does.
        Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
        IntPtr desktop = graphics.GetHdc();
        try
        {
            // The screen DPI is divided by the 96 DPI baseline, so 120 DPI gives 1.25 and 144 DPI
            // gives 1.5.
            return GetDeviceCaps(desktop, (int)DeviceCap.LOGPIXELSY) / 96f;     // 1.25 = 125%
        }
        finally
        {
            graphics.ReleaseHdc(desktop);
            graphics.Dispose();
        }
    }

    /// <summary>
    /// The primary monitor's maximized window size, divided by the scaling factor, so it is in
    /// unscaled units; 1920 x 1050 at 1.25 becomes 1536 x 840.
    /// </summary>
    public static SizeF MonitorSize
    {
        get
        {
            float scalingFactor = GetScalingFactor();
            Size size = SystemInformation.PrimaryMonitorMaximizedWindowSize;
            return new SizeF(size.Width / scalingFactor, size.Height / scalingFactor);
        }
    }
    #endregion
#region SetWindowSize

    public static void SetWindowSize(Form form, bool maximized)
    {
        try
        {
            SizeF monitorSize = MonitorSize;
            // The candidate sizes pair up by index and are tried from largest to smallest; the
            // first pair that is strictly smaller than the monitor in both dimensions wins.
            int[] width = { 1680, 1280, 1280, 1280, 1024, 800 };
            int[] height = { 1260, 960, 800, 720, 768, 600 };
            bool res = false;

            if (!maximized)
            {
                for (int i = 0; i < 6; i++)
                {
                    // With a monitor of 1536 x 840, 1680 x 1260 is too wide, 1280 x 960 is too
                    // tall, and 1280 x 800 fits, so the form becomes 1280 x 800.
                    if (monitorSize.Width > width[i] && monitorSize.Height > height[i])
                    {
                        form.Width = width[i];
                        form.Height = height[i];
                        res = true;
                        break;
                    }
                }
            }
            // The form is maximized when the caller asks for it or when no candidate size fits
            // inside the monitor.
            if (!res || maximized)
                form.WindowState = FormWindowState.Maximized;
            else
                form.WindowState = FormWindowState.Normal;
            form.StartPosition = FormStartPosition.CenterScreen;

        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
#region SetWindowSize2

    public static void SetWindowSize(Form form, int width, int height)
    {
        try
        {
            SizeF monitorSize = MonitorSize; 
            // The requested size has to be strictly smaller than the unscaled monitor in both
            // dimensions; otherwise the form is maximized and width and height are not applied.
            if (monitorSize.Width > width && monitorSize.Height > height)
            {
                form.Width = width;
                form.Height = height;
                form.WindowState = FormWindowState.Normal;
            }
            else
                form.WindowState = FormWindowState.Maximized;
            form.StartPosition = FormStartPosition.CenterScreen;

        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
 #region SetFonts

    /// <summary>
    /// Compares each item's ToString with the name using an invariant, case-insensitive match. It
    /// selects the first match and returns its index, or -1 when no item matches or an exception
    /// occurs.
    /// </summary>
    public static int SetFont(ComboBox cmbFont, string name)
    {
        try
        {
            for (int n = 0; n < cmbFont.Items.Count; n++)
            {
                if (cmbFont.Items[n].ToString().Equals(name, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    cmbFont.SelectedIndex = n;
                    return n;
                }
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
        return -1;
    }

    public static void SetDefaultFont(ComboBox cmbFont)
    {
        try
        {
            // Falls back through three common fonts in order and takes the first one present; if
            // none is present, the first item is selected, which throws on an empty combo box and
            // is then reported by the catch.
            if (SetFont(cmbFont, "Arial") >= 0)
                return;
            if (SetFont(cmbFont, "Verdana") >= 0)
                return;
            if (SetFont(cmbFont, "Times New Roman") >= 0)
                return;
            cmbFont.SelectedIndex = 0;
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }

    public static void SetFatFont(ComboBox cmbFont)
    {
        try
        {
            // Tries a list of decorative fonts in order and selects the first one found in the
            // combo box; if none is installed, it falls back to SetDefaultFont.
            if (SetFont(cmbFont, "Showcard Gothic") >= 0)
                return;
            if (SetFont(cmbFont, "Baby Kruffy") >= 0)
                return;
            if (SetFont(cmbFont, "Forte") >= 0)
                return;
            if (SetFont(cmbFont, "Croobie") >= 0)
                return;
            if (SetFont(cmbFont, "Heavy Heap") >= 0)
                return;
            if (SetFont(cmbFont, "Ravie") >= 0)
                return;
            if (SetFont(cmbFont, "Snap ITC") >= 0)
                return;
            if (SetFont(cmbFont, "Stencil") >= 0)
                return;

            SetDefaultFont(cmbFont);
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
#endregion
#region SetColor

    /// <summary>
    /// updating lets callers skip the dialog while they are filling controls in code.
    /// colorPickerForm is passed by value, so a form created here is not handed back and the
    /// caller's reference stays null.
    /// </summary>
    public static void SetColor(bool updating, ColorPickerForm colorPickerForm, System.Windows.Forms.Control button, StaticVariables staticVariables)
    {
        if (updating)
            return;

        try
        {
            if (colorPickerForm == null)
                colorPickerForm = new ColorPickerForm(button.BackColor, staticVariables);
            else
                colorPickerForm.Init(staticVariables, button.BackColor);
            
            // The button's BackColor serves both as the dialog's starting colour and as the place
            // where the chosen colour is stored; on Cancel the button is left unchanged.
            if (colorPickerForm.ShowDialog() == DialogResult.OK)
            {
                button.BackColor = colorPickerForm.PrimaryColor;
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
#region GetIcon(form, bitmap)

    public static void GetIcon(Form form, Bitmap bitmap)
    {
        try
        {
            // Every exception from creating or applying the icon is swallowed without a report, so
            // the form simply keeps whatever icon it had.
            GetIcon(form, BitmapToIcon(bitmap));
        }
        catch
        { }
    }
    #endregion
#region GetIcon(form, effectType)

    public static void GetIcon(StaticVariables staticVariables, Form form, EffectType effectType)
    {
        try
        {
            GetIcon(form, GetIcon(staticVariables,effectType));
        }
        catch
        { }
    }
    #endregion
#region GetIcon(form, icon)

    public static void GetIcon(System.Windows.Forms.Form form, Icon icon)
    {
        if (form == null)
            return;
        // With no icon, the form hides its icon slot and does not keep showing the previous icon.
        if (icon == null)
        {
            form.ShowIcon = false;
            return;
        }
        form.Icon = icon;
        form.ShowIcon = true;
    }
    #endregion
#region GetIcon(effectType, startupPath)

    /// <summary>
    /// Adds ".png" unless the name already ends in ".png" or ".gif"; the check is case-sensitive.
    /// With a startup path, a name such as "x" becomes startupPath\Help\Icons\x.png; without one,
    /// only the file name is returned. An empty name is returned unchanged.
    /// </summary>
    public static string GetIcon(EffectType effectType, string startupPath = null)
    {
        string icon = LP.Icon(effectType);
        if (icon.Length > 0)
        {
            if (!icon.EndsWith(".png") && !icon.EndsWith(".gif"))
                icon += ".png";

            if (startupPath != null)
                icon = Path.Combine(startupPath, "Help", "Icons", icon);
        }
        return icon;
    }
    #endregion
#region GetIcon(staticVariables, effectType)

    public static Icon GetIcon(StaticVariables staticVariables, EffectType effectType)
    {
        Icon icon = null;

        try
        {
            // Resolves the full icon path under the startup folder; an empty result means the
            // effect has no icon, and null is returned.
            string img = GetIcon(effectType, staticVariables.startupPath);
            if (img.Length > 0)
            {
                Bitmap bm = MyImage.FromFile(img);
                if (bm != null)
                    icon = BitmapToIcon(bm);
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }

        return icon;
    }
    #endregion
#region GetIcon(resource)

    public static Icon GetIcon(string resource)
    {
        Icon icon = null;

        try
        {
            // Loads the bitmap from a manifest resource of the running assembly; when that gives
            // null or throws, the method returns null.
            Bitmap bm = MyImage.FromResource(Assembly.GetExecutingAssembly(), resource);
            if (bm != null)
                icon = BitmapToIcon(bm);
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
        return icon;
    }
    #endregion
#region BitmapToIcon

    public static Icon BitmapToIcon(Bitmap bitmap)
    {
        // GetHicon creates a new native icon handle from the bitmap, and the returned Icon wraps
        // that handle.
        return Icon.FromHandle(bitmap.GetHicon());
    }
    #endregion
#region GetCursor

    public static Cursor GetCursor(string resource)
    {
        try
        {
            // Builds the cursor from an embedded resource stream; a wrong resource name or bad
            // data ends in the catch, and the default cursor is returned instead.
            return new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource));
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }

        return Cursors.Default;
    }
    #endregion
#region GetDefaultIcon

    public static Icon GetDefaultIcon(StaticVariables staticVariables)
    {
        try
        {
            // Expects App.ico directly in the startup folder; a missing or unreadable file is
            // reported and null is returned.
            return new Icon(Path.Combine(staticVariables.startupPath, "App.ico"));
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
        return null;
    }

    public static void GetDefaultIcon(StaticVariables staticVariables, Form form)
    {
        try
        {
            // When no default icon can be loaded, the form keeps its current icon.
            Icon icon = Utility.GetDefaultIcon(staticVariables);
            if (icon != null)
                form.Icon = icon;
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }

    }
    #endregion
#region DithGetABC

    /// <summary>
    /// Appends the chosen character sets in a fixed order: lowercase, uppercase, digits and
    /// punctuation. If every flag is false, the result is an empty string.
    /// </summary>
    public static string GetABC(bool lower, bool upper, bool numbers, bool chars)
    {
        string ABC = "";

        if (lower)
            ABC += "abcdefghijklmnopqrstuvwxyz";
        if (upper)
            ABC += "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        if (numbers)
            ABC += "1234567890";
        if (chars)
            ABC += "`-=[]\\;',./~!@#$%^&*()_+{}|:\"<>?";

        return ABC;
    }
    #endregion
#region MaxImageSize

    public static Size MaxImageSize(int w, int h, int mw, int mh, out bool reSized)
    {
        Size size = new Size(w, h);
        reSized = false;

        try
        {
            // The product of the four dimensions is computed in long so that large values do not
            // overflow int before the comparison.
            if ((long)mw * (long)w * (long)mh * (long)h > 100000000)
            {
                // Both w and h are divided by the square root of the excess, which brings the
                // four-way product down to about the limit. Example: w = h = mw = mh = 200 gives
                // 1.6e9, ratio = sqrt(16) = 4, and a size of 50 x 50; 200 * 50 * 200 * 50 = 1e8.
                // mw and mh are not changed.
                double ratio = Math.Sqrt((double)mw * (double)w * (double)mh * (double)h / 100000000);
                size.Width = (int)(w / ratio);
                size.Height = (int)(h / ratio);
                reSized = true;
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }

        return size;
    }
    #endregion
#region Validators

    public static bool ValidBitmap(Bitmap bm)
    {
        try
        {
            if (bm != null)
            {
                // Reading Width throws for a bitmap that has been disposed, so a successful read
                // counts as valid and any exception counts as invalid.
                int w = bm.Width;
                return true;
            }
        }
        catch
        { }
        return false;
    }

    public static bool ValidString(string s)
    {
        try
        {
            // Null, empty and whitespace-only strings are all invalid.
            if (string.IsNullOrEmpty(s))
                return false;
            if (s.Trim().Length == 0)
                return false;
        }
        catch
        {
            return false;
        }
        return true;
    }
    #endregion
#region Rectangle

    public static Rectangle GetIntRectangle(RectangleF rect)
    {
        // Each component is truncated toward zero on its own, so (1.7, -1.7, 3.9, 2.2) gives (1,
        // -1, 3, 2).
        return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
    }

    public static bool InRectangle(Point p1, Rectangle rect)
    {
        // Half-open test: the left and top edges count as inside, the right and bottom edges do
        // not, so (X + Width, Y) is outside.
        if (p1.X >= rect.X && p1.X < rect.X + rect.Width && p1.Y >= rect.Y && p1.Y < rect.Y + rect.Height)
            return true;

        return false;
    }
    #endregion
#region Memory

    private static long GetAvailableMemory()
    {
        PerformanceCounter performanceCounter = null;
        long availableBytes = 1048576;
        try
        {
            // Reads the system-wide available physical memory from the Windows performance
            // counter; the finally block disposes the counter whether or not the read succeeds.
            performanceCounter = new PerformanceCounter("Memory", "Available Bytes");
            availableBytes = Convert.ToInt64(performanceCounter.NextValue());
        }
        finally
        {
            performanceCounter?.Dispose();
        }
        return availableBytes;
    }
    #endregion
    #region OpenFile

    /// <summary>
    /// Opens OpenFileDialog
    /// </summary>
    /// <returns>filename or empty string in the case of cancel or errors</returns>
    public static string OpenFile(string filename)
    {
        string s = "";

        try
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The file-type filter comes from MyFilter, and the given file name is preselected in
            // the dialog.
            openFileDialog.Filter = MyFilter.OpenDialogFilter();
            openFileDialog.FileName = filename;
            
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // A blank selection is treated the same as Cancel, and the returned path is
                // trimmed.
                if (openFileDialog.FileName.Trim() != "")
                {
                    s = openFileDialog.FileName.Trim();
                }
            }
            openFileDialog.Dispose();
            openFileDialog = null;
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }

        return s;
    }
    #endregion
#region ApplicationDataPath

    public static string ApplicationDataPath(Settings settings)
    {
        // Candidate parent folders in order of preference: local application data, roaming
        // application data, the user's documents folder, and finally the root of drive C.
        string[] List = { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                            "C:"};

        for (int n = 0; n < List.Length; n++)
        {
            try
            {
                // The application's NAME_VERSION subfolder is created where needed; a folder that
                // cannot be created or accessed throws, the empty catch skips it, and the next
                // candidate is tried.
                string path = System.IO.Path.Combine(List[n], settings.NAME_VERSION);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                if (System.IO.Directory.Exists(path))
                {
                    return path;
                }
            }
            catch { }
        }

        // An empty string means none of the candidates could provide a usable folder.
        return "";
    }
    #endregion
#region TempFolder

    public static string TempFolder(Environment.SpecialFolder specialFolder)
    {
        // The Temp folder under local application data is tried first; specialFolder is used only
        // when that does not exist, and "C:" only when neither exists.
        String folder = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"Temp"));
        if (!Directory.Exists(folder))
            folder = Environment.GetFolderPath(specialFolder);

        if (!Directory.Exists(folder))
            folder = "C:";

        return folder;
    }
    #endregion
#region Rand/Byte 

    /// <summary>
    /// Converts a float to a byte (clamps to 0...255 range)
    /// </summary>
    /// <param name="d">Float</param>
    /// <returns>Byte</returns>
    public static byte Byte(float d)
    {
        // Clamps to 0..255 first and then casts, which truncates any fraction, so 254.9 gives 254
        // and -3 gives 0.
        return (byte)Math.Min(255, Math.Max(0, d));
    }

    /// <summary>
    /// Converts a double to a byte (clamps to 0...255 range)
    /// </summary>
    /// <param name="d">Double</param>
    /// <returns>Byte</returns>
    public static byte Byte(double d)
    {
        return (byte)Math.Min(255, Math.Max(0, d));
    }


    /// <summary>
    /// Returns a random number from 0 to maxValue - 1.
    /// </summary>
    public static int Rand(Random rand, float maxValue)
    {
        // maxValue is truncated before use, so 3.9 gives results from 0 to 2.
        return Rand(rand, (int)maxValue);
    }

    /// <summary>
    /// Returns a random number from 0 to maxValue - 1.
    /// </summary>
    /// <param name="maxValue">The exclusive maximum random number to return.</param>
    /// <returns>A random number that is less than maxValue.</returns>
    public static int Rand(Random rand, int maxValue)
    {
        try
        {
            // For a maxValue of 1 or less the only possible result is 0, so Random is not called
            // at all.
            if (maxValue > 1)
            {
                // Without a Random instance, a new one is made for this single call.
                if (rand == null)
                    return new Random().Next(maxValue);
                return rand.Next(maxValue);
            }
        }
        catch
        {
        }
        return 0;
    }

    /// <summary>
    /// Returns a random number from start to start + maxValue - 1.
    /// </summary>
    /// <param name="maxValue">The exclusive maximum random offset added to start.</param>
    /// <returns>A random number that is less than start + maxValue.</returns>
    public static int Rand(Random rand, int start, int maxValue)
    {
        try
        {
            // The result lies from start to start + maxValue - 1; start = 10 and maxValue = 5 give
            // 10 to 14.
            return start + Rand(rand, maxValue);
        }
        catch
        {
        }
        return start;
    }

    public static int Rand(Random rand, float start, float maxValue)
    {
        // Both arguments are truncated toward zero before the integer overload is called.
        return Rand(rand, (int)(start), (int)maxValue);
    }
    #endregion
#region FitPicture

/// <summary>
/// Uses the default border of 8 pixels.
/// </summary>
public static Bitmap FitPicture(Panel panel, PreviewPicture pic, Bitmap bm)
{
    return FitPicture(panel, pic, bm, 8);
}
    /// <summary>
    /// Stretches Bitmap bm so that it will fit a pictureBox.
    /// Maintains a border of d.
    /// </summary>
    /// <param name="panel">panel</param>
    /// <param name="pic">picture box</param>
    /// <param name="bm">Bitmap</param>
    /// <param name="d">border</param>
    public static Bitmap FitPicture(Panel panel, PreviewPicture pic, Bitmap bm, int d)
    {
        if (bm == null)
            return null;

        Bitmap old = null;

        try
        {
            // The previous image is returned so the caller can dispose it; the picture box itself
            // now holds bm.
            old = pic.Image;
            // The fitted rectangle is computed in the panel's client coordinates, so it can be
            // used directly as the picture box's location and size.
            RectangleF rect = FitPicture(panel.ClientRectangle, bm.Width, bm.Height, d, false);
            pic.Location = new Point((int)rect.X, (int)rect.Y);
            pic.Size = new Size((int)rect.Width, (int)rect.Height);
            pic.SizeMode = PictureBoxSizeMode.StretchImage;
            pic.Image = bm;
            pic.Refresh();
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }

        return old;
    }

    /// <summary>
    /// Scales the image to fit inside the layout minus borderWidth on every side and centres it. An
    /// image that already fits keeps its natural size unless stretchImage is set; a larger image is
    /// always scaled down with its aspect ratio kept.
    /// </summary>
    public static RectangleF FitPicture(Rectangle layoutRect, int width, int height, int borderWidth, bool stretchImage)
    {
        System.Drawing.RectangleF rect = (RectangleF)layoutRect;
        try
        {
            int dw = layoutRect.Width - 2 * borderWidth;
            int dh = layoutRect.Height - 2 * borderWidth;

            // When the border takes up the whole layout, the full layout rectangle is returned
            // unchanged.
            if (dw <= 0 || dh <= 0)
                return rect;

            if (width <= dw && height <= dh)
            {
                if (stretchImage)
                {
                    // The cross-multiplication compares aspect ratios without dividing: when it is
                    // true, the image is relatively wider than the space, so width is the limiting
                    // side.
                    if (dw * height < dh * width)
                    {
                        rect.Width = dw;
                        rect.Height = (float)height * (float)dw / (float)width;
                    }
                    else
                    {
                        rect.Height = dh;
                        rect.Width = (float)width * (float)dh / (float)height;
                    }
                }
                else
                {
                    rect.Width = width;
                    rect.Height = height;
                }
            }
            else
            {
                // Example: a 200 x 100 layout with border 10 gives a space of 180 x 80. For a 400
                // x 100 image, 180 * 100 < 80 * 400, so the image is fitted to width 180 and
                // height 100 * 180 / 400 = 45.
                if (dw * height < dh * width)
                {
                    rect.Width = dw;
                    rect.Height = (float)height * (float)dw / (float)width;
                }
                else
                {
                    rect.Height = dh;
                    rect.Width = (float)width * (float)dh / (float)height;
                }
            }
            // Centres within the layout's own size, so for the example X = (200 - 180) / 2 = 10
            // and Y = (100 - 45) / 2 = 27.5. layoutRect.X and layoutRect.Y are not added.
            rect.X = (layoutRect.Width - rect.Width) / 2;
            rect.Y = (layoutRect.Height - rect.Height) / 2;
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
        return rect;
    }
    #endregion
#region GetBackGroundImage

    public static Bitmap GetBackGroundImage(Bitmap srcImg, int w, int h, BackgroundType backGround, Color color, MCGradient mcGradient, TextureBrush textureBrush)
    {
        Bitmap bm = null;

        try
        {
            // Preserve keeps the source pixels: an exact-size source is cloned, and any other size
            // is resampled bicubically to w x h.
            if (backGround == BackgroundType.Preserve)
            {
                if (srcImg.Width == w && srcImg.Height == h)
                {
                    bm = (Bitmap)srcImg.Clone();
                }
                else
                {
                    Resize resize = new Resize(w, h, InterpolationMode.Bicubic);
                    bm = resize.Apply(srcImg);
                    resize = null;
                }
            }
            else if (backGround == BackgroundType.Gradient)
            {
                bm = MyImage.NewImage(srcImg, w, h);
                // The gradient is drawn in place on the new blank image that MyImage.NewImage
                // created.
                mcGradient.Apply(ref bm);
            }
            else if (backGround == BackgroundType.Image && textureBrush != null)
            {
                bm = MyImage.NewImage(srcImg, w, h);
                Graphics g = Graphics.FromImage(bm);
                g.FillRectangle(textureBrush, new Rectangle(0, 0, bm.Width, bm.Height));
                g.Dispose();
            }
            else if (backGround == BackgroundType.Transparent)
            {
                bm = MyImage.NewImage(srcImg, w, h);
            }
            else
            {
                bm = MyImage.NewImage(srcImg, w, h, color);
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
        // Null when an exception occurred, so callers have to check the result before using it.
        return bm;
    }
    #endregion
#region PerformStep

    public static void PerformStep(ProgressBar progressBar)
    {
        try
        {
            // The step is taken only when the result stays below Maximum: at Value 90, Step 10 and
            // Maximum 100 no step is taken, so this method never fills the bar completely.
            if (progressBar.Value + progressBar.Step < progressBar.Maximum)
            {
                progressBar.PerformStep();
                progressBar.Refresh();
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
#region IsWarholEffect

    public static bool IsWarholEffect(EffectType effectType)
    {
        try
        {
            // Only these ten effect types count as Warhol effects; every other type returns false.
            switch (effectType)
            {
                case EffectType.Che:
                case EffectType.Marilyn:
                case EffectType.TenMarilyns:
                case EffectType.Coupe:
                case EffectType.SelfPortrait1:
                case EffectType.Mercedes:
                case EffectType.CocaCola:
                case EffectType.SelfPortrait2:
                case EffectType.Mao:
                case EffectType.DollarSign:
                    return true;
            }
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
        return false;
    }
    #endregion
#region LockBits UnlockBits

    public static BitmapData LockBits(Bitmap bm, ImageLockMode flags, PixelFormat format)
    {
        // Locks the whole bitmap with the given mode and pixel format.
        return LockBits(bm, bm.Width, bm.Height, flags, format);
    }

    public static BitmapData LockBits(Bitmap bm, int width, int height)
    {
        // Defaults to read-write access in 32-bit ARGB layout.
        return LockBits(bm, width, height, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
    }

    public static BitmapData LockBits(Bitmap bm, int width, int height, ImageLockMode flags)
    {
        return LockBits(bm, width, height, flags, PixelFormat.Format32bppArgb);
    }

    public static BitmapData LockBits(Bitmap bm, int width, int height, ImageLockMode flags, PixelFormat format)
    {
        try
        {
            // Null is returned when locking fails, so every caller has to check the result before
            // reading Scan0 or Stride.
            return bm.LockBits(new Rectangle(0, 0, width, height), flags, format);
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
        return null;
    }

    public static void UnlockBits(Bitmap bm, BitmapData bitmapdata)
    {
        try
        {
            // Has to receive the same bitmap and the BitmapData that came from locking it; errors
            // are reported and not thrown.
            bm.UnlockBits(bitmapdata);
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
#region Parse

    public static bool TryParseInt(string s)
    {
        int result = 0;
        // Only reports whether s parses as an int, using the current culture; the parsed value is
        // thrown away.
        if (int.TryParse(s, out result))
            return true;

        return false;
    }

    public static bool IsTrueOrFalse(string s)
    {
        // Trims the string and compares without regard to case, so " TRUE " counts; a null string
        // throws.
        string lower = s.Trim().ToLowerInvariant();
        return (lower == "false" || lower == "true");
    }

    /// <summary>
    /// The index i serves as a read cursor into s. It advances past the token even when parsing
    /// fails, so a bad token is skipped and defaultValue is returned; when i is already past the
    /// end, it stays where it is.
    /// </summary>
    public static bool ParseBool(String[] s, ref int i, bool defaultValue = false)
    {
        bool result = defaultValue;
        if (i < s.Length)
        {
            if (!Boolean.TryParse(s[i], out result))
                result = defaultValue;

            i++;
        }
        return result;
    }

    public static int ParseInt(String[] s, ref int i, int defaultValue = 0)
    {
        int result = defaultValue;
        if (i < s.Length)
        {
            // Uses the current culture. Example: s = {"3", "x"} read from i = 0 gives 3 and then
            // 0, leaving i at 2; later calls return the default and do not move i.
            if (!int.TryParse(s[i], out result))
                result = defaultValue;

            i++;
        }
        return result;
    }

    public static float ParseFloat(String[] s, ref int i, float defaultValue = 0.0f)
    {
        float result = defaultValue;
        if (i < s.Length)
        {
            // Uses the invariant culture with NumberStyles.Any, so "1.5" is read as one and a half
            // whatever the user's locale is.
            if (!float.TryParse(s[i], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out result))
                result = defaultValue;

            i++;
        }
        return result;
    }
    #endregion
#region StartProcess

    public static void StartProcess(string fileName)
    {
        try
        {
            // Mono does not open documents through the shell; the desktop's opener does.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", "\"" + fileName + "\"");
            else
                System.Diagnostics.Process.Start(fileName);
        }
        catch (Exception exc)
        {
            MyMsgBox.ErrorBoxDev(exc);
        }
    }
    #endregion
#region IsVerticalScrollBarVisible IsHorzontalScrollBarVisible 

    /// <summary>
    /// Win32 window-style bits and the GetWindowLong index of the style word, used by the two
    /// scroll-bar checks below.
    /// </summary>
    private const int WS_VSCROLL = 0x200000;
    private const int GWL_STYLE = (-16);
    private const int WS_HSCROLL = 0x100000;

    public static bool IsVerticalScrollBarVisible(System.Windows.Forms.Control c)
    {
        // Without a window handle there are no window styles to read, and reading Handle would
        // create one, so the method returns false first.
        if (!c.IsHandleCreated)
            return false;

        // Reads the window's style word and tests the vertical scroll-bar bit; the bit is set when
        // a vertical scroll bar is currently shown.
        return (SafeNativeMethods.GetWindowLongW(c.Handle, GWL_STYLE) & WS_VSCROLL) != 0;
    }

    public static bool IsHorzontalScrollBarVisible(System.Windows.Forms.Control c)
    {
        if (!c.IsHandleCreated)
            return false;

        // Same test with the horizontal scroll-bar bit.
        return (SafeNativeMethods.GetWindowLongW(c.Handle, GWL_STYLE) & WS_HSCROLL) != 0;
    }
    #endregion
}
}
