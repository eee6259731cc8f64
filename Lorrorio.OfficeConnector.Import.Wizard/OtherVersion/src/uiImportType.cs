/*
 * A user control showing one list view of import format definitions. Each *.def file found at the
 * top level of a folder is loaded into a cFileDef and becomes a list item. The item shows the
 * definition's title, keeps the object in its Tag, shows its source path as a tooltip, and is
 * greyed when the definition is not licensed. The list's double-click and selection changes are
 * passed on as this control's DoubleClick and SelectionChanged events. Initialize returns a
 * ReturnCode and turns any exception into a reported error instead of throwing.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.Diagnostics;

namespace Lorrorio.OC.Import.Wizard
{
	[DesignerGenerated()]internal partial class uiImportType : System.Windows.Forms.UserControl
	{
		
		/// <summary>
		/// The designer container is disposed only when disposing is true and it exists. The base
		/// call sits in finally so it runs even if that disposal throws.
		/// </summary>
		[DebuggerNonUserCode()]protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Load, Resize and VisibleChanged are hooked before InitializeComponent. The ListView1
		/// assignment inside InitializeComponent then wires the list's own events through its
		/// property setter.
		/// </summary>
		public uiImportType()
		{
			Load += new System.EventHandler(uiImportType_Load);
			Resize += new System.EventHandler(uiImportType_Resize);
			VisibleChanged += new System.EventHandler(uiRecordType_VisibleChanged);
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
		}
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.ListView1 = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			//ListView1
			this.ListView1.HideSelection = false;
			this.ListView1.Location = new System.Drawing.Point(0, 0);
			this.ListView1.Name = "ListView1";
			this.ListView1.Size = new System.Drawing.Size(121, 97);
			this.ListView1.TabIndex = 0;
			this.ListView1.UseCompatibleStateImageBehavior = false;
			//uiImportType
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ListView1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "uiImportType";
			this.Size = new System.Drawing.Size(210, 151);
			this.ResumeLayout(false);
		}
		internal virtual System.Windows.Forms.ListView ListView1
		{
			get
			{
				return _ListView1;
			}

			// Removing the handlers from the old list view before storing the new one means a
			// replaced list stops raising this control's events. The new list is subscribed
			// exactly once, and a null value leaves nothing attached.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler DoubleClick = ListView1_DoubleClick;
				EventHandler SelectedIndexChanged = ListView1_SelectedIndexChanged;
				if (_ListView1 != null) {
					_ListView1.DoubleClick -= DoubleClick;
					_ListView1.SelectedIndexChanged -= SelectedIndexChanged;
				}
				_ListView1 = value;
				if (_ListView1 != null) {
					_ListView1.DoubleClick += DoubleClick;
					_ListView1.SelectedIndexChanged += SelectedIndexChanged;
				}
			}
		}
		private System.Windows.Forms.ListView _ListView1;
		internal delegate void DoubleClickEventHandler(object sender, System.EventArgs e);
		private DoubleClickEventHandler DoubleClickEvent;
		internal event DoubleClickEventHandler DoubleClick
		{
			// Compare-and-swap loop: combine the handler into the delegate last read, and retry if
			// another thread replaced the field before the swap.
			add
			{
				DoubleClickEventHandler DoubleClickEvent_delegate = DoubleClickEvent;
				DoubleClickEventHandler DoubleClickEvent_delegate_last_instance;
				do {
					DoubleClickEvent_delegate_last_instance = DoubleClickEvent_delegate;
					DoubleClickEventHandler DoubleClickEvent_combined = (DoubleClickEventHandler)System.Delegate.Combine(DoubleClickEvent_delegate_last_instance, value);
					DoubleClickEvent_delegate = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, DoubleClickEvent_combined, DoubleClickEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(DoubleClickEvent_delegate, DoubleClickEvent_delegate_last_instance));
			}
			// Mirrors add using Delegate.Remove. A handler that was never added leaves the
			// delegate unchanged.
			remove
			{
				DoubleClickEventHandler DoubleClickEvent_delegate = DoubleClickEvent;
				DoubleClickEventHandler DoubleClickEvent_delegate_last_instance;
				do {
					DoubleClickEvent_delegate_last_instance = DoubleClickEvent_delegate;
					DoubleClickEventHandler DoubleClickEvent_combined = (DoubleClickEventHandler)System.Delegate.Remove(DoubleClickEvent_delegate_last_instance, value);
					DoubleClickEvent_delegate = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, DoubleClickEvent_combined, DoubleClickEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(DoubleClickEvent_delegate, DoubleClickEvent_delegate_last_instance));
			}
		}

		/// <summary>
		/// This event has no parameters, so listeners must query the list's selection themselves.
		/// </summary>
		internal delegate void SelectionChangedEventHandler();
		private SelectionChangedEventHandler SelectionChangedEvent;
		internal event SelectionChangedEventHandler SelectionChanged
		{
			add
			{
				SelectionChangedEventHandler SelectionChangedEvent_delegate = SelectionChangedEvent;
				SelectionChangedEventHandler SelectionChangedEvent_delegate_last_instance;
				do {
					SelectionChangedEvent_delegate_last_instance = SelectionChangedEvent_delegate;
					SelectionChangedEventHandler SelectionChangedEvent_combined = (SelectionChangedEventHandler)System.Delegate.Combine(SelectionChangedEvent_delegate_last_instance, value);
					SelectionChangedEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectionChangedEvent, SelectionChangedEvent_combined, SelectionChangedEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(SelectionChangedEvent_delegate, SelectionChangedEvent_delegate_last_instance));
			}
			remove
			{
				SelectionChangedEventHandler SelectionChangedEvent_delegate = SelectionChangedEvent;
				SelectionChangedEventHandler SelectionChangedEvent_delegate_last_instance;
				do {
					SelectionChangedEvent_delegate_last_instance = SelectionChangedEvent_delegate;
					SelectionChangedEventHandler SelectionChangedEvent_combined = (SelectionChangedEventHandler)System.Delegate.Remove(SelectionChangedEvent_delegate_last_instance, value);
					SelectionChangedEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectionChangedEvent, SelectionChangedEvent_combined, SelectionChangedEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(SelectionChangedEvent_delegate, SelectionChangedEvent_delegate_last_instance));
			}
		}

		
		/// <summary>
		/// Returns 0 on success. On any exception, Messaging.HandleUnexpected receives the formats
		/// folder as context, and its code becomes the result.
		/// </summary>
		internal ReturnCode Initialize(ImportFormulaWizard ovWiz, string svFormatsFolder, efdFileFormat evEnabledFormats, XmlElement ovCustomLayouts, string svDefaultImport)
		{
			ReturnCode functionReturnValue = default(ReturnCode);
			try {
				zzInitUI(ovWiz, svFormatsFolder, evEnabledFormats, ovCustomLayouts, svDefaultImport);
			} catch (Exception e) {
				ProjectData.SetProjectError(e);
				Exception ex = e;
				functionReturnValue = Messaging.HandleUnexpected(ex, "svFormatsFolder", svFormatsFolder);
				ProjectData.ClearProjectError();
				return functionReturnValue;
			}
			functionReturnValue = 0;
			return functionReturnValue;
		}
		
		/// <summary>
		/// Only the top level of the folder is searched, and only for names matching *.def. Each
		/// file is added through zzAddImportType, which catches its own errors, so one bad
		/// definition does not stop the rest. An exception from listing the folder itself, such as
		/// a missing directory, is reported with the folder path, and no further files are added.
		/// </summary>
		private void zzInitUIAddImports(ImportFormulaWizard ovWiz, string svFormatsFolder, efdFileFormat evEnabledFormats, XmlElement ovCustomLayouts)
		{
			try {
				foreach (string svFile in My.MyProject.Computer.FileSystem.GetFiles(svFormatsFolder, Microsoft.VisualBasic.FileIO.SearchOption.SearchTopLevelOnly, "*.def")) {
					zzAddImportType(svFile, evEnabledFormats, ovCustomLayouts, ovWiz);
				}
				
			} catch (Exception ex) {
				ProjectData.SetProjectError(ex);
				Exception ex1 = ex;
				Messaging.HandleUnexpected("The file definitions directory could not be found:" + Constants.vbCrLf + Constants.vbCrLf + "    " + svFormatsFolder, ex1, "svFormatsFolder", svFormatsFolder);
				ProjectData.ClearProjectError();
				
			}
		}
		
		/// <summary>
		/// The cFileDef is built before Items.Add, so a file that fails to load never leaves a
		/// half-filled row. An XmlException is reported as a corrupt definition file, and
		/// Messaging.AuditMessage supplies the return code. Any other exception goes to
		/// HandleUnexpected with the file path. The result is 0 only when the item was added.
		/// </summary>
		private ReturnCode zzAddImportType(string svFile, efdFileFormat evEnabledFormats, System.Xml.XmlElement ovCustomLayouts, ImportFormulaWizard ovWiz)
		{
			ReturnCode functionReturnValue = default(ReturnCode);
			try {
				cFileDef ovFileType = new cFileDef(svFile, evEnabledFormats, ovCustomLayouts, ovWiz);
				
				ListViewItem ovItem = ListView1.Items.Add(ovFileType.Title);
				// Setting Name to the title lets the item be found by key through the Items
				// collection. If two files share a title, a lookup by key returns the first one
				// added.
				ovItem.Name = ovFileType.Title;
				ovItem.Tag = ovFileType;
				// IIf evaluates both colours and returns an object, hence the cast back to Color.
				// Unlicensed definitions are still listed and selectable, only drawn in GrayText.
				ovItem.ForeColor = (Color) (Interaction.IIf(ovFileType.IsLicensed, Color.FromKnownColor(KnownColor.ControlText), Color.FromKnownColor(KnownColor.GrayText)));
				ovItem.ToolTipText = "Loaded from: " + svFile;
				functionReturnValue = 0;
			} catch (XmlException ex) {
				ProjectData.SetProjectError(ex);
				XmlException ex1 = ex;
				functionReturnValue = Messaging.AuditMessage("The following format definition file is corrupted and cannot be used:" + Constants.vbCrLf + Constants.vbCrLf + "    " + svFile + Constants.vbCrLf + Constants.vbCrLf + "Note that this issue can be caused by renaming a def file; if so, restore the original file name or delete all def files and reinstall the program.");
				ProjectData.ClearProjectError();
				return functionReturnValue;
			} catch (Exception e) {
				ProjectData.SetProjectError(e);
				Exception ex = e;
				functionReturnValue = Messaging.HandleUnexpected(ex, "svFile", svFile);
				ProjectData.ClearProjectError();
				
			}
			return functionReturnValue;
		}
		/// <summary>
		/// Filling the control is set at load time, so the list follows the control's size instead
		/// of the designer's fixed 121 by 97.
		/// </summary>
		private void uiImportType_Load(object sender, System.EventArgs e)
		{
			ListView1.Dock = DockStyle.Fill;
		}
		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe on another thread after the
		/// null check cannot cause a null call. The list view is passed on as the sender.
		/// </summary>
		private void ListView1_DoubleClick(object sender, System.EventArgs e)
		{
			DoubleClickEventHandler DoubleClickEvent = this.DoubleClickEvent;
			if (DoubleClickEvent != null) {
				DoubleClickEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
		}
		/// <summary>
		/// ListView raises SelectedIndexChanged on deselection as well as selection. Moving from
		/// one item to another can therefore raise SelectionChanged twice, the first time with
		/// nothing selected.
		/// </summary>
		private void ListView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SelectionChangedEventHandler SelectionChangedEvent = this.SelectionChangedEvent;
			if (SelectionChangedEvent != null) {
				SelectionChangedEvent();
			}
		}
	}
}
