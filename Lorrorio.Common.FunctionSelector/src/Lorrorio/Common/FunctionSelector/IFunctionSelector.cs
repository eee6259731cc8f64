/*
 * Declares the COM contract for choosing a function from the add-ins the caller says are
 * available.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrorio.Common.FunctionSelector
{
  [ComVisible(true)]
  [Flags]
  public enum epdmAddIns
  {
    /// <summary>
    /// Values are powers of two, so add-ins combine with |; for example, OC2 | LR = 5.
    /// </summary>
    None = 0,
    OC2 = 1,
    OCI = 2,
    LR = 4
  }

  [ComVisible(true)]
  [Guid("A1329E44-5DF6-4A6C-8577-32A54501B064")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]

  public interface IFunctionSelector
  {
    IFunction GetFunction(epdmAddIns AvailableAddIns, String AppTitle);
  }
}
