/*
 * Ordering queries a linked collection answers about two of its items, implemented by
 * LinkedDictionary.
 */
namespace Lorrorio.Core.Collections
{
    public interface ILinkedDictionary
    {
        bool IsBefore(ILinkedDictionaryItem item, ILinkedDictionaryItem compareTo);
        bool IsAfter(ILinkedDictionaryItem item, ILinkedDictionaryItem compareTo);
    }
}
