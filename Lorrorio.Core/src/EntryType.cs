/*
 * Entry categories numbered 1 to 8, from Trace up to DeveloperAlert.
 */
namespace Lorrorio.Core
{
    public enum EntryType
    {
        Trace = 1,
        Information = 2,
        Action = 3,
        Prompt = 4,
        Warning = 5,
        Exception = 6,
        InnerException = 7,
        DeveloperAlert = 8
    }
}
