/*
 * Registry key path constants built from one root, with Make joining any parts with backslashes;
 * for example, Make("A", 2) gives "A\2".
 */
namespace Lorrorio.Coreless
{
  public static class iRegKey
  {
    public const string Delimiter = @"\";

    public const string CommonConfigFolderName = "Config";
    public const string Root = @"SOFTWARE\Event 1";
    public const string Common = Root + @"\Common";
    public const string CommonConfig = Common + @"\" + CommonConfigFolderName;


    public static string Make(params object[] pathParts)
    {
      return string.Join(Delimiter, pathParts);
    }
  }
}
