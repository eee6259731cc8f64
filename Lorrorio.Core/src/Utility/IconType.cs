/*
 * Icon kinds; ShellIconSize is an alias sharing File's value, 2.
 */
namespace Lorrorio.Core.Utility
{
    public enum IconType
    {
        Drive,
        Folder,
        File,
        ShellIconSize = File
    }
}
