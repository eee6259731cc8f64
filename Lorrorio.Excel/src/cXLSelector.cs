/*
 * Event argument types for cell prompts: PromptForCellAddressEventArgs carries the address, title,
 * prompt and workbook along with a return code, and CellSelectEventArgs is a cancellable pair of
 * address and ForWhat text.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Excel {
	using System.ComponentModel;
	using Excel = Microsoft.Office.Interop.Excel;

	public class PromptForCellAddressEventArgs : ReturnCodeEventArgs {
		public string Address;
		public string Title;
		public string Prompt;
		public Excel.Workbook Workbook;

		public PromptForCellAddressEventArgs() : base() {}
		/// <summary>
		/// Only the return code and the value, as the address, are copied, so Title, Prompt and
		/// Workbook stay null.
		/// </summary>
		public PromptForCellAddressEventArgs(CustomSelectEventArgs e) : base(e.ReturnCode) {
			Address = Convert.ToString(e.Value);
		}
		public PromptForCellAddressEventArgs(string address) {
			Address = address;
		}
	}

	public class CellSelectEventArgs : CancelEventArgs {
		public string Address;
		public string ForWhat;

		public CellSelectEventArgs() : base() {}
	}
}
