/*
 * Holds one column's definition for the import layouts: a name, a display caption, flags for
 * whether the column is fixed, used, a cell reference and selected, and the value entered for it.
 * Name, IsFixed and IsUsed are read-only from outside, while IsCellRef, IsSelected and Value can
 * change after construction.
 */
namespace Lorrorio.OC.Import.Wizard
{
    class cColumnDef
    {
        private string smName;
        private string smCaption;
        private bool bmIsFixed;
        private bool bmIsUsed;
        private bool bmIsCellRef;
        private bool bmIsSelected;
        private string smValue;

        // Constructor for a custom column.
        public cColumnDef(int ivnPosition)
        {
            // Position 3 gives the name "3" and the caption "Custom Column 3". A custom column
            // starts as a used, non-fixed cell reference with an empty value.
            this.bmIsCellRef = true;
            this.smName = ivnPosition.ToString();
            this.smCaption = "Custom Column " + this.smName;
            this.bmIsFixed = false;
            this.bmIsUsed = true;
            this.smValue = "";
        }

        /// <summary>
        /// Falls back to Name when the caption is null or empty, so a column always shows some
        /// label as long as it has a name.
        /// </summary>
        internal string Caption
        {
            get
            {
                string result;
                if (string.IsNullOrEmpty(smCaption))
                    result = this.smName;
                else
                    result = this.smCaption;
                return result;
            }
        }

        internal string Name
        {
            get
            {
                return this.smName;
            }
        }

        internal bool IsCellRef
        {
            get
            {
                return this.bmIsCellRef;
            }
            set
            {
                this.bmIsCellRef = value;
            }
        }

        internal bool IsSelected
        {
            get
            {
                return this.bmIsSelected;
            }
            set
            {
                this.bmIsSelected = value;
            }
        }

        internal bool IsFixed
        {
            get
            {
                return this.bmIsFixed;
            }
        }

        internal bool IsUsed
        {
            get
            {
                return this.bmIsUsed;
            }
        }

        internal string Value
        {
            get
            {
                return this.smValue;
            }
            set
            {
                this.smValue = value;
            }
        }
    }
}
