/*
 * A user control that lists the record types of an import definition in a single-column details
 * list, with each item carrying its cRecordType in Tag. Initialize fills the list, and
 * SelectedRecordType either reads the first selected item's tag or selects the item holding the
 * given object. Selection changes made by the user are not raised at once: SelectedIndexChanged
 * starts Timer1, and its tick raises SelectionChanged. Changes that arrive before the tick
 * therefore produce one event. Setting SelectedRecordType stops the timer so that it raises
 * nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard.Controls;

internal partial class ucRecordType : System.Windows.Forms.UserControl
{
    public ucRecordType() : base()
    {
        Load += uiRecordType_Load;
        Resize += uiRecordType_Resize;
        VisibleChanged += uiRecordType_VisibleChanged;

        // This call is required by the designer.
        InitializeComponent();

    }

    internal cRecordType SelectedRecordType
    {
        // Returns null when nothing is selected.
        get { return ListView1.SelectedItems.Count > 0 ? (cRecordType)ListView1.SelectedItems[0].Tag : null; }
        set
        {
            // A null value, or one not in the list, matches no item and selects nothing.
            zzSelectRecordType(value);
            // A selection made in code is not announced later: the caller raises SelectionChanged
            // itself, and a late one would reopen steps the wizard has moved past.
            Timer1.Enabled = false;
        }
    }

    /// <summary>
    /// Returns the default ReturnCode on success; any exception goes to Messaging.HandleUnexpected,
    /// and that result is returned.
    /// </summary>
    internal ReturnCode Initialize(ImportType ovFileDef)
    {
        ReturnCode initializeRet = default;
        try
        {
            zzInitUI(ovFileDef);
        }
        catch (Exception ex)
        {
            var ret = Messaging.HandleUnexpected(ex);
            return ret;
        }

        return initializeRet;
    }

    private void zzInitUI(ImportType ovFileDef)
    {
        var lsv = ListView1;
        lsv.FullRowSelect = true;
        lsv.HideSelection = false;
        lsv.Margin = new System.Windows.Forms.Padding(0);
        lsv.ShowItemToolTips = true;
        lsv.View = System.Windows.Forms.View.Details;

        // Items and columns are cleared first, so Initialize can be called again for another
        // definition.
        lsv.Items.Clear();

        var lscols = ListView1.Columns;
        lscols.Clear();
        lscols.Add("Record Types for " + ovFileDef.Title);

        // Items appear in the order that RecordTypes.Values enumerates them.
        foreach (cRecordType ovRecord in ovFileDef.RecordTypes.Values)
            zzAddRecordType(ovRecord);
    }

    private void zzAddRecordType(cRecordType ovRecordType)
    {
        var lvi = ListView1.Items.Add(ovRecordType.Title);
        lvi.Tag = ovRecordType;
    }

    private void zzSelectRecordType(cRecordType ovRecordType)
    {
        int i;
        int loopTo = ListView1.Items.Count - 1;
        for (i = 0; i <= loopTo; i++)
        {
            // Matches by reference, not by equality, so only the same instance is found, and the
            // first match wins.
            if ((object)(cRecordType)ListView1.Items[i].Tag == (object)ovRecordType)
            {
                ListView1.Items[i].Selected = true;
                return;
            }
        }
    }

    private void uiRecordType_Load(object sender, EventArgs e)
    {
        ListView1.Dock = DockStyle.Fill;
    }

    // The one column spans the list.
    private void uiRecordType_Resize(object sender, EventArgs e)
    {
        // Before Initialize adds the column there is nothing to size.
        if (ListView1.Columns.Count > 0)
            ListView1.Columns[0].Width = ListView1.ClientSize.Width;
    }

    /// <summary>
    /// Reruns the column sizing whenever the control is shown or hidden.
    /// </summary>
    private void uiRecordType_VisibleChanged(object sender, EventArgs e) => uiRecordType_Resize(sender, e);

    private void ListView1_DoubleClick(object sender, EventArgs e)
    {
        var evt = DoubleClickEvent;
        // Passes on the list's sender rather than this control.
        if (evt is not null)
            evt(RuntimeHelpers.GetObjectValue(sender), e);
    }

    private void ListView1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Postpone the event until the selection is final.
        Timer1.Enabled = true;
    }

    private void Timer1_Tick(object sender, EventArgs e)
    {
        // Stopping the timer first makes each run raise the event only once, until the next
        // selection change restarts it.
        Timer1.Enabled = false;
        var evt = SelectionChangedEvent;
        if (evt is not null)
            evt(this, EventArgs.Empty);
    }
}
