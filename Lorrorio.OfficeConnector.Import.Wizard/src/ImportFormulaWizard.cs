/*
 * COM-visible entry point for the import wizard. ShowWizard checks the file formats directory,
 * then runs frmWiz with this object, so the form can call back through the internal methods. Each
 * internal method raises a COM event so the host can decode definition files, read cell formats,
 * inspect or compare cells and set the active cell. Every event wrapper except DecodeDef catches
 * handler exceptions and logs them rather than letting them reach the form.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.OC.Import.Wizard.Forms;
using Microsoft.Office.Interop.Excel;

namespace Lorrorio.OC.Import.Wizard
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(IWizardEvents))]
	[ComDefaultInterface(typeof(IWizard))]
	[Guid("25A95499-28FA-46A1-9FE9-88A8DB212419")]
	[ProgId("OCIWizard.ImportFormulaWizard")]
	[ComVisible(true)]
	public class ImportFormulaWizard : IWizard
	{
		[ComVisible(true)]
		[Guid("25A95499-28FA-46A1-9FE9-88A8DB212417")]
		public enum ValuesArrayColumnIndex
		{
			Name = 0,
			Value = 1,
			IsReference = 2,
			Caption = 3,
		}

		/// <summary>
		/// Runs once before the type is first used, so visual styles and core application setup are
		/// in place before any wizard form exists.
		/// </summary>
		static ImportFormulaWizard()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			CommonSource.iOCID.InitializeCoreApp(" Import");
		}

		public event DecodeFileDefDelegate DecodeFileDef;
		public event GetFileFormatDelegate GetFileFormat;
		public event CheckCellDelegate CheckCell;
		public event SetActiveCellDelegate SetActiveCell;
		public event AddressesIntersectDelegate AddressesIntersect;

		public int ShowWizard(Workbook workbook, string FileFormatsDir, int EnabledFormats, ref string[] NamedRanges, ref string TargetCell, ref string FileFormat, ref string Parent, ref string RowType, ref string RowKey, ref string[,] ColumnValues, ref bool CreateEntryGrid)
		{
			Lorrorio.Core.Log.Trace("FileFormatsDir", FileFormatsDir, "EnabledFormats", EnabledFormats, "NamedRanges", NamedRanges, "TargetCell", TargetCell, "FileFormat", FileFormat, "Parent", Parent, "RowType", RowType, "RowKey", RowKey, "CreateEntryGrid", CreateEntryGrid);
			// Without this directory no formats can be loaded, so the form is not shown and the
			// error handler's result is returned as the int code.
			if (!Directory.Exists(FileFormatsDir))
				return (int)Lorrorio.CoreUI.Messaging.HandleUnexpected("Could not find the import file formats directory.", new DirectoryNotFoundException("Could not find the FileFormats directory."), "FileFormatsDir", FileFormatsDir);
			// The form is disposed once ShowForm returns; the ref values it assigns flow back to
			// the COM caller.
			using (frmWiz f = new frmWiz(workbook))
				return f.ShowForm(this, FileFormatsDir, EnabledFormats, NamedRanges, ref TargetCell, ref FileFormat, ref Parent, ref RowType, ref RowKey, ref ColumnValues, ref CreateEntryGrid);
		}

		public int Test(string TestValue)
		{
			Lorrorio.CoreUI.Messaging.AuditMessage("Testing with value " + TestValue);
			return 0;
		}

		/// <summary>
		/// The host can fill xml through DecodeFileDef. If no handler is attached or the xml is
		/// left empty, it is read from a sibling file instead.
		/// </summary>
		internal void DecodeDef(ref string xml, string filePath)
		{
			Lorrorio.Core.Log.TraceRaiseEvent(this, nameof(DecodeFileDef));
			DecodeFileDef?.Invoke(ref xml, filePath);
			SubstituteXmlIfRequiredForTesting(ref xml, filePath);
			Lorrorio.Core.Log.Trace("Finished", "filePath", filePath);
		}

		void SubstituteXmlIfRequiredForTesting(ref string xml, string filePath)
		{
			if (!string.IsNullOrEmpty(xml))
				return;
			// The last three characters are replaced, so "formats\a.def" is read as
			// "formats\a.xml"; a path shorter than three characters makes Substring throw.
			xml = Lorrorio.Core.Utility.Files.GetStringFromFile(filePath.Substring(0, filePath.Length - 3) + "xml");
		}

		internal ReturnCode GetFormat(string svCellAddress, ref string srFileFormat, ref string srMessage)
		{
			try
			{
				// With no subscriber nothing is set and Success is still returned; a handler
				// exception returns the code from Log.Exception instead.
				GetFileFormat?.Invoke(svCellAddress, ref srFileFormat, ref srMessage);
				return ReturnCode.Success;
			}
			catch (System.Exception ex)
			{
				return Lorrorio.Core.Log.Exception(ex, "svCellAddress", svCellAddress, "srFileFormat", srFileFormat, "srMessage", srMessage);
			}
		}

		internal ReturnCode CheckEntryGridTarget(string svAddress, ref string srWhatIsThere)
		{
			try
			{
				// The handler's numeric result lands in basicValue and is discarded; only
				// srWhatIsThere is passed back.
				int basicValue = 0;
				CheckCell?.Invoke(svAddress, ref srWhatIsThere, ref basicValue);
				return ReturnCode.Success;
			}
			catch (System.Exception ex)
			{
				return Lorrorio.Core.Log.Exception(ex, "svAddress", svAddress, "srWhatIsThere", srWhatIsThere);
			}
		}

		internal bool CellReferencesIntersect(string svAddress1, string svAddress2)
		{
			try
			{
				bool hasIntersection = false;
				// Stays false when no handler is attached.
				AddressesIntersect?.Invoke(svAddress1, svAddress2, ref hasIntersection);
				return hasIntersection;
			}
			catch (System.Exception ex)
			{
				return Lorrorio.Core.Utility.Cast.ToBool(Lorrorio.Core.Log.Exception(ex, "svAddress1", svAddress1, "svAddress2", svAddress2));
			}
		}

		internal bool IsValidCellReference(string svAddress)
		{
			string slWhatIsThere = string.Empty;
			int ilReturnCode = 0;
			try
			{
				CheckCell?.Invoke(svAddress, ref slWhatIsThere, ref ilReturnCode);
				// Only a handler result of exactly 1004 counts as invalid; any other value,
				// including 0 when nothing is subscribed, counts as valid.
				return (1004 != ilReturnCode);
			}
			catch (System.Exception ex)
			{
				return Lorrorio.Core.Utility.Cast.ToBool(Lorrorio.Core.Log.Exception(ex, "svAddress", svAddress, "slWhatIsThere", slWhatIsThere, "ilReturnCode", ilReturnCode));
			}
		}

		internal ReturnCode SetTarget(string svAddress, ref int irReturnCode)
		{
			try
			{
				SetActiveCell?.Invoke(svAddress, ref irReturnCode);
				return ReturnCode.Success;
			}
			catch (System.Exception ex)
			{
				return Lorrorio.Core.Log.Exception(ex, "svAddress", svAddress, "irReturnCode", irReturnCode);
			}
		}
	}
}
