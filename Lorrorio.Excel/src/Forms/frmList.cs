using System;
using System.Data;
using System.Windows.Forms;
using CoreUI = Lorrorio.CoreUI;

namespace Lorrorio.Excel.Forms {
  /// <summary>
  /// Lists a table's rows for the user to pick one, e.g. a QueryTablesDataTable: the picked row's
  /// first column is the sheet name and its second the query name.
  /// </summary>
  public class frmList : CoreUI.Forms.StandardForm {

    readonly DataGridView mGrid = new DataGridView();

    public string SheetName { get; private set; }
    public string QueryName { get; private set; }

    public frmList(string title, DataTable table) {
      FormTitle = title;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ClientSize = new System.Drawing.Size(420, 260);

      mGrid.Dock = DockStyle.Fill;
      mGrid.ReadOnly = true;
      mGrid.AllowUserToAddRows = mGrid.AllowUserToDeleteRows = false;
      mGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      mGrid.MultiSelect = false;
      mGrid.RowHeadersVisible = false;
      mGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      mGrid.DataSource = table;
      // RowIndex is -1 on the header row, so double-clicking a header does not close the form.
      mGrid.CellDoubleClick += (sender, e) => { if (e.RowIndex >= 0) Close(DialogResult.OK, true); };

      var cmdOK = new Button { Text = "OK", Anchor = AnchorStyles.Right };
      var cmdCancel = new Button { Text = "Cancel", Anchor = AnchorStyles.Right, DialogResult = DialogResult.Cancel };
      cmdOK.Click += (sender, e) => Close(DialogResult.OK, true);
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
      buttons.Controls.Add(cmdCancel);
      buttons.Controls.Add(cmdOK);

      // The Fill grid is added before the bottom panel so it is docked last and does not cover the
      // buttons.
      Controls.Add(mGrid);
      Controls.Add(buttons);
      AcceptButton = cmdOK;
      CancelButton = cmdCancel;
    }

    /// <summary>
    /// Nothing picked keeps the dialog open.
    /// </summary>
    protected override bool Save() {
      if (mGrid.CurrentRow == null)
        return false;
      // Columns 0 and 1 are read by position, so the table needs at least two; DBNull becomes an
      // empty string.
      var row = ((DataRowView)mGrid.CurrentRow.DataBoundItem).Row;
      SheetName = Convert.ToString(row[0]);
      QueryName = Convert.ToString(row[1]);
      return true;
    }
  }
}
