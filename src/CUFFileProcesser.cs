/*
 * Converts each .cuf file in an input folder into a regenerated .cuf in an output folder, using
 * glyphs rendered from a chosen installed font. createCUFFiles runs on a BackgroundWorker. For
 * each file it checks the size and signature, derives a point size and a bold or regular style,
 * and calls GetGlyphData once per code from getCharCodeList. It then passes the 26-byte header,
 * the code array and the glyph list to convertCUFFormat, and writes the tables, the trimmed
 * bitmaps and a 4-byte zero terminator. The glyph list must keep the code array's order, because
 * convertCUFFormat pairs the two by position. Messages are collected per file and handed over
 * through the worker's progress reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;

namespace CUFFileModifier
{
  public class CUFFileProcesser
  {
    /// <summary>
    /// SelectObject returns the object that was selected into the DC before; GetGlyphData relies on
    /// that to restore the DC and to get back the font handle it must delete.
    /// </summary>
    [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
    static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
    [DllImport("gdi32.dll")]
    static extern bool DeleteObject(IntPtr hObject);
    /// <summary>
    /// Called twice per glyph: first with a zero buffer size to learn how many bytes the bitmap
    /// needs, then with an allocated buffer of that size to receive it.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern uint GetGlyphOutlineW(IntPtr hdc, uint uChar, uint uFormat, out GLYPHMETRICS lpgm, uint cbBuffer, IntPtr lpvBuffer, ref MAT2 lpmat2);
    [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
    static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

    /// <summary>
    /// Returns the number of files written, or -1 after the first read, conversion or write error,
    /// which ends the batch even if earlier files succeeded. With no .cuf files it returns 0.
    /// sender must be a BackgroundWorker that reports progress, because ReportProgress is called.
    /// On cancellation it sets e.Cancel and returns the count so far.
    /// </summary>
    public static int createCUFFiles(PROCESSS_STRUCT processStruct, object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      BackgroundWorker worker = (BackgroundWorker)sender;
      List<string> msgList = new List<string>();
      Stopwatch sw = new Stopwatch();
      // Identity transform (integer part 1 on the diagonal, 0 elsewhere, all fractions 0), so
      // GetGlyphOutlineW returns glyphs that are neither scaled nor rotated.
      MAT2 matrix = new MAT2();
      matrix.eM11.value = 1;
      matrix.eM12.value = 0;
      matrix.eM21.value = 0;
      matrix.eM22.value = 1;
      // Reused for every file and cleared before each one; holds boxed GLYPHDATA in the same order
      // as charCodeArray.
      ArrayList gliphList = new ArrayList();
      int iRetValue = 0;

      // Built once and shared by all files, so every output has the same code set and the same
      // glyph numbering.
      uint[] charCodeArray = getCharCodeList();

      string[] files = Directory.GetFiles(processStruct.InFilePath, "*.cuf");
      for (int i = 0; i < files.Length; i++)
      {
        string filePath = files[i];
        // Keeps only the part after the last separator, which is used for messages and for the
        // bold check.
        string fileName = filePath.Substring(filePath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
        string msgInfo = fileName + " ： ";

        FileInfo fInfo = new FileInfo(filePath);
        // A file of 26 bytes or less cannot hold the header, so it is skipped. Its message waits
        // in msgList until the next progress report.
        if (fInfo.Length <= 26)
        {
          msgInfo = msgInfo + "ファイルサイズが小さすぎる為、無視します。" + Environment.NewLine;
          msgList.Add(msgInfo);
          continue;
        }

        // These 26 bytes are copied verbatim into the output, except bytes 18-19, which
        // convertCUFFormat overwrites with the average character width.
        byte[] CufHeader = new byte[26];
        gliphList.Clear();

        sw.Reset();
        sw.Start();
        using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
          byte[] wk_area;
          try
          {
            fs.Read(CufHeader, 0, 26);
            wk_area = new byte[2];
            fs.Read(wk_area, 0, 2);
            short cufHsize = BitConverter.ToInt16(wk_area, 0);//Headerサイズ
            wk_area = new byte[4];
            fs.Read(wk_area, 0, 4); // 次の4Byteは使用しない
            int cufSize = BitConverter.ToInt32(wk_area, 0);//Dataサイズ
          }
          catch (IOException exception)
          {
            msgInfo = "【エラー】" + msgInfo;
            msgInfo = msgInfo + "/ 入力処理 読み込みエラー発生] 処理中断！" + Environment.NewLine + exception;
            msgList.Add(msgInfo);
            iRetValue = -1;
            // break ends the whole batch, not just this file; the ReportProgress(-1) after the
            // loop delivers this message.
            break;
          }

          // ヘッダのチェック
          if (CufHeader[0] != (byte)'C' ||
              CufHeader[1] != (byte)'U' ||
              CufHeader[2] != (byte)'F' ||
              CufHeader[3] != (byte)'0')
          {
            msgInfo = msgInfo + fileName + "ヘッダが一致しない為、無視します。" + Environment.NewLine;
            msgList.Add(msgInfo);

            // continue leaves the using block, so the input stream is closed before the next file
            // is read.
            sw.Reset();
            continue;
          }

          // Header byte 8 is taken as a pixel size and converted to points at 96 DPI, rounded
          // down. For example, 16 becomes 12 pt, 20 becomes 15 pt and 13 becomes 9 pt (9.75
          // floored).
          int nFontSize = (int)Math.Floor((float)CufHeader[8] * 72 / 96);

          // A name with _b_ or _B_, then digits, then a .cuf extension in any case (for example
          // font_b_16.cuf) selects bold; any other name gives regular.
          Regex reg = new Regex(@"^.*_[bB]_[0-9]+\.[cC][uU][fF]");
          FontStyle style;
          if (reg.IsMatch(fileName))
          {
            style = FontStyle.Bold;
          }
          else
          {
            style = FontStyle.Regular;
          }
          // The font is disposed only after every code has been rendered; GetGlyphData creates its
          // own GDI handle from it for each code.
          using (Font font = new Font(processStruct.FontName, nFontSize, style))
          {
            foreach (uint cChar in charCodeArray)
            {
              // One GDI round trip per code, tens of thousands per file; this step is what the
              // first timing figure measures.
              GLYPHDATA glyphData = GetGlyphData(font, cChar, matrix);
              gliphList.Add(glyphData);
            }
          }
        }
        sw.Stop();

        msgInfo = msgInfo + "[生成 " + sw.ElapsedMilliseconds + "ms";
        sw.Reset();
        sw.Start();
        CUF_BYTES cufdata = convertCUFFormat(CufHeader, charCodeArray, gliphList);
        sw.Stop();
        // A non-empty errorMessage means convertCUFFormat found a bitmap whose size does not
        // divide into rows and returned early. Its details are added after this file's line, and
        // the batch stops.
        if (cufdata.buffer == null || 0 < cufdata.errorMessage.Count)
        {
          msgInfo = msgInfo + "/ 変換処理 " + sw.ElapsedMilliseconds + "ms " + "変換時エラー発生] 処理中断！";
          msgList.Add(msgInfo);
          msgList.AddRange(cufdata.errorMessage);
          iRetValue = -1;
          break;
        }

        msgInfo = msgInfo + "/ 変換 " + sw.ElapsedMilliseconds + "ms";

        sw.Reset();
        sw.Start();
        // The substring keeps the leading separator of the file name, so OutFilePath is joined
        // without adding one.
        string cufPath = processStruct.OutFilePath + filePath.Substring(filePath.LastIndexOf(Path.DirectorySeparatorChar));
        try
        {
          // FileMode.Create overwrites an existing output file with the same name.
          using (FileStream fs = new FileStream(cufPath, FileMode.Create))
          {
            // The tables go first, then each trimmed bitmap in glyph order, which is the order
            // behind the offsets convertCUFFormat stored.
            fs.Write(cufdata.buffer, 0, cufdata.buffer.Length);
            foreach (object pixdataWK in cufdata.pixdataList)
            {
              byte[] pixdata = (byte[])pixdataWK;
              fs.Write(pixdata, 0, pixdata.Length);
            }
            // 終端を入れる
            byte[] endData = new byte[4];
            // The terminator is not counted in the total bitmap length stored at bytes 28-31.
            fs.Write(endData, 0, endData.Length);
          }

        }
        catch (IOException exception)
        {
          msgInfo = msgInfo + "/ 出力処理 書き込みエラー発生] 処理中断！" + Environment.NewLine + exception;
          msgList.Add(msgInfo);
          iRetValue = -1;
          break;
        }
        // Incremented before the cancel check, so a file written just before cancellation is
        // included in the returned count.
        iRetValue++;

        sw.Stop();
        msgInfo = msgInfo + "/ 出力 " + sw.ElapsedMilliseconds + "ms] 処理完了！";

        // Cancellation is only seen between files, after the current output has been written.
        // Returning here skips adding this file's message and reporting it.
        if (worker.CancellationPending)
        {
          e.Cancel = true;
          return iRetValue;
        }

        msgList.Add(msgInfo);
        // The percentage counts every file handled so far, skipped ones included; for example, the
        // 3rd of 4 files gives 75.
        worker.ReportProgress((int)(((float)(i + 1) / (float)files.Length) * 100), msgList);
        // A fresh list is created because the reported list has been handed to the progress
        // handler.
        msgList = new List<string>();
        Thread.Sleep(10);
      }

      //最後
      if (msgList.Count != 0)
      {
        // A percentage of -1 carries messages that are still pending: files skipped after the last
        // successful one, or the error that ended the loop.
        worker.ReportProgress(-1, msgList);
      }
      return iRetValue;
    }

    /// <summary>
    /// Renders one code through GDI and returns its bitmap at one byte per pixel (0x00-0xFF), the
    /// glyph and font metrics, and realWidth. realWidth is the padded row width in pixels, which
    /// convertCUFFormat uses to split pixdata into rows. Control characters get an empty bitmap and
    /// origin y 128 without any GDI call. If the second GetGlyphOutlineW call returns 0, pixdata
    /// stays a zero-filled array of the queried size and realWidth stays 0, which convertCUFFormat
    /// treats as no bitmap.
    /// </summary>
    private static GLYPHDATA GetGlyphData(Font font, uint uChar, MAT2 matrix)
    {
      GLYPHDATA rtnData = new GLYPHDATA();
      GLYPHMETRICS glyphMetrics;
      TEXTMETRIC textMetric;
      byte realWidth = 0;
      if (Char.IsControl((char)uChar))
      {
        // 制御文字なら空のDataを返却する
        rtnData.pixdata = new byte[0];
        rtnData.metrics.gmptGlyphOrigin.y = 128;  // 制御文字を判別するため
        rtnData.realWidth = 0;
        return rtnData;
      }
      //モノクロビットマップにするかグレースケールにするか判断
      float fontSize = font.Size;
      uint format;
      // Sizes below 9 pt use 1-bit output and larger sizes use 8-bit gray. For example, a 16 px
      // header size (12 pt) renders in gray, and 10 px (7 pt) in monochrome.
      if (fontSize < 9)
      {
        format = 1;//GGO_BITMAP
      }
      else
      {
        format = 6;//GGO_GRAY8_BITMAP
      }
      // The 1x1 bitmap only provides a Graphics object, and through it a device context for the
      // GDI calls; nothing is drawn on it.
      using (Bitmap bitmap = new Bitmap(1, 1))
      {
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
          //グリフの取得
          IntPtr hdc = graphics.GetHdc();
          // ToHfont creates a new GDI font handle. SelectObject returns the DC's previous font,
          // which is kept in hFont so that finally can swap it back.
          IntPtr hFont = SelectObject(hdc, font.ToHfont());

          GetTextMetrics(hdc, out textMetric);
          // Size query: a null buffer with size 0 makes the call return the byte count it needs,
          // and it also fills glyphMetrics.
          int bufferSize = (int)GetGlyphOutlineW(hdc, uChar, format, out glyphMetrics, 0, IntPtr.Zero, ref matrix);
          IntPtr buffer = Marshal.AllocHGlobal(bufferSize);
          try
          {
            // Get bitmap
            byte[] data = new byte[bufferSize];
            if (GetGlyphOutlineW(hdc, uChar, format, out glyphMetrics, (uint)bufferSize, buffer, ref matrix) > 0)
            {
              Marshal.Copy(buffer, data, 0, bufferSize);

              if (format == 1)
              {
                // 1bitの場合1ドットを0x00か0xFFの1Byteに展開してデータを生成

                // 1Byte毎に処理
                byte[] newData = new byte[data.Length * 8];
                int dataIndex = 0;
                for (int i = 0; i < data.Length; i++)
                {
                  byte bit = data[i];
                  // 1bitづつ判定
                  for (int j = 0; j < 8; j++)
                  {
                    // Tests the high bit and then shifts left, so pixels come out left to right
                    // with the most significant bit first.
                    byte b = (byte)(bit & 0x80);
                    if (b == 0)
                    {
                      newData[dataIndex++] = 0x00;
                    }
                    else
                    {
                      newData[dataIndex++] = 0xFF;
                    }

                    bit = (byte)(bit << 1);
                  }
                }
                data = newData;
                // Row width in bytes is the black box width divided by 8, rounded up, then raised
                // to a multiple of 4. For example, gmBlackBoxX 10 gives 1.25, ceiling 2, plus 2
                // bytes of padding = 4 bytes, which becomes 32 pixels below.
                decimal realWidthWK = (decimal)glyphMetrics.gmBlackBoxX / 8;
                realWidthWK = Math.Ceiling(realWidthWK);
                realWidth = Decimal.ToByte(realWidthWK + (4 - realWidthWK % 4) % 4);

                //バイト数をドット数に変換する
                realWidth = (byte)(realWidth * 8);
              }
              else
              {
                // 0-64を0-255に変換する
                for (int i = 0; i < data.Length; i++)
                {
                  // Gray levels run from 0 to 64; 64 maps to 255, 32 to 127 and 0 to 0.
                  data[i] = (byte)(data[i] * 255 / 64);
                }
                // パディングしないGmBlackBoxXを補正する。4Byte単位
                realWidth = (byte)(glyphMetrics.gmBlackBoxX + (4 - glyphMetrics.gmBlackBoxX % 4) % 4);

                // Gray rows are padded to 4 bytes, so gmBlackBoxX 13 gives a width of 16. If the
                // buffer is not a whole number of such rows, the width grows in steps of 4 until
                // width times gmBlackBoxY equals the length; for example, 200 bytes with 10 rows
                // moves 16 to 20. If the width passes the buffer length, the first width is
                // restored. convertCUFFormat then reports a mismatch, or stores no bitmap if the
                // buffer is shorter than one row.
                if (data.Length % realWidth != 0)
                {
                  byte orgWidth = realWidth;
                  do
                  {
                    realWidth += 4;
                    if (data.Length < realWidth)
                    {
                      realWidth = orgWidth;
                      break;
                    }
                  } while (realWidth * glyphMetrics.gmBlackBoxY != data.Length);
                }
              }
            }
            rtnData.pixdata = data;
          }
          finally
          {
            Marshal.FreeHGlobal(buffer);
            // Selecting the saved font back returns the handle that ToHfont created, which is then
            // deleted so each glyph does not leak a GDI font.
            hFont = SelectObject(hdc, hFont);
            DeleteObject(hFont);
            // The DC must be released before the Graphics is disposed at the end of its using
            // block.
            graphics.ReleaseHdc(hdc);
          }
        }
      }
      // glyphMetrics comes from the last GetGlyphOutlineW call. textMetric describes the whole
      // font, not this glyph.
      rtnData.metrics = glyphMetrics;
      rtnData.textMetric = textMetric;
      rtnData.realWidth = realWidth;
      rtnData.charCode = uChar;
      return rtnData;
    }

    /// <summary>
    /// Builds the table part of a CUF file and collects the trimmed bitmaps; charCodeArray and
    /// CharDataList must match in length and order. The buffer holds: bytes 0-25 the header, 26-27
    /// the glyph count, 28-31 the total bitmap bytes, then a 65536-entry table of 2-byte glyph
    /// numbers, then 4 metric bytes per glyph, then a 4-byte start offset per glyph. When a bitmap
    /// does not split into rows, it returns early with errorMessage filled and the empty buffer set
    /// by clear. It also patches cufHeader, which the caller owns.
    /// </summary>
    private static CUF_BYTES convertCUFFormat(byte[] cufHeader, uint[] charCodeArray, System.Collections.ArrayList CharDataList)
    {
      int CufHeaderIndex = 0;
      int HeaderCharCountIndex = 26;
      int DataOffsetArrayIndex = 28;
      int CharCodeIndexArrayIndex = 32;
      // The table starts at byte 32 and holds 65536 entries of 2 bytes: 32 + 131072 = 131104,
      // which is where the metrics block begins.
      int CharOffsetDataArray = 131104;//4*32768
      // With N glyphs, the offsets block starts at 131104 + 4N, and the buffer ends 4N bytes after
      // that.
      int OffsetArray = CharOffsetDataArray + CharDataList.Count * 4;
      CUF_BYTES retVal = new CUF_BYTES();
      retVal.clear();

      // CUフォーマットにバイトの配置を並び変えて返却する。
      System.Collections.ArrayList transformedPixData = new System.Collections.ArrayList();

      byte[] buffer = new byte[OffsetArray + CharDataList.Count * 4];
      int gliphOffset = 0;
      // Byte position inside the metrics and offset blocks. It advances by 4 per glyph, so
      // endPrvOffset/4 is the current glyph's index.
      int endPrvOffset = 0;
      // Holds each glyph's end offset (the running total). It is shifted by one slot when copied,
      // so that entry i becomes glyph i's start.
      byte[] offsetByteArray = new byte[CharDataList.Count * 4];
      foreach (object CharDataObject in CharDataList)
      {
        GLYPHDATA charData = (GLYPHDATA)CharDataObject;
        byte ymg;
        byte cincX;
        byte gmx;
        byte gmy;
        byte[] pixdata;
        // Checked first, so control codes always get marker 128 in ymg with no advance and no
        // bitmap, matching the marker GetGlyphData sets.
        if (Char.IsControl((char)charData.charCode))
        {
          ymg = 128;
          cincX = 0;
          gmx = 0;
          gmy = 0;
          pixdata = new byte[0];
        }
        else if (charData.charCode == 8203) // ゼロ幅空白の処理
        {
          pixdata = new byte[0];
          ymg = 0;
          cincX = 0;
          gmx = 0;
          gmy = 0;
        }
        else if (charData.charCode == 8232) // 改行
        {
          pixdata = new byte[0];
          ymg = 0;
          // cincX 128 sets this code apart from the other zero-size entries around it.
          cincX = 128;
          gmx = 0;
          gmy = 0;
        }
        else if (charData.charCode == 65534) // 文字コードnot deturmined
        {
          pixdata = new byte[0];
          ymg = 0;
          cincX = 0;
          gmx = 0;
          gmy = 0;
        }
        else
        {
          //データ部を取り出して詰める
          byte prev_x = charData.realWidth;
          // Rows = bitmap bytes / padded width. A width of 0 (no bitmap from GDI) gives 0 rows and
          // therefore an empty entry.
          byte prev_y = (prev_x == 0 ? (byte)0 : (byte)(charData.pixdata.Length / prev_x));

          if (prev_x * prev_y == 0)
          {
            // 座標修正データがない場合
            gmx = 0;
            gmy = 0;
            pixdata = new byte[0];
          }
          else 
          {
            // A length that is not a whole number of rows cannot be reshaped, so conversion of the
            // whole file stops with a diagnostic that includes the glyph's metrics.
            if (prev_x * prev_y != charData.pixdata.Length)
            {
              retVal.errorMessage.Add("【ビットマップサイズ不一致】 文字コード=" + charCodeArray[endPrvOffset/4] +  " x*y="+(prev_x * prev_y) + " pix=" + charData.pixdata.Length + " prev_x=" + prev_x + " prev_y=" + prev_y + " Origin.x=" + charData.metrics.gmptGlyphOrigin.x  + " Origin.y=" + charData.metrics.gmptGlyphOrigin.y  + " gmBlackBoxX=" + charData.metrics.gmBlackBoxX  + " gmBlackBoxY=" + charData.metrics.gmBlackBoxY  + " gmCellIncX=" + charData.metrics.gmCellIncX  + " gmCellIncY=" + charData.metrics.gmCellIncY );
              return retVal;
            }
            // 余白部分のトリミングの為、データを2次元配列に格納
            byte[,] arrayPixData = new byte[prev_y, prev_x];
            int ix = 0;
            for (byte y = 0; y < prev_y; y++)
            {
              for (byte x = 0; x < prev_x; x++)
              {
                arrayPixData[y, x] = charData.pixdata[ix++];
              }
            }

            // 文字長を調べ、切り出す
            byte minY = 0;
            byte maxY = 0;
            byte minX = 0;
            byte maxX = 0;
            byte wk_area = 0;
            // 上
            for (minY = 0; minY < arrayPixData.GetLength(0); minY++)
            {
              for (wk_area = 0; wk_area < arrayPixData.GetLength(1); wk_area++)
              {
                if (arrayPixData[minY, wk_area] != 0x00) { break; }
              }
              //ここで条件抜けしていなければ行すべてが0x00、抜けれたらそこが上点
              if (wk_area != arrayPixData.GetLength(1)) { break; }
            }
            // 下
            for (maxY = (byte)(arrayPixData.GetLength(0) - 1); minY < maxY; maxY--)
            {
              for (wk_area = 0; wk_area < arrayPixData.GetLength(1); wk_area++)
              {
                if (arrayPixData[maxY, wk_area] != 0x00) { break; }
              }
              //ここで条件抜けしていなければ行すべてが0x00、抜けれたらそこが下点
              if (wk_area != arrayPixData.GetLength(1)) { break; }
            }
            // 左
            for (minX = 0; minX < arrayPixData.GetLength(1); minX++)
            {
              for (wk_area = 0; wk_area < arrayPixData.GetLength(0); wk_area++)
              {
                if (arrayPixData[wk_area, minX] != 0x00) { break; }
              }
              //ここで条件抜けしていなければ列すべてが0x00、抜けれたらそこが左点
              if (wk_area != arrayPixData.GetLength(0)) { break; }
            }
            // 右
            for (maxX = (byte)(arrayPixData.GetLength(1) - 1); minX < maxX; maxX--)
            {
              for (wk_area = 0; wk_area < arrayPixData.GetLength(0); wk_area++)
              {
                if (arrayPixData[wk_area, maxX] != 0x00) { break; }
              }
              //ここで条件抜けしていなければ列すべてが0x00、抜けれたらそこが右点
              if (wk_area != arrayPixData.GetLength(0)) { break; }
            }
            

            //折角なので、x、yの値を格納する
            gmx = (byte)(maxX - minX + 1);
            gmy = (byte)(maxY - minY + 1);
            int ptrNewData = 0;
            pixdata = new byte[gmx * gmy];
            for (int nextMinY = minY; nextMinY <= maxY; nextMinY++)
            {
              for (int nextMinX = minX; nextMinX <= maxX; nextMinX++)
              {
                pixdata[ptrNewData++] = arrayPixData[nextMinY, nextMinX];
              }
            }
          }

          // Origin y and cell advance are each stored as a single byte; trimming does not change
          // them.
          ymg = (byte)charData.metrics.gmptGlyphOrigin.y;
          cincX = (byte)charData.metrics.gmCellIncX;

          // Spaces keep the advance width from GDI but lose any bitmap, and get ymg 128.
          if (charData.charCode == 32) // 半角空白スペースの処理
          {
            pixdata = new byte[0];
            ymg = 128;
            gmx = 0;
            gmy = 0;
          }
          else if (charData.charCode == 160) // ノーブレークスペースの処理
          {
            pixdata = new byte[0];
            ymg = 128;
            gmx = 0;
            gmy = 0;
          }
        }

        //バッファに格納
        transformedPixData.Add(pixdata);
        // Running total after this glyph; for example, lengths 10, 0 and 6 give 10, 10 and 16.
        gliphOffset += pixdata.Length;
        System.Array.Copy(BitConverter.GetBytes(gliphOffset), 0, offsetByteArray, endPrvOffset, 4);

        // Four metric bytes per glyph, in this order: ymg, cincX, gmx, gmy.
        buffer[CharOffsetDataArray + endPrvOffset] = ymg;
        buffer[CharOffsetDataArray + endPrvOffset + 1] = cincX;
        buffer[CharOffsetDataArray + endPrvOffset + 2] = gmx;
        buffer[CharOffsetDataArray + endPrvOffset + 3] = gmy;
        endPrvOffset += 4;
      }
      //先頭のオフセットは0を入れる。
      System.Array.Copy(BitConverter.GetBytes(0), 0, buffer, OffsetArray, 4);
      // Offset i is where glyph i's data starts: 0, then the running totals shifted by one slot
      // (0, 10, 10 in the example above). The last total, 16, is the full bitmap length and goes
      // to bytes 28-31.
      System.Array.Copy(offsetByteArray, 0, buffer, OffsetArray + 4, offsetByteArray.Length - 4);
      System.Array.Copy(offsetByteArray, offsetByteArray.Length - 4, buffer, DataOffsetArrayIndex, 4);

      int counter = 0;
      short cufCharCodeCounter = 0;
      // Fills an entry for every code from 0 to 65535. Codes in charCodeArray get consecutive
      // numbers 0, 1, 2 and so on in array order; all others get 0xFFFF. counter only advances on
      // a match, so the array must be ascending without repeats, or every later code would map to
      // 0xFFFF.
      for (uint charCodeIndex = 0; charCodeIndex <= 65535; charCodeIndex++)
      {
        // 配列保持している文字コードとイテレートしている文字コードが等しくなったら連番を付与していき、配列から新クラスの配列に移行する。
        if (counter < charCodeArray.Length && charCodeIndex == charCodeArray[counter])
        {
          // The entry for code c sits at byte 32 + 2c; for example, code 0x41 is at byte 162.
          System.Array.Copy(BitConverter.GetBytes(cufCharCodeCounter++), 0, buffer, CharCodeIndexArrayIndex + charCodeIndex * 2, 2);
          counter++;
        }
        else
        {
          System.Array.Copy(BitConverter.GetBytes((ushort)0xFFFF), 0, buffer, CharCodeIndexArrayIndex + charCodeIndex * 2, 2);
        }
      }
      //文字数
      System.Array.Copy(BitConverter.GetBytes((ushort)charCodeArray.Length), 0, buffer, HeaderCharCountIndex, 2);

      //平均文字幅をCufヘッダに入れ込む工程
      System.Array.Copy(BitConverter.GetBytes((ushort)((GLYPHDATA)CharDataList[31]).textMetric.tmAveCharWidth), 0, cufHeader, 18, 2);
      // Index 31 of the sorted list is code 0x20, because the list starts at 0x0001. That glyph's
      // font-wide average width goes into header bytes 18-19 just above, which must happen before
      // this copy.
      System.Array.Copy(cufHeader, 0, buffer, CufHeaderIndex, cufHeader.Length);

      retVal.buffer = buffer;
      retVal.pixdataList = transformedPixData;
      return retVal;
    }


    /// <summary>
    /// Returns the fixed set of codes to render: Latin, Greek, Cyrillic, symbol, CJK, compatibility
    /// and full-width ranges, plus 0xFFFE. The order of the result sets the glyph numbers in the
    /// output, so adding a code shifts every later glyph. The 31 codes below 0x20 must stay as they
    /// are, because convertCUFFormat reads index 31 as the space.
    /// </summary>
    private static uint[] getCharCodeList()
    {
      List<uint> charCodeList = new List<uint>();
      // ラテン文字
      for (uint charCodeIndex = 0x0001; charCodeIndex <= 0x007E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      // 0x0085 is a control character, so it is stored with the control marker and no bitmap.
      charCodeList.Add(0x0085);
      for (uint charCodeIndex = 0x00A0; charCodeIndex <= 0x0240; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x0250; charCodeIndex <= 0x02A2; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x02C7; charCodeIndex <= 0x02E9; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x0300; charCodeIndex <= 0x033D; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x0361);
      // ギリシャ文字
      for (uint charCodeIndex = 0x0391; charCodeIndex <= 0x03C9; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      // キリル文字
      for (uint charCodeIndex = 0x0401; charCodeIndex <= 0x0451; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x1E3E; charCodeIndex <= 0x1E3F; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x1F70; charCodeIndex <= 0x1F73; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      // 記号
      for (uint charCodeIndex = 0x2000; charCodeIndex <= 0x200B; charCodeIndex++)
      {
        // This range ends with 0x200B, which convertCUFFormat stores as an empty entry with no
        // advance.
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x2010; charCodeIndex <= 0x2051; charCodeIndex++)
      {
        // This range includes 0x2028, the code that convertCUFFormat marks with cincX 128.
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x20A0; charCodeIndex <= 0x20B1; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x20DD);
      for (uint charCodeIndex = 0x2103; charCodeIndex <= 0x2135; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x2153; charCodeIndex <= 0x217B; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x217F);
      for (uint charCodeIndex = 0x2190; charCodeIndex <= 0x2199; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x21C4; charCodeIndex <= 0x21D4; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x21E6; charCodeIndex <= 0x21E9; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x2200; charCodeIndex <= 0x22A5; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x22BF);
      for (uint charCodeIndex = 0x22DA; charCodeIndex <= 0x22DB; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x22EE);
      charCodeList.Add(0x22EF);
      for (uint charCodeIndex = 0x2305; charCodeIndex <= 0x2318; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x23BE; charCodeIndex <= 0x23CE; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x2423);
      for (uint charCodeIndex = 0x2460; charCodeIndex <= 0x24B5; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x24D0; charCodeIndex <= 0x25D3; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x25E2; charCodeIndex <= 0x25EF; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x2600; charCodeIndex <= 0x261F; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x2640; charCodeIndex <= 0x2642; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x2660; charCodeIndex <= 0x266F; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x2713);
      charCodeList.Add(0x2756);
      for (uint charCodeIndex = 0x2776; charCodeIndex <= 0x277F; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x27A1);
      for (uint charCodeIndex = 0x2934; charCodeIndex <= 0x2935; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x29BF);
      for (uint charCodeIndex = 0x29FA; charCodeIndex <= 0x29FB; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      // CJK部首・記号・かな
      for (uint charCodeIndex = 0x2E8E; charCodeIndex <= 0x2FD5; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3000; charCodeIndex <= 0x3020; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3033; charCodeIndex <= 0x30FF; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x31F0; charCodeIndex <= 0x31FF; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x322A; charCodeIndex <= 0x3243; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3251; charCodeIndex <= 0x325F; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3291; charCodeIndex <= 0x32BF; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x32D0; charCodeIndex <= 0x3357; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x337B; charCodeIndex <= 0x33B3; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x33C4; charCodeIndex <= 0x33CD; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x33D4);
      // CJK統合漢字拡張A
      for (uint charCodeIndex = 0x3402; charCodeIndex <= 0x3406; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x342C; charCodeIndex <= 0x342E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3468; charCodeIndex <= 0x346A; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x3492);
      for (uint charCodeIndex = 0x34B5; charCodeIndex <= 0x34C7; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x34DB);
      charCodeList.Add(0x351F);
      for (uint charCodeIndex = 0x355D; charCodeIndex <= 0x356E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x35A6; charCodeIndex <= 0x35A8; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x35C5);
      charCodeList.Add(0x35DA);
      charCodeList.Add(0x35F4);
      charCodeList.Add(0x3605);
      charCodeList.Add(0x364A);
      for (uint charCodeIndex = 0x3691; charCodeIndex <= 0x3699; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x36CF);
      for (uint charCodeIndex = 0x3761; charCodeIndex <= 0x3775; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x378D);
      charCodeList.Add(0x37C1);
      for (uint charCodeIndex = 0x37E2; charCodeIndex <= 0x3800; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x382F; charCodeIndex <= 0x3840; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x385C; charCodeIndex <= 0x3861; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x38FA);
      for (uint charCodeIndex = 0x3917; charCodeIndex <= 0x391A; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x396F);
      for (uint charCodeIndex = 0x3A6E; charCodeIndex <= 0x3A73; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3AD6; charCodeIndex <= 0x3AD7; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x3AEA);
      for (uint charCodeIndex = 0x3B0E; charCodeIndex <= 0x3B22; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3B6D; charCodeIndex <= 0x3B8D; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x3BA4);
      for (uint charCodeIndex = 0x3BB6; charCodeIndex <= 0x3BCD; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x3BF0);
      charCodeList.Add(0x3C0F);
      charCodeList.Add(0x3C26);
      for (uint charCodeIndex = 0x3CC3; charCodeIndex <= 0x3CD2; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x3D11; charCodeIndex <= 0x3D1E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x3D64);
      charCodeList.Add(0x3D9A);
      charCodeList.Add(0x3DC0);
      charCodeList.Add(0x3DD4);
      charCodeList.Add(0x3E05);
      charCodeList.Add(0x3E3F);
      for (uint charCodeIndex = 0x3E60; charCodeIndex <= 0x3E68; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x3E83);
      charCodeList.Add(0x3E94);
      charCodeList.Add(0x3F57);
      for (uint charCodeIndex = 0x3F72; charCodeIndex <= 0x3F77; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x3FAE);
      for (uint charCodeIndex = 0x3FC9; charCodeIndex <= 0x3FD7; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4039);
      charCodeList.Add(0x4058);
      charCodeList.Add(0x4093);
      charCodeList.Add(0x4105);
      for (uint charCodeIndex = 0x4148; charCodeIndex <= 0x414F; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4163);
      for (uint charCodeIndex = 0x41B4; charCodeIndex <= 0x41BF; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x41E6; charCodeIndex <= 0x41F3; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x4207; charCodeIndex <= 0x420E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4264);
      for (uint charCodeIndex = 0x42C6; charCodeIndex <= 0x42DD; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4302);
      charCodeList.Add(0x432B);
      charCodeList.Add(0x4343);
      for (uint charCodeIndex = 0x43EE; charCodeIndex <= 0x43F0; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x4408; charCodeIndex <= 0x4422; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x4453; charCodeIndex <= 0x445B; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x4476; charCodeIndex <= 0x447A; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4491);
      for (uint charCodeIndex = 0x44B3; charCodeIndex <= 0x44BE; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x44D4);
      for (uint charCodeIndex = 0x4508; charCodeIndex <= 0x450D; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4525);
      charCodeList.Add(0x4543);
      charCodeList.Add(0x459D);
      charCodeList.Add(0x45B8);
      for (uint charCodeIndex = 0x45E5; charCodeIndex <= 0x45EA; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x460F);
      charCodeList.Add(0x4641);
      charCodeList.Add(0x4665);
      for (uint charCodeIndex = 0x46A1; charCodeIndex <= 0x46AF; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x470C);
      charCodeList.Add(0x4764);
      charCodeList.Add(0x47FD);
      charCodeList.Add(0x4816);
      for (uint charCodeIndex = 0x4844; charCodeIndex <= 0x484E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x48B5);
      charCodeList.Add(0x49B0);
      charCodeList.Add(0x49E7);
      for (uint charCodeIndex = 0x49FA; charCodeIndex <= 0x4A04; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4A29);
      charCodeList.Add(0x4ABC);
      charCodeList.Add(0x4B3B);
      for (uint charCodeIndex = 0x4BC2; charCodeIndex <= 0x4BD2; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4BE8);
      for (uint charCodeIndex = 0x4C17; charCodeIndex <= 0x4C20; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x4CC4; charCodeIndex <= 0x4CD1; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0x4D07);
      charCodeList.Add(0x4D77);
      // CJK統合漢字
      for (uint charCodeIndex = 0x4E00; charCodeIndex <= 0x4F1D; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x4F2F; charCodeIndex <= 0x5516; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x552B; charCodeIndex <= 0x5564; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x557B; charCodeIndex <= 0x6D45; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x6D58; charCodeIndex <= 0x7E9C; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x7F36; charCodeIndex <= 0x89C0; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x89D2; charCodeIndex <= 0x8B9E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x8C37; charCodeIndex <= 0x8D1B; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x8D64; charCodeIndex <= 0x8F64; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x8F9B; charCodeIndex <= 0x9481; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x9577; charCodeIndex <= 0x95E5; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x961C; charCodeIndex <= 0x9874; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x98A8; charCodeIndex <= 0x9960; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x9996; charCodeIndex <= 0x9A6B; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x9AA8; charCodeIndex <= 0x9C7A; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x9CE5; charCodeIndex <= 0x9E1E; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x9E75; charCodeIndex <= 0x9F77; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0x9F8D; charCodeIndex <= 0x9FA2; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      // CJK互換漢字
      for (uint charCodeIndex = 0xF91D; charCodeIndex <= 0xF936; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0xF970);
      for (uint charCodeIndex = 0xF9D0; charCodeIndex <= 0xF9DC; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0xFA0E; charCodeIndex <= 0xFA6A; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      charCodeList.Add(0xFB01);
      charCodeList.Add(0xFB02);
      for (uint charCodeIndex = 0xFE30; charCodeIndex <= 0xFE46; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      // 全角・半角形
      for (uint charCodeIndex = 0xFF01; charCodeIndex <= 0xFF9F; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      for (uint charCodeIndex = 0xFFE0; charCodeIndex <= 0xFFE8; charCodeIndex++)
      {
        charCodeList.Add(charCodeIndex);
      }
      // NoCharacter
      charCodeList.Add(0xFFFE);
      // Sorting puts the ranges and single codes in ascending order, which the table loop in
      // convertCUFFormat needs; duplicates are not removed.
      charCodeList.Sort();
      return charCodeList.ToArray();
    }
  }
}
