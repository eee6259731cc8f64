/*
 * Holds one import column definition, read either from an XML column element or built as a
 * numbered custom column; Caption falls back to Name when no caption is set.
 */
using System.Xml;
using Lorrorio.Core;

namespace Lorrorio.OC.Import.Wizard
{
	class ColumnDef
	{
		string smCaption;

		public ColumnDef(XmlElement ovColDef)
		{
			IsCellRef = true;
			Name = ovColDef.GetAttribute("id");
			smCaption = ovColDef.GetAttribute("caption");
			string svType = ovColDef.GetAttribute("type");
			// These are case-sensitive matches: type "Fixed" marks the column fixed, "Null" marks
			// it unused so the loaders skip it, and a missing type leaves it not fixed and used.
			IsFixed = string.Compare(svType, "Fixed") == 0;
			IsUsed = string.Compare(svType, "Null") != 0;
			Value = ovColDef.GetAttribute("value");
		}

		public ColumnDef(int ivnPosition)
		{
			IsCellRef = true;
			Name = System.Convert.ToString(ivnPosition);
			smCaption = "Custom Column " + Name;
			IsFixed = false;
			IsUsed = true;
			Value = string.Empty;
		}

		internal string Caption
		{
			get
			{
				if (string.IsNullOrEmpty(smCaption))
					return Name;
				return smCaption;
			}
		}

		internal string Name { get; }

		internal bool IsCellRef { get; set; }

		internal bool IsSelected { get; set; }

		internal bool IsFixed { get; }

		internal bool IsUsed { get; }

		internal string Value { get; set; }
	}
}
