/*
 * Declares the dual COM interface that OCReport implements, with fixed DispIds so late-bound
 * callers can check installation, validate files, create workbooks and find the reports folder.
 */
using System;
using System.Runtime.InteropServices;

namespace EvmeRix
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("59C2E459-B1FC-40ED-ACB0-B63D75E10121")]
    public interface IOCReport
    {
        [DispId(1)]
        bool IsOCInstalled();
        
        [DispId(2)]
        bool IsValid(string FileName);

        [DispId(3)]
        int NewWorkbook(string FileName, string DataFolder, string UserName, string Password);

        [DispId(4)]
        string ReportsFolder();


    }


}
