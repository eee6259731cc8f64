/*
 * Delegate type for events that pass a single boolean value to handlers.
 */
namespace Lorrorio.Core
{
    public delegate void BooleanEventHandler(bool value);
}
