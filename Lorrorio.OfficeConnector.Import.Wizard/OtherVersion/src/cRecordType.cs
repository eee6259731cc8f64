/*
 * Wraps the XML RowDef element for one record type and builds its column, key and parent
 * collections on first use by XPath queries against the same document. Columns come from ColumnDef
 * entries, then numbered placeholder columns fill the remaining slots up to MaxColumns. Keys look
 * up their columnid in Columns, so reading Keys also loads the columns. Custom layouts are matched
 * from a separate CustomViews document by template id and record type.
 */
namespace Lorrorio.OC.Import.Wizard
{
	internal class cRecordType
	{
		private System.Xml.XmlElement omRowDef;
		private string smID;
		private string smTitle;
		private bool bmHasCustomLayouts;
		private int imMaxColumns;
		private Microsoft.VisualBasic.Collection nmColumns;
		private Microsoft.VisualBasic.Collection nmKeys;
		private Microsoft.VisualBasic.Collection nmParents;
		private Microsoft.VisualBasic.Collection nmLayouts;
		internal string ID
		{
			get
			{
				return smID;
			}
		}
		/// <summary>
		/// Falls back to the ID when no title is set, so a caller always gets a display string.
		/// </summary>
		internal string Title
		{
			get
			{
				string title;
				if (string.IsNullOrEmpty(smTitle))
				{
					title = smID;
				}
				else
				{
					title = smTitle;
				}
				return title;
			}
		}
		internal bool HasParent
		{
			get
			{
				// Reading this loads the parent list if it has not been loaded yet.
				return ValidParentTypes.Count > 0;
			}
		}
		internal bool HasCustomLayouts
		{
			get
			{
				return bmHasCustomLayouts;
			}
		}
		internal int MaxColumns
		{
			get
			{
				return imMaxColumns;
			}
		}
		internal Microsoft.VisualBasic.Collection Columns
		{
			get
			{
				if (nmColumns == null)
				{
					zzLoadColumns();
				}
				return nmColumns;
			}
		}
		internal Microsoft.VisualBasic.Collection Keys
		{
			get
			{
				if (nmKeys == null)
				{
					zzLoadKeys();
				}
				return nmKeys;
			}
		}
		internal Microsoft.VisualBasic.Collection ValidParentTypes
		{
			get
			{
				if (nmParents == null)
				{
					zzLoadParents();
				}
				return nmParents;
			}
		}
		internal Microsoft.VisualBasic.Collection Layouts
		{
			get
			{
				// Not created on demand; it holds only what zzDetermineCustomLayouts has added.
				return nmLayouts;
			}
		}
		/// <summary>
		/// Returns true only when the attribute flag is set, a CustomViews document is given, and
		/// at least one View matches. Each match becomes a cLayout keyed by its Name. On an
		/// exception it reports the error and returns whether any layout was added before the
		/// failure.
		/// </summary>
		private bool zzDetermineCustomLayouts(System.Xml.XmlElement ovCustomLayouts, bool bvCustomLayoutsAttribute)
		{
			bool result;
			bool flag = false;
			try
			{
				if (!bvCustomLayoutsAttribute)
				{
					result = false;
					return result;
				}
				if (ovCustomLayouts == null)
				{
					result = false;
					return result;
				}
				// The template id comes from the element that contains this RowDef.
				System.Xml.XmlElement templateElement = (System.Xml.XmlElement)omRowDef.ParentNode;
				string xpath = "/CustomViews/View[@Template='" + templateElement.GetAttribute("id") + "' and @RecordType='" + smID + "']";
				System.Xml.XmlNodeList xmlNodeList = ovCustomLayouts.SelectNodes(xpath);
				int count = xmlNodeList.Count;
				if (count < 1)
				{
					result = false;
				}
				else
				{
					int num = count - 1;
					int i = 0;
					while (i <= num)
					{
						// Passing Columns makes the columns load before any layout is built from
						// them.
						cLayout value = new cLayout((System.Xml.XmlElement)xmlNodeList.Item(i), Columns);
						// A Collection key that is already present makes Add throw, so a repeated
						// layout name ends up in the catch block.
						nmLayouts.Add(value, value.Name, null, null);
						flag = true;
						i++;
					}
					result = true;
				}
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				System.Exception ex2 = ex;
				Lorrorio.CoreUI.Messaging.HandleUnexpected(ex2, new object[0]);
				result = flag;
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			return result;
		}
		private void zzLoadColumns()
		{
			nmColumns = new Microsoft.VisualBasic.Collection();
			int ivnDefinedColumns = 0;
			zzLoadStandardColumns(ref ivnDefinedColumns);
			zzLoadCustomColumns(ivnDefinedColumns);
		}
		private void zzLoadCustomColumns(int ivnDefinedColumns)
		{
			// Example: with 3 ColumnDefs and imMaxColumns 5, placeholder columns 4 and 5 are
			// created. If imMaxColumns is not above the defined count, none are created.
			int num = ivnDefinedColumns + 1;
			int num2 = imMaxColumns;
			for (int i = num; i <= num2; i++)
			{
				cColumnDef ovColDef = new cColumnDef(i);
				zzAddColumn(ovColDef);
			}
		}
		private void zzLoadStandardColumns(ref int irnDefinedColumns)
		{
			System.Xml.XmlNodeList xmlNodeList = omRowDef.SelectNodes(zzMyXPath() + "ColumnDef");
			// The count includes ColumnDefs that zzAddColumn later skips, so placeholder numbering
			// still starts after them.
			irnDefinedColumns = xmlNodeList.Count;
			if (irnDefinedColumns >= 1)
			{
				int num = irnDefinedColumns - 1;
				int i = 0;
				while (i <= num)
				{
					cColumnDef ovColDef = new cColumnDef((System.Xml.XmlElement)xmlNodeList.Item(i));
					zzAddColumn(ovColDef);
					i++;
				}
			}
		}
		private void zzAddColumn(cColumnDef ovColDef)
		{
			try
			{
				// Unused columns are left out. A duplicate name is reported and not rethrown, so
				// loading goes on with the next column.
				if (ovColDef.IsUsed)
				{
					nmColumns.Add(ovColDef, ovColDef.Name, null, null);
				}
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				System.Exception ex2 = ex;
				Lorrorio.CoreUI.Messaging.HandleUnexpected(ex2, new object[]
				{
					"Unable to add the column " + ovColDef.Name
				});
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
		}
		private void zzLoadKeys()
		{
			nmKeys = new Microsoft.VisualBasic.Collection();
			System.Xml.XmlNodeList xmlNodeList = omRowDef.SelectNodes(zzMyXPath() + "Key");
			int count = xmlNodeList.Count;
			if (count >= 1)
			{
				int num = count - 1;
				for (int i = 0; i <= num; i++)
				{
					string attribute = ((System.Xml.XmlElement)xmlNodeList.Item(i)).GetAttribute("columnid");
					// Key entries with an empty columnid are skipped.
					if (!string.IsNullOrEmpty(attribute))
					{
						// The key is looked up by name in Columns. A columnid that names no loaded
						// column makes the indexer throw out of Keys.
						nmKeys.Add(System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(Columns[attribute]), attribute, null, null);
					}
				}
			}
		}
		private void zzLoadParents()
		{
			nmParents = new Microsoft.VisualBasic.Collection();
			System.Xml.XmlNodeList xmlNodeList = omRowDef.SelectNodes(zzMyXPath() + "ParentRef");
			int count = xmlNodeList.Count;
			if (count >= 1)
			{
				int num = count - 1;
				for (int i = 0; i <= num; i++)
				{
					string attribute = ((System.Xml.XmlElement)xmlNodeList.Item(i)).GetAttribute("id");
					if (!string.IsNullOrEmpty(attribute))
					{
						// The parent id is stored as both the value and the key, so a repeated id
						// makes Add throw.
						nmParents.Add(attribute, attribute, null, null);
					}
				}
			}
		}
		private string zzMyXPath()
		{
			// The leading slash starts the query at the document root rather than at omRowDef, and
			// selects the RowDef by this record type's id.
			return "/FileDefinition/RowDef[@id='" + smID + "']/";
		}
	}
}
