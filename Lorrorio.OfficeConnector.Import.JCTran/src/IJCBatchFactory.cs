/*
 * Declares a COM-visible dual interface that hands out IJCBatch instances and has a Dispose method
 * of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrorio.OC.Import.JCTran
{
    [ComVisible(true)]
    [Guid("48A93060-6E51-4B3F-BBA8-71B6F3372086")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJCBatchFactory
    {
        IJCBatch CreateBatch();
        void Dispose();
    }
}
