using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CUFFileModifier.Tests
{
  /// <summary>Drives the main form as a user would: its buttons, its event loop and the boxes it opens.</summary>
  sealed class FormDriver : IDisposable
  {
    public readonly CUFFileModifierMainForm Form;

    public FormDriver()
    {
      // Application.Run installs this context in the program, so the worker's events come back to this thread.
      SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
      Form = new CUFFileModifierMainForm();
      Form.Show();
    }

    public T Get<T>(string name)
    {
      return (T)typeof(CUFFileModifierMainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
    }

    public string Log { get { return Get<TextBox>("logText").Text; } }

    /// <summary>Clicks a button; a window it opens is handed to onDialog, which must close it.</summary>
    public void Click(string button, Action<Form> onDialog = null)
    {
      Form dialog = null;
      var timer = new System.Windows.Forms.Timer { Interval = 100 };
      timer.Tick += (s, e) =>
      {
        dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form);
        if (dialog != null)
        {
          timer.Stop();
          onDialog(dialog);
        }
      };
      if (onDialog != null) timer.Start();
      Get<Button>(button).PerformClick();
      timer.Dispose();
      if (onDialog != null) Assert.NotNull(dialog);
    }

    /// <summary>Runs the form's events until the run ends and the buttons are enabled again.</summary>
    public void WaitForRun()
    {
      Stopwatch sw = Stopwatch.StartNew();
      while (!Get<Button>("ExecuteButton").Enabled)
      {
        Assert.True(sw.Elapsed < TimeSpan.FromMinutes(5), "the run did not end: " + Log);
        Application.DoEvents();
        Thread.Sleep(20);
      }
    }

    public static string TempDir()
    {
      string dir = Path.Combine(Path.GetTempPath(), "cuf-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      return dir;
    }

    /// <summary>A .cuf file: the header "CUF0" with the pixel height at byte 8.</summary>
    public static void WriteCuf(string dir, string name, byte height, int length = 64, string magic = "CUF0")
    {
      byte[] bytes = new byte[length];
      for (int i = 0; i < magic.Length; i++) bytes[i] = (byte)magic[i];
      bytes[8] = height;
      for (int i = 9; i < Math.Min(length, 26); i++) bytes[i] = (byte)i;
      File.WriteAllBytes(Path.Combine(dir, name), bytes);
    }

    public void Dispose()
    {
      Form.Dispose();
    }
  }
}
