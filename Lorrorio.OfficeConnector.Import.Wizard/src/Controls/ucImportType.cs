using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.UserControls.ListView;
using System;
using System.IO;
using System.Xml;


namespace Lorrorio.OC.Import.Wizard.Controls {

	/// <summary>
	/// Control for selecting the import file type from a list of available types
	/// </summary>
	internal partial class ucImportType : System.Windows.Forms.UserControl {

		#region Constructor

		/// <summary>
		/// Constructor, which calls component initializer
		/// </summary>
		public ucImportType () => InitializeComponent();
		#endregion

		#region Events

		/// <summary>
		/// Event for when a new import type is selected
		/// </summary>
		/// <remarks>Typically used for loading controls (ie: ucColumns and ucCustomLayout) with custom lists of definitions when a given import type is selected</remarks>
		public event System.EventHandler SelectionChanged;

		#endregion

		#region Event handlers

		private void listView1_DoubleClick (object sender, EventArgs e) => OnDoubleClick(EventArgs.Empty);

		private void listView1_SelectedIndexChanged (object sender, EventArgs e) {
			// The event also fires when the selection is cleared. Listeners are told only when an
			// item is actually selected.
			if (listView1.SelectedItems.Count <= 0) return;
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#region Public functions

		/// <summary>
		/// Returns definition for selected import type
		/// </summary>
		internal ImportType SelectedImportType () {
			try {
				// Returns null if reading the selection or casting its Tag fails.
				return (ImportType)listView1.SelectedItem.Tag;
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Initialize the type control
		/// </summary>
		/// <param name="ovWiz">Wizard the import types belong to</param>
		/// <param name="formatsFolder">Folder containing file format definitions (.def files)</param>
		/// <param name="enabledFormats">File formats that will be displayed in the type control</param>
		/// <param name="customLayouts">XML definitions of custom column sets and layouts</param>
		/// <param name="defaultImport">Name of the default type</param>
		/// <returns>An error code if an error occurs during initialization.</returns>
		internal ReturnCode Initialize (
						  ImportFormulaWizard ovWiz
						, string formatsFolder
						, efdFileFormat enabledFormats
						, XmlElement customLayouts
						, string defaultImport) {
			try {
				InitUi(ovWiz, formatsFolder, enabledFormats, customLayouts, defaultImport);
			} catch (Exception ovEx) {
				return Messaging.HandleUnexpected(ovEx, "formatsFolder", formatsFolder);
			}
			return ReturnCode.Success;
		}

		#endregion

		#region Private methods

		private void InitUi (
			  ImportFormulaWizard ovWiz
			, string formatsFolder
			, efdFileFormat enabledFormats
			, XmlElement customLayouts
			, string defaultFormat) {

			#region Load import focus

			listView1.Label = "Type of Import";
			LoadImportFormats(ovWiz, formatsFolder, enabledFormats, customLayouts);

			#endregion

			#region Set

			//Select the default item
			Log.Trace("Selecting default format", "defaultFormat", defaultFormat);
			try {
				// defaultFormat is matched against the list items. A failure here is only logged,
				// so Initialize still returns Success.
				ListViewHelper.SetSelectedItem(listView1, defaultFormat, true);
			} catch (Exception ovEx) {
				Log.Exception(ovEx, "formatsFolder", formatsFolder, "enabledFormats", enabledFormats, "formatsFolder", formatsFolder);
			}

			#endregion

		}

		/// <summary>
		/// Load the ImportType control with available file types definitions
		/// </summary>
		/// <param name="ovWiz">Wizard the import types belong to</param>
		/// <param name="formatsFolder">Directory containing file format definitions (.def files)</param>
		/// <param name="enabledFormats">File formats that will be made available for chooising</param>
		/// <param name="customLayouts">XML definitions of custom column sets and layouts</param>
		private void LoadImportFormats (
			  ImportFormulaWizard ovWiz
			, string formatsFolder
			, efdFileFormat enabledFormats
			, XmlElement customLayouts) {
			try {
				listView1.Items.Clear();
				// Only .def files directly in the folder are read, in the order the file system
				// returns them. Each file is handled separately, so one bad definition does not
				// stop the rest.
				foreach (string ovFile in Directory.EnumerateFiles(formatsFolder, "*.def", SearchOption.TopDirectoryOnly)) {
						zzAddImportType(ovFile, enabledFormats, customLayouts, ovWiz);
				}
			} catch (Exception ovEx) {
				// Any exception from the loop is reported with this message. Items added before
				// the failure stay in the list.
				Messaging.HandleUnexpected("The file definitions directory could not be found:" + Str.NewParagraph + "    " + formatsFolder, ovEx, "svFormatsFolder", formatsFolder);
			}
		}

		private ReturnCode zzAddImportType (string file, efdFileFormat enabledFormats, XmlElement customLayouts, ImportFormulaWizard wiz) {
			try {
				var ovImportType = new ImportType(file, enabledFormats, customLayouts, wiz);
				var ovItem = listView1.Add(ovImportType, ovImportType.Title);
				// Unlicensed types stay in the list; only their text colour marks them.
				ovItem.ForeColor = ovImportType.IsLicensed
					? System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlText)
					: System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.GrayText)
				;
				// The tooltip shows which file an entry came from.
				ovItem.ToolTipText = "Loaded from: " + file;
				return ReturnCode.Success;
			} catch (XmlException) {
				Messaging.AuditMessage("The following format definition file is corrupted and cannot be used:" + Str.NewParagraph + "    " + file
					+ Str.NewParagraph + "Note that this issue can be caused by renaming a def file; if so, restore the original file name or delete all def files and reinstall the program.");
			} catch (Exception ovEx) {
				Messaging.HandleUnexpected(ovEx, "svFile", file);
			}
			// The caller ignores this code; each failure has already been reported above.
			return ReturnCode.Failure;
		}
		#endregion

	}
}
