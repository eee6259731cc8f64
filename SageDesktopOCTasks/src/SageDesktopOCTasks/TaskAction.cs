/*
 * Selects whether the task group is registered (Create) or unregistered (Remove).
 */
namespace SageDesktopOCTasks
{
    internal enum TaskAction
    {
        Create = 0,
        Remove = 1,
    }
}
