/*
 * Fills the collection with list items parsed from one data string, stopping at the first failing
 * item and returning its code; exceptions are logged instead.
 */
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using System;

namespace Lorrorio.Paris
{
    public class cDictListItems : SimpleCollection<cDictListItem>
    {
        public cDictListItems() : base()
        {
        }

        /// <summary>
        /// The items are built in order from the same data string, each by its 1-based position.
        /// </summary>
        internal ReturnCode Initialize(string srData, int yvItemCount)
        {
            ReturnCode ret = 0;
            try
            {
                cDictListItem item;
                int j = 0;
                var loopTo = yvItemCount - 1;
                for (j = 0; j <= loopTo; j++)
                {
                    item = new cDictListItem();
                    ret = item.Initialize(srData, j + 1);
                    // A failing item is not added, but the items added before it stay in the
                    // collection.
                    if (ret != ReturnCode.Success)
                        return ret;
                    Add(item);
                }
                // With a count of zero or less the loop is skipped and the initial 0 is returned.
                return ret;
            }
            catch (Exception e)
            {
                return Log.Exception(e, "srData", srData, "yvItemCount", yvItemCount);
            }
        }
    }
}
