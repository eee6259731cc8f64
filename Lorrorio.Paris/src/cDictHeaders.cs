using Lorrorio.Core.Collections;

namespace Lorrorio.Paris
{
    public class cDictHeaders : SimpleCollection<cDictHeader>
    {
        /// <summary>
        /// To make the Add method return the class type without
        /// the programmer needing to cast. </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        internal cDictHeader Add()
        {
            cDictHeader header = new cDictHeader();
            // Header ordinals are Count+1, so they are 1-based in insertion order.
            header.Ordinal = Count + 1;

            return Add(header);
        }
    }
}
