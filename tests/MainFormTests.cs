/*
 * Drives the main form through FormDriver, which sets the path boxes, clicks buttons, answers the
 * dialogs they open, waits for the background run and reads the log. The checks cover the start
 * state, a full conversion whose output layout is re-derived byte by byte, path checks that must
 * block a run, the folder pickers, and stopping mid-run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CUFFileModifier.Tests
{
  public class MainFormTests
  {
    /// <summary>
    /// The character count expected in bytes 26-27 of each rebuilt file; it sizes the metrics and
    /// offset tables.
    /// </summary>
    const int CharCount = 23184;

    [Fact]
    public void StartListsFontsAndCaution()
    {
      using (var driver = new FormDriver())
      {
        ComboBox fonts = driver.Get<ComboBox>("FontListBox");
        Assert.NotEmpty(fonts.Items);
        Assert.NotEqual("", fonts.Text);
        Assert.True(driver.Get<Button>("ExecuteButton").Enabled);
        Assert.False(driver.Get<Button>("StopButton").Enabled);
        Assert.StartsWith("【注意】", driver.Log);
        Assert.StartsWith("CUFFileModifier Version", driver.Form.Text);
      }
    }

    [Fact]
    public void ConversionWritesRebuiltFile()
    {
      string inDir = FormDriver.TempDir(), outDir = FormDriver.TempDir();
      FormDriver.WriteCuf(inDir, "good.cuf", 16);
      // short.cuf is built too small and other.cuf with a different tag, so only good.cuf is
      // converted and each of the others gets its own skip line.
      FormDriver.WriteCuf(inDir, "short.cuf", 16, 20);
      FormDriver.WriteCuf(inDir, "other.cuf", 16, 64, "XUF0");
      // The input is held open by a reader that lets no one write, as a viewer might.
      using (new FileStream(Path.Combine(inDir, "good.cuf"), FileMode.Open, FileAccess.Read, FileShare.Read))
      using (var driver = new FormDriver())
      {
        driver.Get<TextBox>("InFilePath").Text = inDir;
        driver.Get<TextBox>("OutFilePath").Text = outDir;
        driver.Click("ExecuteButton");
        // Straight after the click the run is still going, so Execute stays disabled and Stop
        // enabled until WaitForRun returns.
        Assert.False(driver.Get<Button>("ExecuteButton").Enabled);
        Assert.True(driver.Get<Button>("StopButton").Enabled);
        driver.WaitForRun();
        string log = driver.Log;
        Assert.Contains("short.cuf ： ファイルサイズが小さすぎる為、無視します。", log);
        Assert.Contains("other.cufヘッダが一致しない為、無視します。", log);
        Assert.Contains("good.cuf ： [生成 ", log);
        Assert.Contains("％完了", log);
        Assert.Contains("処理は正常に完了しました。（1個のファイルを作成しました。）", log);
      }
      Assert.Equal(new[] { "good.cuf" }, Directory.GetFiles(outDir).Select(Path.GetFileName));
      byte[] cuf = File.ReadAllBytes(Path.Combine(outDir, "good.cuf"));
      byte[] header = File.ReadAllBytes(Path.Combine(inDir, "good.cuf"));
      for (int i = 0; i < 26; i++)
      {
        // Bytes 18 and 19 take the font's average width.
        if (i != 18 && i != 19) Assert.Equal(header[i], cuf[i]);
      }
      Assert.InRange(BitConverter.ToUInt16(cuf, 18), 1, 16);
      Assert.Equal(CharCount, BitConverter.ToUInt16(cuf, 26));
      // The code map starts at byte 32 with two bytes per code point, so 'A' (65) is read at 162
      // and must map to index 64, while 0x80 maps to 0xFFFF.
      Assert.Equal(64, BitConverter.ToUInt16(cuf, 32 + 'A' * 2));
      Assert.Equal(0xFFFF, BitConverter.ToUInt16(cuf, 32 + 0x80 * 2));
      // 131104 is the 32-byte header plus 65536 two-byte map entries.
      int metrics = 131104, offsets = metrics + CharCount * 4, pixels = offsets + CharCount * 4;
      int total = 0;
      // Each offset must equal the summed width times height (metric bytes 2 and 3) of all earlier
      // glyphs: glyphs of 3x4 then 5x5 give offsets 0, 12 and 37.
      for (int k = 0; k < CharCount; k++)
      {
        Assert.Equal(total, BitConverter.ToInt32(cuf, offsets + k * 4));
        total += cuf[metrics + k * 4 + 2] * cuf[metrics + k * 4 + 3];
      }
      // The pixel total is stored at byte 28, and the file ends four bytes after the last pixel.
      Assert.Equal(total, BitConverter.ToInt32(cuf, 28));
      Assert.Equal(pixels + total + 4, cuf.Length);
      int a = metrics + 64 * 4, space = metrics + 31 * 4;
      Assert.True(cuf[a + 2] > 0 && cuf[a + 3] > 0);
      int aStart = pixels + BitConverter.ToInt32(cuf, offsets + 64 * 4);
      Assert.Contains(cuf.Skip(aStart).Take(cuf[a + 2] * cuf[a + 3]), b => b != 0);
      // Entry 31 must have zero width and height, so it adds no pixels, but a nonzero second byte.
      Assert.Equal(new byte[] { 128, 0, 0 }, new[] { cuf[space], cuf[space + 2], cuf[space + 3] });
      Assert.True(cuf[space + 1] > 0);
    }

    [Fact]
    public void InputChecksShowTheirBoxAndStartNoRun()
    {
      string dir = FormDriver.TempDir(), other = FormDriver.TempDir(), missing = Path.Combine(dir, "missing");
      var cases = new[]
      {
        new[] { "", other, "入力パスエラー", "【入力パス】が空欄です。" },
        new[] { missing, other, "入力パスエラー", "【入力パス】に指定されたディレクトリは存在しません。" },
        new[] { dir, "", "出力パスエラー", "【出力パス】が空欄です。" },
        new[] { dir, missing, "出力パスエラー", "【出力パス】に指定されたディレクトリは存在しません。" },
        new[] { dir, dir, "入力／出力パスエラー", "【入力パス】と【出力パス】に同じ場所が指定されています。" },
      };
      using (var driver = new FormDriver())
      {
        foreach (string[] c in cases)
        {
          driver.Get<TextBox>("InFilePath").Text = c[0];
          driver.Get<TextBox>("OutFilePath").Text = c[1];
          string caption = null, text = null;
          // The callback reads the caption and the private msgbox_text field of the box that the
          // click opens, then closes the box so the click can return.
          driver.Click("ExecuteButton", box =>
          {
            caption = box.Text;
            text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Close();
          });
          Assert.Equal(c[2], caption);
          Assert.StartsWith(c[3], text);
          Assert.True(driver.Get<Button>("ExecuteButton").Enabled);
          Assert.DoesNotContain("処理開始", driver.Log);
        }
      }
    }

    [Fact]
    public void FolderChoicePutsTheFolderInItsBox()
    {
      string dir = FormDriver.TempDir();
      using (var driver = new FormDriver())
      {
        foreach (string box in new[] { "InFilePath", "OutFilePath" })
        {
          driver.Click(box + "Select", dialog =>
          {
            // The FolderBrowserDialog is reached through the picker's private owner field, so that
            // the path can be set before the picker is accepted.
            var fbd = (FolderBrowserDialog)dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            fbd.SelectedPath = dir;
            dialog.AcceptButton.PerformClick();
          });
          Assert.Equal(dir, driver.Get<TextBox>(box).Text);
        }
      }
    }

    [Fact]
    public void StopEndsTheRunAfterTheFileInHand()
    {
      string inDir = FormDriver.TempDir(), outDir = FormDriver.TempDir();
      FormDriver.WriteCuf(inDir, "one.cuf", 16);
      FormDriver.WriteCuf(inDir, "two.cuf", 16);
      using (var driver = new FormDriver())
      {
        driver.Get<TextBox>("InFilePath").Text = inDir;
        driver.Get<TextBox>("OutFilePath").Text = outDir;
        // Stop is clicked right after Execute, and the run must still end with exactly one output
        // file.
        driver.Click("ExecuteButton");
        driver.Click("StopButton");
        driver.WaitForRun();
        Assert.Contains("処理中断ボタンが押されました。", driver.Log);
        Assert.Contains("処理は中断されました", driver.Log);
        Assert.True(driver.Get<Button>("ExecuteButton").Enabled);
        Assert.True(driver.Get<Button>("InFilePathSelect").Enabled);
        Assert.False(driver.Get<Button>("StopButton").Enabled);
      }
      Assert.Single(Directory.GetFiles(outDir));
    }
  }
}
