/*
 * Concatenates two object arrays into a new one, with a's elements before b's.
 */
namespace Lorrorio.Core.Collections
{
    public static class Arrays
    {
        public static object[] Merge(object[] a, object[] b)
        {
            object[] o = new object[a.Length + b.Length];
            a.CopyTo(o, 0);
            b.CopyTo(o, a.Length);
            return o;
        }
    }
}
