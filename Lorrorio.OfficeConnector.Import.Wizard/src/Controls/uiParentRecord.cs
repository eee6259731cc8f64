/*
 * A user control for choosing the cell that holds a parent record. The user can type an address,
 * pick one of the named ranges loaded by Initialize, or click the button, which raises SelectCell
 * so a handler can replace the address. The chosen text is passed through
 * cCellRef.FixupCellReference together with the destination address stored by Initialize, so
 * Initialize should run before the button is used. Every text change, typed or set in code, is
 * forwarded as Change, and ParentRecord reads the current text.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Excel;

namespace Lorrorio.OC.Import.Wizard.Controls
{
internal partial class ucParentRecord
{

    /// <summary>
    /// Set by Initialize and null until then; it is passed to FixupCellReference on every button
    /// click.
    /// </summary>
    private string smDestinationCellAddress;

    public ucParentRecord() : base()
    {
        Load += uiParentRecord_Load;

        // This call is required by the designer.
        InitializeComponent();

    }

internal string ParentRecord
    {
        get
        {
            return cboCellAddress.Text;
        }
    }

    /// <summary>
    /// Returns the default ReturnCode on success; any exception from zzInitUI goes to
    /// Messaging.HandleUnexpected, and that result is returned instead.
    /// </summary>
    internal ReturnCode Initialize(string svDestinationCellAddress, string[] svaNamedRanges, string svLabelCaption)
    {
        ReturnCode initializeRet = default;
        try
        {
            zzInitUI(svDestinationCellAddress, svaNamedRanges, svLabelCaption);
        }
        catch (Exception ex)
        {
            var ret = Messaging.HandleUnexpected(ex);
            return ret;
        }

        return initializeRet;
    }

    private void zzInitUI(string svDestinationCellAddress, string[] svaNamedRanges, string svLabelCaption)
    {
        smDestinationCellAddress = svDestinationCellAddress;
        lblDescription.Text = svLabelCaption;
        cboCellAddress.Items.Clear();
        // A null list leaves the combo empty, because the old items were already cleared.
        if (svaNamedRanges is not null)
        {
            foreach (var name in svaNamedRanges)
                cboCellAddress.Items.Add(name);
        }
    }

    private void cmdSelectCell_Click(object sender, EventArgs e)
    {
        string sAddress = cboCellAddress.Text;
        var evt = SelectCellEvent;
        // With no handler, the typed text is used as the address; a handler may change it through
        // args.Address.
        if (evt is not null)
        {
            var args = new PromptForCellAddressEventArgs(sAddress);
            evt(this, args);
            sAddress = args.Address;
        }

        // Set the index to -1 so we have visual feedback, even if the
        // name selected matches what was previously in the textbox.
        cboCellAddress.SelectedIndex = -1;
        // Setting Text raises TextChanged, so Change also fires after a button click.
        cboCellAddress.Text = cCellRef.FixupCellReference(sAddress, smDestinationCellAddress);
    }

    private void uiParentRecord_Load(object sender, EventArgs e)
    {
        TableLayoutPanel1.Dock = DockStyle.Fill;
    }

    private void cboCellAddress_TextChanged(object sender, EventArgs e)
    {
        var evt = ChangeEvent;
        if (evt is not null)
            evt(this, EventArgs.Empty);
    }

    private void cmdSelectCell_MouseHover(object sender, EventArgs e)
    {
        ToolTip1.SetToolTip(cmdSelectCell, "Click to select a cell in Excel");
    }
}
}
