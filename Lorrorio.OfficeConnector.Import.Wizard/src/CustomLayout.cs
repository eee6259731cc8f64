/*
 * Builds a named layout, keyed by its View attribute, that holds the subset of a record type's
 * columns listed by its ColumnDef children. The entries are taken from the supplied column
 * dictionary, not from the newly parsed elements.
 */
using System.Collections.Generic;
using System.Xml;
using Lorrorio.Core.Collections;
using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard
{
	class CustomLayout : IKeyedItem
	{
		internal Dictionary<string, ColumnDef> Columns { get; } = new Dictionary<string, ColumnDef>();

		public CustomLayout(XmlElement ovLayout, Dictionary<string, ColumnDef> nvColumns)
		{
			Name = ovLayout.GetAttribute("View");
			zzAddLayoutColumns(ovLayout.SelectNodes("ColumnDef"), Name, nvColumns);
		}

		public string Key
		{
			get { return Name; }
		}

		internal string Name { get; }

		void zzAddLayoutColumns(XmlNodeList ovColumns, string svLayout, Dictionary<string, ColumnDef> nvColumns)
		{
			foreach (XmlElement volCol in ovColumns)
			{
				var volColDef = new ColumnDef(volCol);
				// The indexer throws if the layout names a column that is absent from nvColumns,
				// and that exception reaches the constructor's caller.
				zzAddColumn(nvColumns[volColDef.Name]);
			}
		}

		void zzAddColumn(ColumnDef ovColDef)
		{
			try
			{
				// Unused columns are skipped; a duplicate id makes Add throw, which is reported
				// and that column left out.
				if (ovColDef.IsUsed)
					Columns.Add(ovColDef.Name, ovColDef);
			}
			catch (System.Exception ex)
			{
				Messaging.HandleUnexpected(ex, "Unable to add the column " + ovColDef.Name);
			}
		}
	}
}
