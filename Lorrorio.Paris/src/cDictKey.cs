/*
 * Holds one key of a record. Initialize reads up to 16 field numbers from the binary dictionary
 * image, and InitializeFields later turns them into field names through the record's Fields
 * collection. Initialize must run first, or no names are found.
 */
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using System;

namespace Lorrorio.Paris
{
    public class cDictKey : IKeyedItem
    {
        public string Key
        {
            get { return Index; }
        }

        /// <summary>
        /// Entries are relative field numbers, and the first zero or out-of-range entry ends the
        /// list.
        /// </summary>
        private int[] mFields = new int[16];  // seg list
        private cDictKeyFields ompFields = null;

        public cDictKey()
        {
        }

        public cDictKey(string index)
        {
            Index = index;
        }

        ~cDictKey()
        {
            ompFields = null;
        }

        /// <summary>
        /// Creates the collection on first use, so Fields never returns null.
        /// </summary>
        private cDictKeyFields zzoFields()
        {
            if (ompFields is null)
                ompFields = new cDictKeyFields();
            return ompFields;
        }

        public bool IsPrimary { get; set; }
        public int Ordinal { get; set; }
        public string Description { get; set; }
        public string Index { get; set; }

        public cDictKeyFields Fields
        {
            get { return zzoFields(); }
        }

        internal ReturnCode Initialize(wFile file, byte[] fileContent, int lvPosition, int lvFirstField)
        {
            try
            {
                int j = 0;
                int i = 0;
                int p = 0;
                do
                {
                    // Entries are 2 bytes apart starting at offset 51, so entry j=3 is read at
                    // lvPosition+57.
                    p = lvPosition + 51 + j * 2;
                    i = file.ReadInteger(fileContent, p);
                    if (i == 0)
                    {
                        break;
                    }

                    // Example: i=12 with lvFirstField=10 stores 2, which is the record's second
                    // field.
                    mFields[j] = i-lvFirstField;
                    j++;
                }
                while (!(j == 16)); // at most 16 segments
                return ReturnCode.Success;
            }
            catch (Exception e)
            {
                // Exceptions are logged, and the code from Log.Exception is returned in place of
                // Success.
                return Log.Exception(e, "Description", Description, "lvPosition", lvPosition);
            }
        }

        internal ReturnCode InitializeFields(cDictRecord ovRecord)
        {
            try
            {
                var loopTo = 15;
                for (int j = 0; j <= loopTo; j++)
                {
                    // Stops at the first unset, negative or too-large entry, so entries after it
                    // are never used.
                    if (mFields[j] <= 0 || mFields[j] > ovRecord.Fields.Count)
                    {
                        break;
                    }

                    // The stored value is 1-based and Fields 0-based; duplicate names are skipped.
                    string k = ovRecord.Fields[mFields[j] - 1].FieldName;
                    if (!zzoFields().Exists(k))
                        zzoFields().Add(k);
                }
                return ReturnCode.Success;
            }
            catch (Exception e)
            {
                return Log.Exception(e, "Description", Description);
            }
        }
    }
}
