/*
 * Base event data carrying a cell address, shared by the select-address and validate-address
 * events.
 */
using System;

namespace Lorrorio.OC.Import.Wizard
{
	public class zzCellAddressEventArgs : EventArgs
	{
		public zzCellAddressEventArgs()
		{
		}

		public zzCellAddressEventArgs(string cellAddress)
		{
			CellAddress = cellAddress;
		}

		public string CellAddress { get; set; }
	}
}
