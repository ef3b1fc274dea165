/*
 * Carries the input folder, output folder and font name from the form to the background worker as
 * one argument.
 */
namespace CUFFileModifier
{
  public struct PROCESSS_STRUCT
  {
    public string InFilePath;
    public string OutFilePath;
    public string FontName;

    public PROCESSS_STRUCT(string InFilePath, string OutFilePath, string FontName)
    {
      this.InFilePath = InFilePath;
      this.OutFilePath = OutFilePath;
      this.FontName = FontName;
    }
  }
}
