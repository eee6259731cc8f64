/*
 * Declares COM-visible contracts for an import wizard: a dual interface whose one method returns
 * results through ref arguments, an IDispatch event interface whose callbacks report back through
 * ref outputs, two delegates matching two of those callbacks, and an internal bit-flag
 * enumeration.
 */
using System.Runtime.InteropServices;

namespace Lorrorio.OC.Import.Wizard
{
	#region Declarations

	/// <summary>
	/// Dual lets clients bind early through the vtable or late through IDispatch by DispId.
	/// </summary>
	[ComVisible(true), GuidAttribute("25A95499-28FA-46A1-9FE9-88A8DB212416"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
	public interface IWizard
	{
		[DispId(1)]
		int ShowWizard(
			string FileFormatsDir,
			int EnabledFormats,
			ref string[] NamedRanges,
			ref string TargetCell,
			ref string FileFormat,
			ref string Parent,
			ref string RowType,
			ref string RowKey,
			ref string[,] ColumnValues,
			ref bool CreateEntryGrid);

		/// <summary>
		/// Members take implicit values 0 through 3.
		/// </summary>
		[ComVisible(true), GuidAttribute("25A95499-28FA-46A1-9FE9-88A8DB212417")]
		public enum ValuesArrayColumnIndex
		{
			Name,
			Value,
			IsReference,
			Caption
		}
	}

	/// <summary>
	/// IDispatch-only, so callers reach these members solely by late binding on their DispId.
	/// </summary>
	[ComVisible(true), GuidAttribute("39BC52FD-DA37-4C31-B7E7-BB4EBEBECEA5"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IWizardEvents
	{
		[DispId(2)]
		void DecodeFileDef(
			ref string srXML,
			string svFile);

		[DispId(3)]
		void SelectCellReference(
			ref string srAddress,
			string svPromptText,
			ref int irReturnCode);

		[DispId(4)]
		void GetFileFormat(
			string svCellAddress,
			ref string srFileFormat,
			ref string srMessage);

		[DispId(5)]
		void CheckCell(
			string svAddress,
			ref string srWhatIsThere,
			ref int irReturnCode);

		[DispId(6)]
		void SetActiveCell(
			string svAddress,
			ref int irReturnCode);

		[DispId(7)]
		void AddressesIntersect(
			string svAddress1,
			string svAddress2,
			ref bool brIntersect);
	}

	/// <summary>
	/// Same signature as IWizardEvents.SelectCellReference, so that method can be wrapped in it.
	/// </summary>
	public delegate void SelectCellReferenceDelegate(ref string srAddress, string svPromptText, ref int irReturnCode);
	public delegate void SetActiveCellDelegate(string svAddress, ref int irReturnCode);

	/// <summary>
	/// Each member is a distinct single bit, e.g. eGLEntry 0x20 = 32, so values can be OR-combined
	/// into one int.
	/// </summary>
	internal enum efdFileFormat
	{
		eAPInvoice = 0x1,
		eARInvoice = 0x2,
		eCMCheck = 0x4,
		eEQEntry = 0x8,
		eGLBudget = 0x10,
		eGLEntry = 0x20,
		eJCMiscWorksheet = 0x40,
		eJCCommittment = 0x80,
		eJCDirectCost = 0x100,
		eJCEstimate = 0x200,
		ePRTime = 0x400,
		ePMCharge = 0x800,
		ePMPayment = 0x1000,
		ePOIVOrderIssue = 0x2000
	}

	#endregion
}
