/*
 * Collection of cDictField items built on SimpleCollection, keyed by each field's FieldName. The
 * internal Add creates a field from a name and adds it; cDictHeader calls it before decoding each
 * record.
 */
using Lorrorio.Core;
using Lorrorio.Core.Collections;
 
namespace Lorrorio.Paris
{
    public class cDictFields : SimpleCollection<cDictField>
    {
        
        #region Constructors ****************************************************
        public cDictFields()
        {
            // nothing to do
        }// constructor
        
        #endregion End Constructors *********************************************

        #region Internal ********************************************************
        internal cDictField Add(string fieldName)
        {
            return base.Add(new cDictField(fieldName));
        }
        #endregion End Internal *************************************************
    }
}
