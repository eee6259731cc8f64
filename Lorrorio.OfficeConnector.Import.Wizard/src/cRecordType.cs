/*
 * Describes one RowDef record type from a file definition. The constructor reads id, caption,
 * column limit and any custom layouts. Columns, key columns and valid parent types are loaded
 * lazily by XPath queries on the owning document. Columns combine the defined ColumnDef elements
 * with numbered custom columns up to maxcolumns. Layouts reference these columns, so building
 * layouts in the constructor forces the columns to load early.
 */
using System.Collections.Generic;
using System.Xml;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard
{
	class cRecordType : IKeyedItem
	{
		XmlElement omRowDef;
		string smTitle;
		Dictionary<string, ColumnDef> nmColumns;
		Dictionary<string, ColumnDef> nmKeys;
		Dictionary<string, string> nmParents;

		internal Dictionary<string, CustomLayout> Layouts { get; } =
new Dictionary<string, CustomLayout>();

		public cRecordType(XmlElement ovRowDef, XmlElement ovCustomLayouts)
		{
			omRowDef = ovRowDef;
			Key = ovRowDef.GetAttribute("id");
			MaxColumns = Cast.ToInt(ovRowDef.GetAttribute("maxcolumns"));
			// Key and MaxColumns must be set first, because the layout lookup and the column load
			// it triggers both read them.
			HasCustomLayouts =
zzDetermineCustomLayouts(ovCustomLayouts, Cast.ToBool(ovRowDef.GetAttribute("customviews")));
			smTitle = ovRowDef.GetAttribute("caption");
		}

		public string Key { get; private set; }

		internal string Title
		{
			get
			{
				if (string.IsNullOrEmpty(smTitle))
					return Key;
				return smTitle;
			}
		}

		internal bool HasCustomLayouts { get; private set; }
		internal int MaxColumns { get; private set; }

		internal Dictionary<string, ColumnDef> Columns
		{
			get
			{
				if (nmColumns == null)
					zzLoadColumns();
				return nmColumns;
			}
		}

		internal Dictionary<string, ColumnDef> Keys
		{
			get
			{
				if (nmKeys == null)
					zzLoadKeys();
				return nmKeys;
			}
		}

		internal Dictionary<string, string> ValidParentTypes
		{
			get
			{
				if (nmParents == null)
					zzLoadParents();
				return nmParents;
			}
		}

		/// <summary>
		/// Reading this forces the parent list to load.
		/// </summary>
		internal bool HasParent
		{
			get { return (ValidParentTypes.Count > 0); }
		}

		bool zzDetermineCustomLayouts(XmlElement ovCustomLayouts, bool bvCustomLayoutsAttribute)
		{
			bool blNoLayout = false;
			try {
				if (!bvCustomLayoutsAttribute)
					return false;
				if (ovCustomLayouts == null)
					return false;
				XmlElement excelFileDef = (XmlElement)omRowDef.ParentNode;
				// Selects View elements whose Template equals the enclosing FileDefinition's id
				// and whose RecordType equals this Key, e.g. /CustomViews/View[@Template="F1" and
				// @RecordType="R1"], searched from the layouts document's root.
				string slXPath = "/CustomViews/View[@Template=" + Str.Quote(excelFileDef.GetAttribute("id"), "\"") + " and @RecordType=" + Str.Quote(Key, "\"") + "]";
				XmlNodeList volLayouts = ovCustomLayouts.SelectNodes(slXPath);
				if (volLayouts.Count < 1)
					return false;
				foreach (XmlElement volLayout in volLayouts) {
					var volLayout1 = new CustomLayout(volLayout, Columns);
					Layouts.Add(volLayout1.Name, volLayout1);
					// Marks that at least one layout was added, so the catch below returns true
					// only when a later layout failed after an earlier one succeeded.
					blNoLayout = true;
				}
				return true;
			}
			catch (System.Exception ex) {
				Messaging.HandleUnexpected(ex);
				return blNoLayout;
			}
		}

		void zzLoadColumns()
		{
			nmColumns = new Dictionary<string, ColumnDef>();
			int ilnDefinedColumns = 0;
			zzLoadStandardColumns(ref ilnDefinedColumns);
			zzLoadCustomColumns(ilnDefinedColumns);
		}

		/// <summary>
		/// Numbering continues after the defined count: with 3 defined columns and maxcolumns 5,
		/// columns named "4" and "5" are added. A MaxColumns at or below the count adds none.
		/// </summary>
		void zzLoadCustomColumns(int ivnDefinedColumns)
		{
			for (var ivnPosition = ivnDefinedColumns + 1; ivnPosition <= MaxColumns; ivnPosition++)
				zzAddColumn(new ColumnDef(ivnPosition));
		}

		void zzLoadStandardColumns(ref int irnDefinedColumns)
		{
			XmlNodeList col1 =
omRowDef.SelectNodes(zzMyXPath() + "ColumnDef");
			// The count includes Null-type columns that zzAddColumn skips, so custom numbering
			// still starts after them.
			irnDefinedColumns = col1.Count;
			if (irnDefinedColumns < 1)
				return;
			foreach (XmlElement col in col1) 
				zzAddColumn(new ColumnDef(col));
		}

		void zzAddColumn(ColumnDef ovColDef)
		{
			try
			{
				// Unused columns are left out; a duplicate Name makes Add throw, which is reported
				// and that column dropped.
				if (ovColDef.IsUsed)
					nmColumns.Add(ovColDef.Name, ovColDef);
			}
			catch (System.Exception ex)
			{
				Messaging.HandleUnexpected(ex, "Unable to add the column " + ovColDef.Name);
			}
		}

		void zzLoadKeys()
		{
			nmKeys = new Dictionary<string, ColumnDef>();
			XmlNodeList volKeys =
omRowDef.SelectNodes(zzMyXPath() + "Key");
			foreach (XmlElement volKey in volKeys)
			{
				string svColumnID = volKey.GetAttribute("columnid");
				if (!string.IsNullOrEmpty(svColumnID))
					nmKeys.Add(svColumnID, Columns[svColumnID]);
			}
		}

		void zzLoadParents()
		{
			nmParents = new Dictionary<string, string>();
			XmlNodeList nolParentIDs = omRowDef.SelectNodes(zzMyXPath() + "ParentRef");
			foreach (XmlElement xValue in nolParentIDs)
			{
				string sParentID = xValue.GetAttribute("id");
				// Parent ids map to themselves, so the dictionary works as a set; a repeated id
				// makes Add throw.
				if (!string.IsNullOrEmpty(sParentID))
					nmParents.Add(sParentID, sParentID);
			}
		}

		/// <summary>
		/// Absolute path filtered by this Key, so the query selects this RowDef's children wherever
		/// the call starts within the document.
		/// </summary>
		string zzMyXPath()
		{
			return "/FileDefinition/RowDef[@id='" + Key + "']/";
		}
	}
}
