/*
 * Names two ListView formats, None and CheckList, with None as the default value 0.
 */
namespace Lorrorio.CoreUI.Controls
{
    public enum ListViewFormat
    {
        None,
        CheckList,
    }
}
