/*
 * Delegate type for events that pass a single string value.
 */
namespace Lorrorio.Core
{
    public delegate void StringEventHandler(string value);
}
