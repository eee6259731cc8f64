/*
 * COM-creatable implementation of IFunctionSelector. The static constructor runs the shared core
 * initialization before the type's first use, and it registers the diagnostic XML file only if
 * that initialization succeeded. GetFunction shows the main form for the given add-ins and returns
 * null when the form gives no function or an exception is logged.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using CommonSource;
using Lorrorio.Core;

namespace Lorrorio.Common.FunctionSelector
{
  #region Workbook Function Selector 

  [ComVisible(true)]
  [GuidAttribute("9D8E1ACF-D49E-430B-BC3B-77EFF4499597")]
  [ProgId("FunctionSelector.WorkbookFunctionSelector")]
  [ClassInterface(ClassInterfaceType.None)]

  public class WorkbookFunctionSelector : IFunctionSelector
  {
    static WorkbookFunctionSelector()
    {
      if (iCommonIdUi.InitializeCoreAppUi ("Common", "Function Selector"))
      {
        App.AddDiagnosticFile(iConstants.XMLFile);
      }
    } /* static constructor */

    public WorkbookFunctionSelector()
    { } /* constructor() */

    ~WorkbookFunctionSelector()
    {} /* destructor() */

    #region IFunctionSelector Members

    [STAThread]
    public IFunction GetFunction(epdmAddIns AvailableAddIns, String AppTitle)
    {
      frmMain vForm = new frmMain();

      try
      {
        Function vFunction = vForm.ShowForm(AvailableAddIns);

        if (vFunction == null) return null;
        // Returns a new Function built from the form's result rather than the form's own object,
        // since the form is disposed in the finally block.
        return new Function()
        { 
          AddinVersion = vFunction.AddinVersion,
          ShowExcelFunctionWizard = vFunction.ShowExcelFunctionWizard,
          Name = vFunction.Name,
          Syntax = vFunction.Syntax, 
          Addin = vFunction.Addin 
        };
      }
      catch (Exception ex)
      {
      Log.Exception(ex);
        return null;
      }
      finally { vForm.Dispose(); }
    }// interface member GetFunction()

    #endregion

  } /* class WorkbookFunctionSelector */
  #endregion
} /* Lorrorio.Common.FunctionSelector */
