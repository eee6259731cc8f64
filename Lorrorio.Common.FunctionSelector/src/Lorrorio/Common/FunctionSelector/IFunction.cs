/*
 * Read-only COM dual interface through which callers read the function that
 * IFunctionSelector.GetFunction returns.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrorio.Common.FunctionSelector
{
  [ComVisible(true)]
  [Guid ("C0E7837D-5C9A-4662-BF40-00A90C32734D")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]

  public interface IFunction
  {
    string AddInProduct { get; }
    string Name { get; }
    string MinVersion { get; }
    string Formula { get; }
    bool ShowExcelFunctionWizard { get; }
	}
}
