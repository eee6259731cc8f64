/*
 * Lays out a multi-line text box above right-aligned OK and Cancel buttons and returns the edited
 * text through TextValue. Cancel closes through its DialogResult. OK has none, so its click
 * handler checks the optional IValidator and closes with OK only on ReturnCode.Success, without
 * calling Save.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.Forms
{
    /// <summary>
    /// A modal dialog for editing (or, read-only, viewing) a multi-line text; OK runs the
    /// validator first and stays open while it refuses the text.
    /// </summary>
    public class frmEditText : StandardForm
    {
        protected TableLayoutPanel tlp;
        private TextBox txtText;
        private Button cmdOK, cmdCancel;
        private IValidator mValidator;

        public frmEditText()
        {
            // Columns are a 10-pixel margin, the stretching text column and another 10-pixel
            // margin. Rows are a 10-pixel top margin, the stretching text row, an 8-pixel gap, an
            // AutoSize row that holds nothing here, and a 35-pixel button row. tlp is protected,
            // so a derived form can place controls in these cells.
            tlp = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 5 };
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            tlp.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            // AcceptsReturn lets Enter start a new line in the text, and the form sets no
            // AcceptButton.
            txtText = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, AcceptsReturn = true };
            cmdOK = new Button { Text = "OK" };
            cmdCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            // With right-to-left flow the first control added sits rightmost, so Cancel is on the
            // right and OK to its left.
            buttons.Controls.AddRange(new Control[] { cmdCancel, cmdOK });
            tlp.Controls.Add(txtText, 1, 1);
            tlp.Controls.Add(buttons, 1, 4);
            Controls.Add(tlp);
            ClientSize = new System.Drawing.Size(420, 280);
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = cmdCancel;
            cmdOK.Click += cmdOK_Click;
        }

        public frmEditText(string text, string title = "Input", string helpContext = "", IValidator validator = null, bool readOnly = false) : this()
        {
            txtText.Text = text;
            txtText.ReadOnly = readOnly;
            Text = title;
            mValidator = validator;
        }

        public string TextValue
        {
            get { return txtText.Text; }
            set { txtText.Text = value; }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            if (mValidator != null && mValidator.Validate(txtText.Text) != ReturnCode.Success) return;
            Close(DialogResult.OK, false);
        }
    }
}
