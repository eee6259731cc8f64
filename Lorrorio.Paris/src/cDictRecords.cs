using Lorrorio.Core.Collections;

namespace Lorrorio.Paris
{
    public class cDictRecords : SimpleCollection<cDictRecord>
    {
        internal cDictRecords()
        {
        }

        /// <summary> To add a new empty item
        ///  to this collection. This definition must be here and
        ///  not in the base collection, because the Add method must
        ///  return the specific data type, not just object. </summary>
        internal cDictRecord Add()
        {
            cDictRecord item = new cDictRecord();
            // IDs are assigned as Count+1, so they stay unique and 1-based only while items are
            // never removed.
            item.ID = Count + 1;
            return Add(item);
        }
    }
}
