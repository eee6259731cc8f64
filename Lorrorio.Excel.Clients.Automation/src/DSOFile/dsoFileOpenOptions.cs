/*
 * Flag values passed to _OleDocumentProperties.Open; each nonzero option is a distinct bit, so
 * options combine with bitwise OR.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DSOFile
{
    [TypeIdentifier("58968145-cf00-4341-995f-2ee093f6aba3", "DSOFile.dsoFileOpenOptions")]
    public enum dsoFileOpenOptions
    {
        dsoOptionDefault,
        dsoOptionOnlyOpenOLEFiles = 1,
        dsoOptionOpenReadOnlyIfNoWriteAccess = 2,
        dsoOptionDontAutoCreate = 4,
        dsoOptionUseMBCStringsForNewSets = 8
    }
}
