/*
 * Lists four kinds of progress text, None, Ordinal, Percentage and Custom, with None as the
 * default value 0.
 */
namespace Lorrorio.CoreUI.UserControls
{
    public enum ProgressTextType
    {
        None,
        Ordinal,
        Percentage,
        Custom,
    }
}
