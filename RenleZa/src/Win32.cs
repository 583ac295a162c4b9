/*
 * Declares memcpy and memset from ntdll.dll with the C calling convention, so callers can copy or
 * fill raw memory. count is in bytes and the C rules apply, including undefined results when
 * memcpy ranges overlap.
 */
using System;
using System.Runtime.InteropServices;

namespace RenleZa
{
    public class Win32
    {
        [DllImport("ntdll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr memcpy(IntPtr dst, IntPtr src, int count);

        [DllImport("ntdll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern byte * memcpy(byte* dst, byte* src, int count);

        [DllImport("ntdll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr memset(IntPtr dst, int filler, int count);
    }
}
