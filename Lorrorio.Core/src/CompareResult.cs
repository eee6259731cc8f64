/*
 * Three-way comparison outcome using the -1, 0, 1 sign convention.
 */
namespace Lorrorio.Core
{
    public enum CompareResult
    {
        Equal = 0,
        Greater = 1,
        Less = -1
    }
}
