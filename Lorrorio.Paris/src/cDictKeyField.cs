/*
 * Names one field that takes part in a key, and Key returns that field name so the owning
 * collection can look it up by name.
 */
using Lorrorio.Core;
using Lorrorio.Core.Collections;

namespace Lorrorio.Paris
{
    public class cDictKeyField : IKeyedItem
    {
        public string Key
        {
            get { return Field; }
        }

        public cDictKeyField()
        {
        }

        public string Field { get; set; }
        public int Ordinal { get; set; }

        internal void Initialize(string svField, int ivOrdinal)
        {
            Ordinal = ivOrdinal;
            Field = svField;
        }
    }
}
