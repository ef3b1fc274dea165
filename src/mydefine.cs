/*
 * Defines the structures exchanged with the GDI glyph and text-metric calls, and the records that
 * carry rendered glyphs and conversion results between the methods of CUFFileProcesser.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace CUFFileModifier
{
  public struct POINT
  {
    public int x;
    public int y;
  }

  /// <summary>
  /// A 16.16 fixed-point number: value is the integer part and fract the fraction in steps of
  /// 1/65536. fract must come first to match the native layout.
  /// </summary>
  public struct FIXED
  {
    public short fract;
    public short value;
  }

  public struct MAT2
  {
    [MarshalAs(UnmanagedType.Struct)]
    public FIXED eM11;
    [MarshalAs(UnmanagedType.Struct)]
    public FIXED eM12;
    [MarshalAs(UnmanagedType.Struct)]
    public FIXED eM21;
    [MarshalAs(UnmanagedType.Struct)]
    public FIXED eM22;
  }

  /// <summary>
  /// Filled by GetGlyphOutlineW; the black box is the inked area in pixels.
  /// </summary>
  public struct GLYPHMETRICS
  {
    public Int32 gmBlackBoxX;
    public Int32 gmBlackBoxY;
    [MarshalAs(UnmanagedType.Struct)]
    public POINT gmptGlyphOrigin;
    public short gmCellIncX;
    public short gmCellIncY;
  }

  /// <summary>
  /// Field order and sizes must match the native struct GetTextMetrics fills.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  public struct TEXTMETRIC
  {
    public Int32 tmHeight;
    public Int32 tmAscent;
    public Int32 tmDescent;
    public Int32 tmInternalLeading;
    public Int32 tmExternalLeading;
    public Int32 tmAveCharWidth;
    public Int32 tmMaxCharWidth;
    public Int32 tmWeight;
    public Int32 tmOverhang;
    public Int32 tmDigitizedAspectX;
    public Int32 tmDigitizedAspectY;
    public char tmFirstChar;
    public char tmLastChar;
    public char tmDefaultChar;
    public char tmBreakChar;
    public byte tmItalic;
    public byte tmUnderlined;
    public byte tmStruckOut;
    public byte tmPitchAndFamily;
    public byte tmCharSet;
  }

  /// <summary>
  /// realWidth is in pixels, includes GDI row padding, and is 0 when there is no bitmap.
  /// </summary>
  public struct GLYPHDATA
  {
    //文字を取り出したときのデータ配列
    public byte[] pixdata;
    //グリフのメトリクス
    public GLYPHMETRICS metrics;
    public TEXTMETRIC textMetric;
    //パディング込みのビットマップ幅
    public byte realWidth;
    public uint charCode;
  }

  /// <summary>
  /// clear must be called before use, or errorMessage and pixdataList are null.
  /// </summary>
  public struct CUF_BYTES
  {
    public byte[] buffer;
    public ArrayList pixdataList;
    public List<string> errorMessage;

    public void clear()
    {
      buffer = new byte[0];
      pixdataList = new ArrayList();
      errorMessage = new List<string>();
    }
  }
}
