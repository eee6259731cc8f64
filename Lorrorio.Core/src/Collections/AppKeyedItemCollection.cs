/*
 * Holds at most one value, stored under App.LongTitle inside an AppKeyedItem wrapper; Item reads
 * it through SafeGet and writes by adding or, for null, removing.
 */
namespace Lorrorio.Core.Collections
{
    public class AppKeyedItemCollection<T> : SimpleCollection<AppKeyedItem<T>>
    {
        public T Item
        {
            get
            {
                AppKeyedItem<T> firstItem = SafeGet(App.LongTitle);
                if (firstItem == null)
                {
                    return default(T);
                }
                return firstItem.Item;
            }
            set
            {
                // Assigning null removes the entry instead of storing a null wrapper.
                if (value == null)
                {
                    Remove(App.LongTitle);
                }
                else
                {
                    Add(new AppKeyedItem<T>(value));
                }
            }
        }
    }
}
