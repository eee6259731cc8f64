/*
 * Event data pairing a cell address with whether it is valid.
 */
namespace Lorrorio.OC.Import.Wizard
{
	class ValidateCellAddressEventArgs : zzCellAddressEventArgs
	{
		public bool IsValid { get; set; }
	}
}
