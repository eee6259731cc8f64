/*
 * Lets the user pick a single cell, either through Excel's range selection or through the cell
 * selector dialog. SelectSingleCell cuts a selected range down to its first cell. It then either
 * removes the last $ for a fill-down location or rewrites the address through
 * Excel_New.GetCellName. The event-args overload copies its values in and writes the address and
 * return code back.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using W = System.Windows.Forms;
using Lorrorio.Excel.Forms;

namespace Lorrorio.Excel {
	using Excel = Microsoft.Office.Interop.Excel;

	public class cXLRangeSelector {

		public static ReturnCode SelectSingleCell(PromptForCellAddressEventArgs e) {
			string address = e.Address;
			e.ReturnCode = SelectSingleCell(e.Workbook, ref address, e.Title, e.Prompt);
			// The address is written back even when the selection failed or was cancelled.
			e.Address = address;
			return e.ReturnCode;
		}

		public static ReturnCode SelectSingleCell(Excel.Workbook workbook, ref string address, string title, string prompt){
			try {
				Excel.Range range;
				ReturnCode rc = Excel_New.SelectRange(workbook.Application, out range, ref address, title, prompt);
				if (rc != ReturnCode.Success) { return rc; }
				// For example, "$A$1:$C$4" has its colon at index 4, leaving "$A$1".
				int i = address.IndexOf(":", 0);
				if (i > 0) {
					address = address.Substring(0, Math.Min(i, address.Length));
				}
				if (Excel_New.IsFillDownLocation(workbook, address)) {
					// Only the last $ is removed, so "$A$5" becomes "$A5".
					address = Str.ReplaceSubString(address, address.LastIndexOf("$"), 1, "");
					return ReturnCode.Success;
				}
				Excel_New.GetCellName(ref address, address, workbook);
				return ReturnCode.Success;
			}
			catch (Exception x) {
				return Log.Exception(x, "address", address);
			}
		}

		public static ReturnCode Prompt(Excel.Workbook workbook, out string address, Action<bool> hideOwnerFormAction = null) {
			address = string.Empty;
			try {
				using (frmCellSelector dlg = new frmCellSelector(workbook)) {
					dlg.HideOwnerForm = hideOwnerFormAction;
					// Cancel leaves the address empty, and any other dialog result counts as
					// success.
					if (dlg.ShowDialog() == W.DialogResult.Cancel) {
						return ReturnCode.Cancel;
					}
					address = dlg.SelectedCellAddress;
				}
				return ReturnCode.Success;
			}
			catch (Exception x) {
				return Log.Exception(x);
			}
		}
	}
}
