// Stand-in for the Office object library's custom document properties (Microsoft.Office.Core),
// written from the callers in Lorrorio.Excel: a workbook's named properties, held in memory.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoDocProperties
    {
        msoPropertyTypeString = 4
    }

    public class DocumentProperties
    {
        readonly List<DocumentProperty> mItems = new List<DocumentProperty>();

        /// <summary>By name in any case; an unknown one throws ArgumentException, as Office does.</summary>
        public DocumentProperty this[object Index]
        {
            get
            {
                var property = mItems.Find(p => string.Equals(p.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase));
                if (property == null)
                    throw new ArgumentException("Value does not fall within the expected range.");
                return property;
            }
        }

        public DocumentProperty Add(string Name, bool LinkToContent, [Optional] object Type, [Optional] object Value, [Optional] object LinkSource)
        {
            if (mItems.Exists(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException("A property named '" + Name + "' already exists.");
            var property = new DocumentProperty(this, Name, Type is MsoDocProperties type ? type : MsoDocProperties.msoPropertyTypeString);
            property.Value = Value;
            mItems.Add(property);
            return property;
        }

        internal void Remove(DocumentProperty property) => mItems.Remove(property);
    }

    public class DocumentProperty
    {
        readonly DocumentProperties mParent;
        object mValue;

        internal DocumentProperty(DocumentProperties parent, string name, MsoDocProperties type)
        {
            mParent = parent;
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public MsoDocProperties Type { get; }

        /// <summary>Kept as the property's type: a string property stores the text of what it is given.</summary>
        public object Value
        {
            get => mValue;
            set => mValue = Type == MsoDocProperties.msoPropertyTypeString ? Convert.ToString(value) : value;
        }

        public void Delete() => mParent.Remove(this);
    }
}
