/*
 * Lets the user pick an input folder, an output folder and an installed font that has a regular
 * style, then runs the CUF file job on a BackgroundWorker. Execute checks the fields, locks the
 * inputs and hands a PROCESSS_STRUCT to DoWork, which calls CUFFileProcesser.createCUFFiles and
 * stores its return value as the result. Each progress report carries a percentage and a list of
 * log lines, which the UI thread writes to the log box and the console. On completion the form
 * reads the result as a file count or an error, then unlocks the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace CUFFileModifier
{
  /// <summary>
  /// CUFFileModifier メインフォームコンポーネント
  /// </summary>
  public partial class CUFFileModifierMainForm : System.Windows.Forms.Form
  {

    /// <summary>コンストラクタ</summary>
    public CUFFileModifierMainForm() {
     
      // コンポーネント初期化
      InitializeComponent();

      //フォントリストの生成
      InstalledFontCollection collection = new InstalledFontCollection();

      // Families without a regular style are skipped, so every listed name can be used in its
      // normal style.
      foreach(FontFamily ff in collection.Families)
      {
        //標準（通常）スタイルが使用できないものは除外
        if (false == ff.IsStyleAvailable(FontStyle.Regular))
        {
          continue;
        }
        FontListBox.Items.Add(ff.Name);
      }

      ExecuteButton.Enabled = true;
      StopButton.Enabled = false;
      InFilePathSelect.Enabled = true;
      OutFilePathSelect.Enabled = true;
      FontListBox.Enabled = true;

      // The default selection prefers the first named font, then the second, and otherwise falls
      // back to the first listed family.
      if (true == FontListBox.Items.Contains("VL Pゴシック")) {
        FontListBox.SelectedIndex = FontListBox.Items.IndexOf("VL Pゴシック");
        
      } else if(true == FontListBox.Items.Contains("ＭＳ Ｐゴシック")) {
        FontListBox.SelectedIndex = FontListBox.Items.IndexOf("ＭＳ Ｐゴシック");
        
      } else {
        FontListBox.SelectedIndex = 0;
      }
      
      processProgressBar.Value = 0;

      //タイトルバーを作る
      this.Text = Application.ProductName + " Version" + Application.ProductVersion;

      logsWriteLine("【注意】：処理中は（それなりに）負荷と時間がかかります。ご注意下さい。");

    }

    /// <summary>入力パスの見るボタンが押されたときのイベントハンドラ</summary>
    private void InFilePathSelectButton_Click(object sender, System.EventArgs e)
    {
      // Each click builds a new dialog rooted at the desktop, and the text box changes only on OK,
      // so cancelling keeps the previous path.
      FolderBrowserDialog fbd = new FolderBrowserDialog();

      fbd.Description = "抽出したCUFファイルの場所を指定してください。";
      fbd.RootFolder = System.Environment.SpecialFolder.Desktop;
      fbd.ShowNewFolderButton = true;
      if(fbd.ShowDialog(this) == DialogResult.OK)
      {
        InFilePath.Text = fbd.SelectedPath;
      }
    }

    /// <summary>出力パスの見るボタンが押されたときのイベントハンドラ</summary>
    private void OutFilePathSelectButton_Click(object sender, System.EventArgs e)
    {
      FolderBrowserDialog fbd = new FolderBrowserDialog();

      fbd.Description = "CUFファイルを出力する場所を指定してください。";
      fbd.RootFolder = System.Environment.SpecialFolder.Desktop;
      fbd.ShowNewFolderButton = true;
      if(fbd.ShowDialog(this) == DialogResult.OK)
      {
        OutFilePath.Text = fbd.SelectedPath;
      }
    }

    /// <summary>実行ボタンが押されたときのイベントハンドラ</summary>
    private void ExecuteButton_Click(object sender, System.EventArgs e)
    {
     //各項目が入力されているかどうかチェック
      if("" == InFilePath.Text)
      {
        // The checks run in a fixed order: input, output, same folder, then font. The first
        // failure shows its own error box and returns without starting the worker.
        MessageBox.Show("【入力パス】が空欄です。既存のCUFファイルを保存した場所を指定してください。"
          , "入力パスエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      } else if(false == Directory.Exists(InFilePath.Text)) {
        MessageBox.Show("【入力パス】に指定されたディレクトリは存在しません。既存のCUFファイルを保存した場所を指定してください。"
          , "入力パスエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      if("" == OutFilePath.Text)
      {
        MessageBox.Show("【出力パス】が空欄です。作成するCUFファイルの保存先を指定してください。"
          , "出力パスエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      } else if (false == Directory.Exists(OutFilePath.Text)) {
        MessageBox.Show("【出力パス】に指定されたディレクトリは存在しません。作成するCUFファイルの保存先を指定してください。"
          , "出力パスエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      // This is an exact string comparison of the two text box values.
      if(InFilePath.Text == OutFilePath.Text) {
        MessageBox.Show("【入力パス】と【出力パス】に同じ場所が指定されています。保存先には別の場所を指定してください。"
          , "入力／出力パスエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      if("" == FontListBox.Text) {
        MessageBox.Show("使用するフォントを選択してください。"
          ,"フォントエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      // Locking Execute and the pickers before starting keeps RunWorkerAsync from being called
      // again while the worker is busy, and keeps the run's settings fixed. RunWorkerCompleted
      // unlocks them.
      ExecuteButton.Enabled = false;
      StopButton.Enabled = true;
      InFilePathSelect.Enabled = false;
      OutFilePathSelect.Enabled = false;
      FontListBox.Enabled = false;
      processProgressBar.Value = 0;

      logsWriteLine("▼▼▼▼処理開始（" + DateTime.Now + "）▼▼▼▼");

      //スレッドにバックグラウンドで実行させる処理を開始する
      PROCESSS_STRUCT para = new PROCESSS_STRUCT(
                                 InFilePath.Text
                                ,OutFilePath.Text
                                ,FontListBox.Text);
      // DoWork receives the struct as e.Argument and runs off the UI thread.
      bgWorker.RunWorkerAsync(para);
     
      return;
    }

    /// <summary>画面下部ログ領域にメッセージを出力する（リスト対応）</summary>
    private void logsWriteLine(List<string> messages)
    {
      StringBuilder sb = new StringBuilder();
      int tmpCrLfExist;
      foreach (string str in messages)
      {
        // A string that already ends with the two-character newline is appended as it is, and any
        // other string gets a newline added. For "abc" plus a newline (length 5), the last newline
        // is at index 3 and 5-2=3, so no break is added. For "abc", the index is -1 and 1 > -1, so
        // AppendLine is used.
        tmpCrLfExist = str.LastIndexOf(Environment.NewLine);
        if (str.Length-2 <= tmpCrLfExist) 
        {
          sb.Append(str);
        } else {
          sb.AppendLine(str);
        }
      }
      Console.Out.Write(sb);

      logText.Text = logText.Text + sb;
      return;
    }

    /// <summary>画面下部ログ領域にメッセージを出力する（行出力対応）</summary>
    /// <param name="message">出力するメッセージ</param>
    private void logsWriteLine(string message)
    {
      logText.Text = logText.Text + message + Environment.NewLine;
      
      Console.Out.WriteLine(message);
      return;
    }

    /// <summary>画面下部ログ領域にメッセージを出力する</summary>
    private void logsWrite(string message)
    {
      logText.Text = logText.Text + message;
       
      Console.Out.Write(message);
      return;
    }
    

    /// <summary>バックグラウンドスレッド処理</summary>
    private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try 
      {
        System.Diagnostics.Process currentProcess =  System.Diagnostics.Process.GetCurrentProcess();
        // The lowered priority applies to the whole process, UI thread included.
        currentProcess.PriorityClass = System.Diagnostics.ProcessPriorityClass.BelowNormal;
        // The return value becomes e.Result, which RunWorkerCompleted parses as the number of
        // files created.
        e.Result = CUFFileProcesser.createCUFFiles((PROCESSS_STRUCT)e.Argument, sender, e);

      } catch (Exception excp) {
        
        // An exception is reported as progress -1 with the type name and full text. The bar is
        // left alone and only these lines are logged, and setting Cancel makes the completion
        // handler report the run as interrupted.
        List<string> tmpMessages = new List<string>();
        tmpMessages.Add(excp.GetType().FullName + "の例外が発生しました。");
        tmpMessages.Add(excp.ToString());
        ((BackgroundWorker)sender).ReportProgress(-1, tmpMessages);
        e.Cancel = true;
      }
    }

    /// <summary>処理中断ボタンを押したときのイベントハンドラ</summary>
    private void StopButton_Click(object sender, System.EventArgs e)
    {
      logsWriteLine("処理中断ボタンが押されました。");
       logsWriteLine("安全に処理を中断できるタイミングを待っています。少々お待ちください。");
      logText.SelectionStart = logText.Text.Length;
      logText.Focus();
      logText.ScrollToCaret();

      // CancelAsync only sets CancellationPending, and RunWorkerCompleted fires once the worker's
      // code returns, which is why the messages ask the user to wait.
      bgWorker.CancelAsync();
      return;
    }

    
    /// <summary>バックグラウンド処理における進捗報告イベントハンドラ</summary>
    private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // A zero or negative percentage, such as the -1 sent on an exception, leaves the bar
      // unchanged and prints no percent line.
      if (0 < e.ProgressPercentage)
      {
        processProgressBar.Value = e.ProgressPercentage;
        logsWriteLine(e.ProgressPercentage + "％完了");
      }

      // Every report's UserState is cast to List<string>, and an empty list logs nothing.
      if (0 < ((List<string>)e.UserState).Count)
      {
        logsWriteLine((List<string>)e.UserState);
      }

      // Moving the caret to the end and scrolling keeps the newest log line in view.
      logText.SelectionStart = logText.Text.Length;
      logText.Focus();
      logText.ScrollToCaret();

      return;
    }

    /// <summary>バックグラウンド処理の完了イベントハンドラ</summary>
    private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      logsWriteLine("========================================");
      
      // e.Cancelled is true when DoWork set e.Cancel, as its exception path does.
      if (e.Cancelled)
      {
        //処理の中断 
        logsWriteLine("処理は中断されました。（出力先ディレクトリにあるファイルは削除してかまいません。）");
      } else {
        try 
        {
          // A positive integer is reported as a file count, and zero or below as an unexpected
          // error. A result that does not parse as an integer falls into the catch and is shown as
          // an error code.
          if (int.Parse(e.Result.ToString()) <= 0)
          {
            //処理の中断（想定外の値）
            logsWriteLine("想定外のエラーにより、処理は中断されました。（出力先ディレクトリにあるファイルは削除してかまいません。）");
          } else {
            //処理の正常終了
            logsWriteLine("処理は正常に完了しました。（" + e.Result + "個のファイルを作成しました。）");
          }
        } catch (Exception) {
          //処理の異常終了
          logsWriteLine("処理は異常終了しました。（エラーコード：" + e.Result + "）");
        }
      }
      
      logsWriteLine("▲▲▲▲処理終了（" + DateTime.Now + "）▲▲▲▲");

      // This restores the idle state set in the constructor, so another run can start.
      ExecuteButton.Enabled = true;
      StopButton.Enabled = false;
      InFilePathSelect.Enabled = true;
      OutFilePathSelect.Enabled = true;
      processProgressBar.Value = 0;
      FontListBox.Enabled = true;

      logText.SelectionStart = logText.Text.Length;
      logText.Focus();
      logText.ScrollToCaret();

      return;
    }
  }
}
