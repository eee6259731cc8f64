/*
 * Base node that forwards its order queries to the owning collection; Parent is null until a
 * LinkedDictionary adds or inserts the item, so calls before then throw NullReferenceException.
 */
namespace Lorrorio.Core.Collections
{
    public class LinkedDictionaryItem : ILinkedDictionaryItem
    {
        public ILinkedDictionary Parent { get; set; }
        public ILinkedDictionaryItem Previous { get; set; }
        public ILinkedDictionaryItem Next { get; set; }

        public string Key { get; protected set; }
        public bool IsBefore(ILinkedDictionaryItem compareTo)
        {
            return Parent.IsBefore(this, compareTo);
        }

        public bool IsAfter(ILinkedDictionaryItem compareTo)
        {
            return Parent.IsAfter(this, compareTo);
        }
    }
}
