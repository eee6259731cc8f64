/*
 * A SimpleCollection of keyed items that is itself keyed by App.LongTitle.
 */
using Lorrorio.Core.Data;

namespace Lorrorio.Core.Collections
{
    public class AppKeyedCollection<T> : SimpleCollection<T>, IKeyedItem where T : IKeyedItem
    {
        public string Key { get { return App.LongTitle; } }
    }
}
