/*
 * A user control that lists a record type's non-fixed columns as a checklist and keeps each
 * column's IsSelected flag in step with its check box. Initialize clears the list and adds one
 * item per column, taken from the layout when the record type has custom layouts and otherwise
 * from the record type, with each item tagged with its cColumnDef. Once initialization finishes,
 * checking or unchecking an item writes the new state back to that column and raises
 * SelectedChanged. SelectedColumns returns the tagged columns of the checked items, and a
 * double-click on the list is passed on as this control's DoubleClick.
 */
using System;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Lorrorio.OC.Import.Wizard
{
    [DesignerGenerated]
    internal partial class uiColumns : UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Stays false while Initialize fills the list, so the Checked values set during filling
        /// are not written back and raise no SelectedChanged. Once set, it is never cleared.
        /// </summary>
        private bool bmInitialized;

        public uiColumns()
          : 
          base()
        {
            this.Load += new EventHandler(this.uiRecordType_Load);
            this.Resize += new EventHandler(this.uiRecordType_Resize);
            this.VisibleChanged += new EventHandler(this.uiRecordType_VisibleChanged);

            this.InitializeComponent();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if ((disposing) && this.components != null)
                    this.components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.ListView1 = new ListView();
            this.SuspendLayout();
            // 
            // ListView1
            // 
            this.ListView1.Location = new System.Drawing.Point(0, 0);
            this.ListView1.Margin = new Padding(0);
            this.ListView1.Name = "ListView1";
            this.ListView1.Size = new System.Drawing.Size(121, 97);
            this.ListView1.TabIndex = 0;
            this.ListView1.UseCompatibleStateImageBehavior = false;
            // 
            // uiColumns
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.ListView1);
            this.Margin = new Padding(0);
            this.Name = "uiColumns";
            this.ResumeLayout(false);
        }

        internal delegate void DoubleClickEventHandler(object sender, EventArgs e);

        internal new event DoubleClickEventHandler DoubleClick;

        internal delegate void SelectedChangedEventHandler();

        internal event SelectedChangedEventHandler SelectedChanged;

        [AccessedThroughProperty("ListView1")]
        private ListView _ListView1;

        internal virtual ListView ListView1
        {
            get
            {
                return this._ListView1;
            }
            // Moves both handlers from the old ListView to the new one, so the events follow
            // whichever list is assigned. The assignment in InitializeComponent is what first
            // hooks them up.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler val1 = new EventHandler(this.ListView1_DoubleClick);
                ItemCheckedEventHandler val2 = new ItemCheckedEventHandler(this.ListView1_ItemChecked);
                if (this._ListView1 != null)
                {
                    this._ListView1.DoubleClick -= val1;
                    this._ListView1.ItemChecked -= val2;
                }
                this._ListView1 = value;
                if (this._ListView1 != null)
                {
                    this._ListView1.DoubleClick += val1;
                    this._ListView1.ItemChecked += val2;
                }
            }
        }

        /// <summary>
        /// Walks CheckedItems and collects each item's Tag, which is the cColumnDef set in
        /// zzAddColumn. The result is empty if nothing is checked or Initialize has not filled the
        /// list.
        /// </summary>
        internal Collection SelectedColumns()
        {
            Collection v_oList = new Collection();
            IEnumerator enumerator = ListView1.CheckedItems.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ListViewItem v_oItem = (ListViewItem)enumerator.Current;
                    // Adds without a key, so the Collection keeps the checked order and is indexed
                    // from 1.
                    v_oList.Add(v_oItem.Tag, null, null, null);
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            return v_oList;
        }

        /// <summary>
        /// Returns OK, or the code from Messaging.HandleUnexpected if filling fails. On failure
        /// bmInitialized is left as it was.
        /// </summary>
        internal ReturnCode Initialize(cRecordType ovRecordType, cLayout ovLayout)
        {
            ReturnCode v_oRC = ReturnCode.OK;

            try
            {
                this.zzInitUI(ovRecordType, ovLayout);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                v_oRC = Messaging.HandleUnexpected(ex);
                ProjectData.ClearProjectError();
                return v_oRC;
            }

            // Set only after every item is added, so the ItemChecked events raised while filling
            // are ignored.
            this.bmInitialized = true;
            // Init UI Section End
            v_oRC = ReturnCode.OK;
            return v_oRC;
        }

        private void zzInitUI(cRecordType ovRecordType, cLayout ovLayout)
        {
            // Initialize UI
            ListView obj = this.ListView1;
            obj.CheckBoxes = true;
            obj.FullRowSelect = true;
            obj.HideSelection = false;
            obj.Margin = new Padding(0);
            obj.ShowItemToolTips = true;
            obj.View = View.Details;
            // Items and headers are both cleared, so calling Initialize again rebuilds the list
            // instead of adding to it.
            obj.Items.Clear();

            ListView.ColumnHeaderCollection obj1 = ListView1.Columns;
            obj1.Clear();
            // Adds a single header made from the title, so a title of "Orders" gives "Orders
            // Columns".
            obj1.Add(ovRecordType.Title + " Columns");

            this.zzInitUI_LoadColumns(ovRecordType, ovLayout);
        }

        private void zzInitUI_LoadColumns(cRecordType ovRecordType, cLayout ovLayout)
        {
            // Populate colums for current record type

            Collection v_oList;
            // ovLayout is read only on this branch. Without custom layouts, the record type's own
            // columns are listed.
            if (ovRecordType.HasCustomLayouts)
            {
                v_oList = ovLayout.Columns;
            }
            else
            {
                v_oList = ovRecordType.Columns;
            }

            IEnumerator enumerator = v_oList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    // An element that is not a cColumnDef throws here, and Initialize catches it
                    // and reports it.
                    cColumnDef v_oColumn = (cColumnDef)enumerator.Current;
                    this.zzAddColumn(v_oColumn);
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
        }

        private void zzAddColumn(cColumnDef ovColumn)
        {
            // Fixed columns get no item, so the user cannot uncheck them and they never appear in
            // SelectedColumns.
            if (!ovColumn.IsFixed)
            {
                try
                {
                    ListViewItem v_oListItem = this.ListView1.Items.Add(ovColumn.Caption);
                    v_oListItem.Tag = ovColumn;
                    v_oListItem.Checked = ovColumn.IsSelected;
                }
                catch (Exception ex)
                {
                    // A column that fails to add is logged and skipped, and the rest of the
                    // columns are still loaded.
                    ProjectData.SetProjectError(ex);
                    Exception v_oEx = ex;
                    Log.Action(v_oEx);
                    ProjectData.ClearProjectError();
                }
            }
        }

        private void uiRecordType_Load(object sender, EventArgs e)
        {
            // Filling the control on Load replaces the 121 by 97 designer size with the control's
            // full area.
            ListView1.Dock = DockStyle.Fill;
        }

        private void ListView1_DoubleClick(object sender, EventArgs e)
        {
            // Raise Event
            DoubleClickEventHandler v_oHandler = this.DoubleClick;
            // The delegate is copied to a local before the null check, so a handler removed in
            // between cannot cause a null call.
            if (v_oHandler != null)
                v_oHandler(RuntimeHelpers.GetObjectValue(sender), e);
        }

        private void ListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            try
            {
                // Check changes made before initialization finishes must not change the columns or
                // raise SelectedChanged.
                if (!this.bmInitialized)
                    return;

                ((cColumnDef)e.Item.Tag).IsSelected = e.Item.Checked;

                // Raise Event
                SelectedChangedEventHandler v_oHandler = this.SelectedChanged;
                if (v_oHandler != null)
                    v_oHandler();
            }
            catch (Exception ex)
            {
                // Any exception from the cast, the write-back or a SelectedChanged handler is
                // discarded here and does not leave the ListView event.
                ProjectData.SetProjectError(ex);
                Exception v_oEx = ex;
                ProjectData.ClearProjectError();
            }
        }
    }
}
