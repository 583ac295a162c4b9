/*
 * Declares user32's GetWindowLongW, which reads a window's stored value by index.
 */
using System;
using System.Runtime.InteropServices;

namespace RenleZa
{
    internal static class SafeNativeMethods
    {
        [DllImport("user32.dll", ExactSpelling = true)]
        public static extern int GetWindowLongW(IntPtr hWnd, int nIndex);
    }
}
