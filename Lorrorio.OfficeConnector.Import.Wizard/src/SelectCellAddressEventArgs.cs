/*
 * Event data asking for a cell address to be picked, with prompt text and a ReturnCode for the
 * outcome.
 */
using Lorrorio.Core;

namespace Lorrorio.OC.Import.Wizard
{
	class SelectCellAddressEventArgs : zzCellAddressEventArgs
	{
		public SelectCellAddressEventArgs()
		{
		}

		public SelectCellAddressEventArgs(string promptText)
		{
			PromptText = promptText;
		}

		public string PromptText { get; set; }
		public ReturnCode ReturnCode { get; set; }
	}
}
