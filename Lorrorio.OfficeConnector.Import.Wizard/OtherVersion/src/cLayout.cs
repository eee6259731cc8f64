/*
 * Builds one named view from a layout XML element by picking columns from a shared set of column
 * definitions. Each ColumnDef child is parsed only to learn its Name, which selects the matching
 * shared object from nvColumns. That same object, not a copy, is added when its IsUsed is true.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Xml;

using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard
{
    class cLayout
    {
        private string smName;
        private Collection nmColumns;

        internal string Name
        {
            get
            {
                return this.smName;
            }
        }

        internal Collection Columns
        {
            get
            {
                return this.nmColumns;
            }
        }

        // Parses a OCI file format layout element.
        public cLayout(XmlElement ovLayout, Collection nvColumns)
        {
            this.nmColumns = new Collection();
            // The View attribute supplies the layout's name; a missing attribute gives an empty
            // string.
            this.smName = ovLayout.GetAttribute("View").ToString();
            zzAddLayoutColumns(ovLayout.SelectNodes("ColumnDef"), this.smName, nvColumns);
        }

        private void zzAddLayoutColumns(XmlNodeList ovColumns, string svLayout, Collection nvColumns)
        {
            int loopTo = checked(ovColumns.Count - 1);
            for (int i = 0; i <= loopTo; i = checked(i + 1))
            {
                var lColumn = new cColumnDef((XmlElement)ovColumns.Item(i));
                this.zzAddColumn((cColumnDef)nvColumns[lColumn.Name]);
            }
        }

        /// <summary>
        /// Keys each entry by column name. A failure such as a duplicate name is reported to the
        /// user and skips that column without stopping the rest of the layout.
        /// </summary>
        private void zzAddColumn(cColumnDef ovColDef)
        {
            try
            {
                if (ovColDef.IsUsed)
                    this.nmColumns.Add(ovColDef, ovColDef.Name);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                Messaging.HandleUnexpected(e,  "Unable to add the column " + ovColDef.Name);
                ProjectData.ClearProjectError();
            }
        }

    }
}
