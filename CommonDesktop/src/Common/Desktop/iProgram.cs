/*
 * Internal constants: the assembly's short name and the text ReportFolders.
 */
namespace Lorrorio.Common.Desktop
{
    static class iProgram
    {
        internal const string AssemblyShortName = "Desktop";
        internal const string ReportFolders = "ReportFolders";
    }
}
