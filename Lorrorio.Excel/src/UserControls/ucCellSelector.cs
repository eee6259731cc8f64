/*
 * A combo-list control whose drop list holds the workbook's named cells and whose ellipsis button
 * asks the host, through PromptForCellAddress, to pick a cell. The host sets Address and
 * ReturnCode on the event args, and the control takes the address only on Success. InitializeUI
 * must be called with a workbook before the list has items.
 */
using System;
using Lorrorio.Core;
using Lorrorio.CoreUI.UserControls;
using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel.UserControls {

  public class ucCellSelector : ucComboList {
    
    public event EventHandler<PromptForCellAddressEventArgs> PromptForCellAddress;

    public ucCellSelector() {
      ShowEllipses = true;
      ButtonPicture = Resources.Resource.CellSelector;
      ButtonClick += ucCellSelector_ButtonClick;
    }

    public void InitializeUI(Workbook workbook) {
      LoadDropList(workbook);
    }

    void LoadDropList(Workbook workbook) {
      // Clearing first keeps repeated loads from duplicating items; if no named cells exist, the
      // list stays empty.
      Clear();
      
      var DT = XLRange.NamedCells(workbook);

      if (Lorrorio.Core.Data.DT.NoRecordsExist(DT))
        return;

      foreach (System.Data.DataRow row in DT.Rows)
        AddItem(Convert.ToString(row[0]), "", null);
    }

    void ucCellSelector_ButtonClick(object sender, EventArgs e) {
      PromptForCellAddressEventArgs eventArgs = new PromptForCellAddressEventArgs() {
                                                      Title="Select Cell Reference",
                                                      Prompt = "Select the cell you want to use:"
                                                };

      // With no subscriber, ReturnCode keeps whatever value the args were built with.
      if (PromptForCellAddress != null)
        PromptForCellAddress(sender, eventArgs);

      if (eventArgs.ReturnCode != ReturnCode.Success)
        return;

      Text = eventArgs.Address;
    }
  }
}
