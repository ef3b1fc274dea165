/*
 * Runs the converter on small generated CUF inputs and checks the bitmaps it writes: one test uses
 * the public createCUFFiles entry with a progress-reporting worker, the other calls the private
 * convertCUFFormat by reflection with hand-built glyphs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace CUFFileModifier.Tests
{
  public class ConversionRuleTests
  {
    /// <summary>The pixel bytes of a written file: after the tables, before the four end bytes.</summary>
    static byte[] Pixels(string path)
    {
      byte[] cuf = File.ReadAllBytes(path);
      // The pixels come after 131104 bytes, plus eight bytes per character for the metrics and
      // offset tables, using the count in bytes 26-27; 100 characters give a start of 131904.
      int start = 131104 + BitConverter.ToUInt16(cuf, 26) * 8;
      return cuf.Skip(start).Take(cuf.Length - start - 4).ToArray();
    }

    [Fact]
    public void SizeAndNameChooseBitmapFormatAndWeight()
    {
      string inDir = FormDriver.TempDir(), outDir = FormDriver.TempDir();
      FormDriver.WriteCuf(inDir, "x_10.cuf", 10);
      FormDriver.WriteCuf(inDir, "x_16.cuf", 16);
      FormDriver.WriteCuf(inDir, "x_b_16.cuf", 16);
      var worker = new BackgroundWorker { WorkerReportsProgress = true };
      int written = CUFFileProcesser.createCUFFiles(new PROCESSS_STRUCT(inDir, outDir, "DejaVu Sans"), worker, new DoWorkEventArgs(null));
      Assert.Equal(3, written);

      byte[] mono = Pixels(Path.Combine(outDir, "x_10.cuf"));
      byte[] gray = Pixels(Path.Combine(outDir, "x_16.cuf"));
      byte[] bold = Pixels(Path.Combine(outDir, "x_b_16.cuf"));
      // The 10-pixel file may hold only 0x00 and 0xFF, the 16-pixel one must hold intermediate
      // levels, and the _b_ name must carry more total ink.
      Assert.Contains(mono, b => b == 0xFF);
      Assert.All(mono, b => Assert.True(b == 0x00 || b == 0xFF));
      Assert.Contains(gray, b => b != 0x00 && b != 0xFF);
      Assert.True(bold.Sum(b => (long)b) > gray.Sum(b => (long)b));
    }

    [Fact]
    public void SizeMismatchNamesTheGlyphsOwnCode()
    {
      GLYPHDATA inked = new GLYPHDATA { charCode = 'A', realWidth = 4, pixdata = Enumerable.Repeat((byte)0xFF, 16).ToArray() };
      // B's 6 bytes cannot fill rows of width 4, unlike A's 16, so the single error must name code
      // 66, the value of 'B'.
      GLYPHDATA broken = new GLYPHDATA { charCode = 'B', realWidth = 4, pixdata = new byte[6] };
      MethodInfo convert = typeof(CUFFileProcesser).GetMethod("convertCUFFormat", BindingFlags.NonPublic | BindingFlags.Static);
      var result = (CUF_BYTES)convert.Invoke(null, new object[] { new byte[26], new uint[] { 'A', 'B' }, new ArrayList { inked, broken } });
      Assert.Single(result.errorMessage);
      Assert.StartsWith("【ビットマップサイズ不一致】 文字コード=66 ", result.errorMessage[0]);
    }
  }
}
