/*
 * Holds one id and description pair taken from a value list string, keyed by its id. Initialize
 * picks out pair number ivOrdinal, and any failure is logged and handed back as a ReturnCode
 * rather than thrown.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;
using Lorrorio.Data;
using Lorrorio.Coreless;


//===============================================================
namespace Lorrorio.Paris
{
    public class cDictListItem : IKeyedItem
    {
        //===============================================================
        public cDictListItem()
        {
        }

        //---------------------------------------------------------------
        ~cDictListItem()
        {
        }

        //===============================================================
        public String Key
        {
            get
            {
                // Id doubles as the collection key, so the key is null until Initialize has run.
                return Id;
            }
        }

        //===============================================================
        public int Ordinal { get; private set; }

        //---------------------------------------------------------------
        public string Id { get; private set; }

        //---------------------------------------------------------------
        public string Description { get; private set; }

        //===============================================================

        internal ReturnCode Initialize(string srData, int ivOrdinal)
        {
            // Items sit in the list as consecutive pairs, so ordinal n asks Str.ExtractStrList for
            // items 2n-1 and 2n: ordinal 3 reads items 5 and 6 as Id and Description.
            try
            {
                // value list item Ordinal
                Ordinal = ivOrdinal;

                // data
                Id = Str.ExtractStrList(srData, (ivOrdinal - 1) * 2 + 1, "\0", "\"");

                // description
                Description = Str.ExtractStrList(srData, (ivOrdinal - 1) * 2 + 2, "\0", "\"");

                return ReturnCode.NoError;
            }
            catch (Exception ex)
            {
                // The logger's result becomes the method's return code, so the caller sees a
                // failure code instead of an exception.
                return Log.Exception(ex, new object[] { "srData", srData, "ivOrdinal", ivOrdinal });
            }
        }
    }
}
