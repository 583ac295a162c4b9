/*
 * Win32 and COM structures and a CLSCTX flag set passed to native DirectShow and GDI calls; field
 * order and sizes follow the native layouts.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DShowNET
{

  #region Win32

  /// <summary>
  /// With these field sizes Pack = 2 adds no padding, giving the 40-byte native header.
  /// </summary>
  [ComVisible(false), StructLayout(LayoutKind.Sequential, Pack = 2)]
  public struct DsBITMAPINFOHEADER
  {
    public Int32 Size;
    public Int32 Width;
    public Int32 Height;
    public Int16 Planes;
    public Int16 BitCount;
    public Int32 Compression;
    public Int32 ImageSize;
    public Int32 XPelsPerMeter;
    public Int32 YPelsPerMeter;
    public Int32 ClrUsed;
    public Int32 ClrImportant;
  }

  [ComVisible(false)]
  public struct DsCAUUID
  {
    public int       cElems;
    /// <summary>
    /// Points to an array of cElems GUIDs.
    /// </summary>
    public IntPtr pElems;
  }


  [ComVisible(false)]
  [StructLayout(LayoutKind.Sequential)]
  public struct DsPOINT
  {
    public int X;
    public int Y;
  }

  [ComVisible(false)]
  [StructLayout(LayoutKind.Sequential)]
  public struct DsRECT
  {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
  }

  [Flags]
  enum CLSCTX
  {
    Inproc = 0x00000003,
    /// <summary>
    /// Server combines the in-process, local and remote server bits (1 | 4 | 16); All adds the
    /// in-process handler bit 2.
    /// </summary>
    Server = 0x00000015,
    All = 0x00000017
  }

  #endregion
}
#pragma warning restore 1591
