/*
 * Ordered collection of key field names. Add wraps a name in a cDictKeyField numbered Count + 1,
 * so the first one added gets 1.
 */
using Lorrorio.Core;
using Lorrorio.Core.Collections;

namespace Lorrorio.Paris
{
    public class cDictKeyFields : SimpleCollection<cDictKeyField>
    {
        internal cDictKeyFields()
        {
        }

        internal cDictKeyField Add(string svField)
        {
            cDictKeyField keyField = new cDictKeyField();
            keyField.Field = svField;
            keyField.Ordinal = Count + 1;
            return base.Add(keyField);
        }
    }
}
