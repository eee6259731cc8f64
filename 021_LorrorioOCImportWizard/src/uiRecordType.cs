using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard;

internal partial class uiRecordType : System.Windows.Forms.UserControl
{
    public uiRecordType() : base()
    {
        Load += uiRecordType_Load;
        Resize += uiRecordType_Resize;
        VisibleChanged += uiRecordType_VisibleChanged;

        // This call is required by the designer.
        InitializeComponent();

    }

    internal cRecordType SelectedRecordType
    {
        set
        {
            zzSelectRecordType(value);
        }
    }

    internal ReturnCode Initialize(cFileDef ovFileDef)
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

    private void zzInitUI(cFileDef ovFileDef)
    {
        var lsv = ListView1;
        lsv.FullRowSelect = true;
        lsv.HideSelection = false;
        lsv.Margin = new System.Windows.Forms.Padding(0);
        lsv.ShowItemToolTips = true;
        lsv.View = System.Windows.Forms.View.Details;

        lsv.Items.Clear();

        var lscols = ListView1.Columns;
        lscols.Clear();
        // A null file definition throws here, and Initialize catches it.
        lscols.Add("Record Types for " + ovFileDef.Title);

        foreach (cRecordType ovRecord in ovFileDef.RecordTypes)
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
            // Matches by reference, so an equal but separate instance selects nothing. With no
            // match the selection is left as it was.
            if ((object)(cRecordType)ListView1.Items[i].Tag == (object)ovRecordType)
            {
                // Adds to any existing selection, since the designer leaves MultiSelect at its
                // default.
                ListView1.Items[i].Selected = true;
                return;
            }
        }
    }

    private void uiRecordType_Load(object sender, EventArgs e)
    {
        ListView1.Dock = DockStyle.Fill;
    }

    private void ListView1_DoubleClick(object sender, EventArgs e)
    {
        var evt = DoubleClickEvent;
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
        // Disable before raising the event so it fires once per burst, and a change made by a
        // handler starts a new burst.
        Timer1.Enabled = false;
        var evt = SelectionChangedEvent;
        if (evt is not null)
            evt();
    }
}
