/*
 * Integer parity tests and leaf counts for object arrays in which nested object[] items count as
 * branches rather than leaves. IsOdd negates IsEven, which handles negatives because -3 % 2 is -1.
 * A null element counts as a leaf.
 */
namespace Lorrorio.Core.CSharp
{
    public static class ExtensionMethods
    {
        public static bool IsEven(this int value) { return zzIsEven(value); }
        public static bool IsOdd(this int value) { return !zzIsEven(value); }

        private static bool zzIsEven(int value)
        {
            return value % 2 == 0;
        }

        public static int LeafCount(this object[] array)
        {
            int totalCount = 0;
            foreach (object item in array)
                if (!(item is object[])) totalCount += 1;
            return totalCount;
        }

        /// <summary>
        /// Recurses into every nested array: for {1, {2, 3}, 4} LeafCount gives 2 and
        /// NestedLeafCount gives 4.
        /// </summary>
        public static int NestedLeafCount(this object[] array)
        {
            int totalCount = 0;
            foreach (object item in array)
            {
                if (item is object[]) totalCount += (item as object[]).NestedLeafCount();
                else totalCount += 1;
            }
            return totalCount;
        }
    }
}
