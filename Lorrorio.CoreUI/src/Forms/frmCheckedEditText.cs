namespace Lorrorio.CoreUI.Forms
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Lorrorio.Core;

    /// <summary>
    /// Provides a modal alpha-numeric input dialog box with a persisted checkbox option.
    /// </summary>
    public class frmCheckedEditText : frmEditText
    {
        private IContainer components;
        private CheckBox checkBox;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public frmCheckedEditText()
        {
            // The parameterless constructor also creates the checkbox so the properties are
            // usable; its caption stays the designer default.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="frmCheckedEditText"/> class.
        /// </summary>
        /// <param name="txtText">Prompt message.</param>
        /// <param name="isChecked">The initial checked state of the checkbox.</param>
        /// <param name="checkBoxText">Text associated with the checkbox.</param>
        /// <param name="title">Dialog box title.</param>
        /// <param name="helpContext">Help context settings.</param>
        /// <param name="validator">Validator in use.</param>
        /// <param name="readOnly">The read-only setting (defaults to false).</param>
        public frmCheckedEditText(string txtText, bool isChecked, string checkBoxText, string title = "Input", string helpContext = "", IValidator validator = null, bool readOnly = false)
            : base(txtText, title, helpContext, validator, readOnly)
        {
            // InitializeComponent must run before the two assignments below, because both read and
            // write the checkbox it creates. It adds the checkbox to the inherited layout panel,
            // so it has to run after the base constructor.
            this.InitializeComponent();
            this.CheckBoxText = checkBoxText;
            this.IsChecked = isChecked;
        }

        /// <summary>
        /// Gets or sets the text associated with the checkbox.
        /// </summary>
        private string CheckBoxText
        {
            get
            {
                return this.checkBox.Text;
            }

            set
            {
                this.checkBox.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the checkbox is checked or not.
        /// </summary>
        public bool IsChecked
        {
            // Reads the live control state; no separate value is stored, so the result reflects
            // whatever the user last set.
            get
            {
                return this.checkBox.Checked;
            }

            set
            {
                this.checkBox.Checked = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the intial state of the components and UI.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.checkBox = new CheckBox();
            this.checkBox.AutoSize = true;
            this.checkBox.Location = new System.Drawing.Point(13, 229);
            this.checkBox.Name = "checkBox";
            this.checkBox.Size = new System.Drawing.Size(75, 17);
            this.checkBox.TabIndex = 1;
            this.checkBox.Text = "&CheckBox";
            this.checkBox.UseVisualStyleBackColor = true;
            this.Name = "frmCheckedEditText";
            this.Text = "&Persisted checkbox option";
            this.tlp.Controls.Add(this.checkBox, 1, 3);
            this.ResumeLayout();
        }
    }
}
