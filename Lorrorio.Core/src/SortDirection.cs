/*
 * Sort order choice; None is value 0 and so the default.
 */
namespace Lorrorio.Core
{
    public enum SortDirection
    {
        None,
        Ascending,
        Descending
    }
}
