/*
 * Shows a dialog explaining that the filter criteria exceed Excel's 255-character limit for
 * function arguments, and asks for a cell to hold the filter text. The caller reads the chosen
 * cell through SelectedCellAddress. The workbook constructor keeps the workbook and loads the
 * embedded selector's drop list. When the selector raises PromptForCellAddress, the form hides
 * itself and, through HideOwnerForm, its owner. It then runs an Excel single-cell pick and shows
 * itself again.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using CoreUI = Lorrorio.CoreUI;
using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel.Forms {
  public partial class frmCellSelector : CoreUI.Forms.StandardForm {

    Workbook mWorkbook;
  
    /// <summary>
    /// Optional callback, called with true before the Excel pick and with false after it; it may be
    /// left null.
    /// </summary>
    public Action<bool> HideOwnerForm;

    public string SelectedCellAddress {
      get { return ucCellSelector1.Text; }
    }

    public frmCellSelector() {
      InitializeComponent();

      SetLabel();
    }

    void SetLabel() {
      lblPrompt.Text = "The criteria you have specified exceeds Microsoft Excel's limit of 255 characters for function arguments. " +
          App.ShortTitle + " can work around this limitation by putting the filter text into another cell and then changing the filter argument to reference that cell." + Str.NewParagraph +
          "Please specify the cell address that you want to use as the storage place for the filter text in the format of A2 or $D$4.";
    }

    /// <summary>
    /// Chains to the parameterless constructor so the controls exist before InitializeUI fills the
    /// drop list.
    /// </summary>
    public frmCellSelector(Workbook workbook)
      : this() {
      mWorkbook = workbook;
      ucCellSelector1.InitializeUI(workbook);
    }

    /// <summary>
    /// Hiding the dialogs lets the user click in the worksheet. The finally block shows them again
    /// even when the pick fails, is cancelled or throws.
    /// </summary>
    void ucCellSelector1_PromptForCellAddress(
                                                  object sender, 
                                      PromptForCellAddressEventArgs eventArgs) {
      try {
        Hide();
        if (HideOwnerForm != null)
          HideOwnerForm(true);

        var address = eventArgs.Address;
        eventArgs.ReturnCode = cXLRangeSelector.SelectSingleCell(
                                                       mWorkbook, 
                                                       ref address,
                                                       eventArgs.Title,
                                                       eventArgs.Prompt);

        
        // On any result other than Success, the event args and the selector text keep their old
        // address.
        if (eventArgs.ReturnCode != ReturnCode.Success)
          return;

        // The address goes to the event args, which the selector reads after the event, and
        // straight into the selector text.
        ucCellSelector1.Text = eventArgs.Address = address;
      }
      finally {
        if (HideOwnerForm != null)
          HideOwnerForm(false);
        Show();
      }
    }
  }
}
