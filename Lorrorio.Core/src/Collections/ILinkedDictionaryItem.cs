/*
 * Keyed node of a doubly linked collection, holding its owning collection and both neighbors, plus
 * order queries relative to another item.
 */
namespace Lorrorio.Core.Collections
{
    public interface ILinkedDictionaryItem : IKeyedItem
    {
        ILinkedDictionary Parent { get; set; }
        ILinkedDictionaryItem Previous { get; set; }
        ILinkedDictionaryItem Next { get; set; }
        bool IsBefore(ILinkedDictionaryItem compareTo);
        bool IsAfter(ILinkedDictionaryItem compareTo);
    }
}
