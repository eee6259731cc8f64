/*
 * Items exposing the string Key that SimpleCollection and LinkedDictionary index by.
 */
namespace Lorrorio.Core.Collections
{
    public interface IKeyedItem
    {
        string Key { get; }
    }
}
