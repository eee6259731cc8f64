using Lorrorio.Core.Collections;

namespace Lorrorio.Paris
{
    public class cDictKeys : SimpleCollection<cDictKey>
    {
        internal cDictKeys()
        {
        }

        /// <summary>
        /// To make the public shadow where only friends use it.
        /// </summary>
        /// <param name="svDescription"></param>
        /// <param name="svIndex"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        internal cDictKey Add(string svDescription, string svIndex)
        {
            cDictKey key = new cDictKey(svIndex);
            key.Description = svDescription;
            // The first key added to an empty collection becomes the primary key.
            if (Count == 0)
                key.IsPrimary = true;
            // Ordinals are 1-based and follow the order of insertion.
            key.Ordinal = Count + 1;

            return Add(key);
        }
    }
}
