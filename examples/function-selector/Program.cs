using System;
using Lorrorio.Common.FunctionSelector;
using Microsoft.VisualBasic;

namespace FunctionSelectorExample
{
    /// <summary>
    /// Host example for the Function Selector: does what an Excel add-in does, creating the COM
    /// class by its ProgId and asking for a function. Args: the add-ins to offer (default
    /// "OC2, OCI, LR") and the add-in's title.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var addIns = (epdmAddIns)Enum.Parse(typeof(epdmAddIns), args.Length > 0 ? args[0] : "OC2, OCI, LR");
            var title = args.Length > 1 ? args[1] : "Office Connector";

            var selector = (IFunctionSelector)Interaction.CreateObject("FunctionSelector.WorkbookFunctionSelector");
            IFunction function = selector.GetFunction(addIns, title);

            if (function == null)
                Console.WriteLine("Cancelled: no function chosen.");
            else
                Console.WriteLine("Name: {0}\nAdd-in: {1}\nMinimum version: {2}\nFormula: {3}\nShow Excel's function wizard: {4}",
                    function.Name, function.AddInProduct, function.MinVersion, function.Formula, function.ShowExcelFunctionWizard);
        }
    }
}
