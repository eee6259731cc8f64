/*
 * Wraps any value so it can be stored under the key App.LongTitle.
 */
namespace Lorrorio.Core.Collections
{
    public class AppKeyedItem<T> : IKeyedItem
    {
        public T Item;

        public AppKeyedItem(T item)
        {
            this.Item = item;
        }

        public string Key
        {
            get { return App.LongTitle; }
        }
    }
}
