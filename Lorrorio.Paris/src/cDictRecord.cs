using Lorrorio.Core;
using Lorrorio.Core.Collections;
using System;

namespace Lorrorio.Paris
{
    public class cDictRecord : IKeyedItem
    {
        public string Key
        {
            // The key is prefixed with "R" so that a numeric ID is not read as a positional index
            // in the collection.
            get { return "R" + ID; }
        }

        private int imFieldCount = 0;
        private int imPrimaryKeyFields = 0;
        private int lmpID = 0;
        /// <summary>
        /// These positions are running totals across all records, so records must be initialised in
        /// file order.
        /// </summary>
        private int lmFirstField = 0; // index of this record's first field in the dictionary's .Fields collection
        private int lmFieldDataStart = 0; // file position of first byte of field start data

        private int lmFirstListItem = 0; // index of this record's first list item in the dictionary's ListItem collection
        private int lmListItemCount = 0;

        private cApplication.RecordFlags emFlags = 0; // record attributes

        private string smDictionaryFile = "";
        private string smpDescription = "";
        private string smItemData = "";
        private cDictFields ompFields = null;
        private cDictKeys ompKeys = null;

        /// <summary>
        /// Internal Structure used to return various details about the Dictionary while parsing 
        /// one level at a time in the hierarchical order in which the dictionary memory block 
        /// actually exists.
        /// </summary>
        /// <remarks></remarks>
        public cDictRecord()
        {
        }

        ~cDictRecord()
        {
            ompFields = null;
            ompKeys = null;
        }

        private cDictFields zzoFields()
        {
            if (ompFields is null)
            {
                ompFields = new cDictFields();
            }
            return ompFields;
        }

        private cDictKeys zzoKeys()
        {
            if (ompKeys is null)
            {
                ompKeys = new cDictKeys();
            }

            return ompKeys;
        }

        public string Description
        {
            get { return smpDescription; }
        }

        public int ID
        {
            get { return lmpID; }
            set { lmpID = value; }
        }

        /// <summary> Collection of possible keys names and contents for this record </summary>
        public cDictKeys Keys
        {
            get { return zzoKeys(); }
        }

        /// <summary> Collection of field names, characteristics and seq of fields for this record </summary>
        public cDictFields Fields
        {
            get
            {
                // Fields are loaded lazily the first time they are read. The saved list item text
                // is then cleared, so a load that fails returns null and is not retried with that
                // data.
                if (ompFields is null)
                {
                    // If ReadFields fails, ReadItems still runs and creates an empty collection
                    // through zzoFields. ompFields is then set back to null.
                    if (ReadFields() != ReturnCode.Success)
                        ompFields = null;
                    if (ReadItems(smItemData) != ReturnCode.Success)
                        ompFields = null;
                    smItemData = "";
                }
                return ompFields;
            }
        }

        internal int FieldCount
        {
            get { return imFieldCount; }
        }

        internal int FirstField
        {
            get { return lmFirstField; }
        }

        public cApplication.RecordFlags flags
        {
            get
            {
                return emFlags;
            }
        }

        /// <summary>
        /// lrFirstField, lrFieldDataStart and lrFirstItem are cursors shared across records. On
        /// return each one points just past this record's data, ready for the next record.
        /// </summary>
        internal ReturnCode Initialize(wFile file, byte[] fileContent, int lvPosition, ref int lrFirstField, ref int lrFieldDataStart, bool bvLoadDetailsOnDemand, string svDictionaryFile, ref int lrFirstItem, string srItemData)
        {
            ReturnCode ret = 0;
            try
            {
                byte by = 0;
                string instring = "";

                smDictionaryFile = svDictionaryFile;
                // The record header holds a 26-byte description, a 26-byte primary key name
                // starting at offset 26, and flag bytes and counts at fixed offsets.
                smpDescription = file.ByteArrayToAscii(fileContent, lvPosition, 26);

                by = (byte)file.ReadByte(lvPosition + 68);
                if ((by & 4) != 0)
                    emFlags |= cApplication.RecordFlags.IsODBCCreateable;
                by = (byte)file.ReadByte(lvPosition + 62);
                if ((by & 1) != 0)
                    emFlags |= cApplication.RecordFlags.HasNotesField;
                by = (byte)file.ReadByte(lvPosition + 66);
                if ((by & 1) != 0)
                    emFlags |= cApplication.RecordFlags.IsHidden;

                instring = file.ByteArrayToAscii(fileContent, lvPosition + 26, 26);
                imFieldCount = file.ReadInteger(fileContent, lvPosition + 80);
                imPrimaryKeyFields = file.ReadInteger(fileContent, lvPosition + 82);
                // or key fields, if no primary key

                zzoKeys().Add(instring, "1");

                lmFieldDataStart = lrFieldDataStart; // record remembers the start of its fields
                lmFirstField = lrFirstField;        // record remembers the ordinal position of its first field

                // move the counters to the "next" record
                lrFieldDataStart = lrFieldDataStart + (imFieldCount * 52); // each field data block is 52 bytes

                lrFirstField = lrFirstField + imFieldCount;  // must keep adding across all records

                if (!bvLoadDetailsOnDemand)
                {
                    // fill in all field information immediately
                    ret = ReadFieldData(file, ref lrFirstItem);
                    if (ret != ReturnCode.Success)
                        return ret;
                    // When the encloser is empty, no single character equals it, so no character
                    // is treated as enclosing.
                    instring = basUtility_Pending.ExtractStrSubset(srItemData, (lmFirstListItem * 2) - 1, (lmListItemCount * 2), "\0", "");
                    ret = ReadItems(instring); // read list items
                    if (ret != ReturnCode.Success)
                        return ret;
                }
                else
                {
                    // just get low level list info, details are read on demand
                    ret = ReadListInfo(file, ref lrFirstItem);
                    if (ret != ReturnCode.Success)
                        return ret;
                    // In deferred mode only the list item counts are read now. The record's slice
                    // of item text is kept so that ReadItems can run later.
                    smItemData = basUtility_Pending.ExtractStrSubset(srItemData, lmFirstListItem * 2 - 1, lmListItemCount * 2, "\0", "");  // read list info
                }
            }
            catch (Exception e)
            {
                return Log.Exception(e, "smDictionaryFile", smDictionaryFile, "lmpID", lmpID, "smpDescription", smpDescription);
            }

            return ret;
        }

        /// <summary> To fill this record's fields collection with
        ///  data from the file. </summary>
        private ReturnCode ReadFields()
        {
            try
            {
                // Used only on deferred loading: the file is reopened by name and then disposed
                // after reading.
                using (wFile file = new wFile(smDictionaryFile))
                {
                    file.OpenFile();
                    return ReadFieldData(file);
                }
            }
            catch (Exception e)
            {
                return Log.Exception(e, "smDictionaryFile", smDictionaryFile, "lmpID", lmpID, "smpDescription", smpDescription);
            }
        }

        /// <summary> To fill this record's fields collection with data
        ///  from the file. </summary>
        /// <param name="file">The open dictionary file to read field data from.</param>
        private ReturnCode ReadFieldData(wFile file, ref int lrFirstListItem)
        {
            ReturnCode ret = default;

            string slField = "";

            try
            {
                int lvPosition = 0;
                // lmListItemCount is reset here but not in ReadListInfo, so a record must not be
                // initialised twice in deferred mode.
                lmFirstListItem = lrFirstListItem;
                lmListItemCount = 0;

                byte[] fileContent = file.ReadAllBytes();

                var loopTo = imFieldCount - 1;
                for (int j = 0; j <= loopTo; j++)
                {
                    lvPosition = lmFieldDataStart + (j * 52);

                    slField = file.ByteArrayToAscii(fileContent, lvPosition, 7);

                    var fieldObject = zzoFields().Add(slField);
                    ret = fieldObject.Initialize(file, lvPosition, j + 1);

                    if (ret != ReturnCode.Success)
                        return ret;

                    if (fieldObject.DataType == cDictField.epdTSDataType.eDropList || fieldObject.DataType == cDictField.epdTSDataType.eOptionButton || fieldObject.DataType == cDictField.epdTSDataType.eList)
                        lmListItemCount += fieldObject.ListItemCount;
                }

                // This must run after every field is added, because it reads Fields by position.
                AssignPKFields();

                foreach (cDictField field in zzoFields())
                {
                    // Hidden fields that belong to the primary key are made visible again.
                    if ((field.Flags & cDictField.epdFieldFlags.eIsHidden) == 0)
                        continue;
                    if (zzoKeys()[0].Fields.Exists(field.FieldName))
                    {
                        // Subtraction clears the flag here only because the check above ensures
                        // the bit is set.
                        field.Flags -= cDictField.epdFieldFlags.eIsHidden;
                    }
                }
                ret = InitializeKeys(); // call the second phase calculations

                lrFirstListItem = lmFirstListItem + lmListItemCount;
            }
            catch (Exception e)
            {
                return Log.Exception(e, "smDictionaryFile", smDictionaryFile, "lmpID", lmpID, "smpDescription", smpDescription, "slField", slField);
            }

            return ret;
        }

        /// <summary> To fill this record's fields collection with data
        ///  from the file. </summary>
        /// <param name="file">The open dictionary file to read field data from.</param>
        private ReturnCode ReadFieldData(wFile file)
        {
            int n = 0;
            // In the lazy path the list item cursor is not needed, so it starts at zero and is
            // discarded.
            ReturnCode ret = ReadFieldData(file, ref n);
            return ret;
        }

        /// <summary> To scan the field list to assign PK fields
        ///  to PK index Keys. </summary>
        private void AssignPKFields()
        {
            cDictKey idx = null;
            int i = 0;
            if (zzoKeys().Count == 0)
                return;

            idx = ompKeys[0];

            if (idx is null)
                return;
            var loopTo = imPrimaryKeyFields - 1;
            for (i = 0; i <= loopTo; i++)
            {
                // Reading the public Fields property here is safe only because ompFields is
                // already non-null, so it does not reload.
                idx.Fields.Add(Fields[i].FieldName);
            }
        }

        /// <summary> To make next calculations that need an assembled internals. </summary>
        internal ReturnCode InitializeKeys()
        {
            foreach (cDictKey dictKey in Keys)
            {
                ReturnCode ret = dictKey.InitializeFields(this);
                if (ret != ReturnCode.Success)
                    return ret;
            }

            return ReturnCode.Success;
        }

        /// <summary> To populate list items. </summary>
        /// <param name="svItemData">the list item data of this record</param>
        private ReturnCode ReadItems(string svItemData)
        {
            // fill in the list values
            cDictField field = null;
            int items = 0;
            int fldCnt = zzoFields().Count;
            if (fldCnt == 0)
                return ReturnCode.Success;
            try
            {
                var loopTo = fldCnt - 1;
                for (int j = 0; j <= loopTo; j++)
                {
                    field = ompFields[j];
                    if (field.DataType == cDictField.epdTSDataType.eDropList || field.DataType == cDictField.epdTSDataType.eOptionButton || field.DataType == cDictField.epdTSDataType.eList)
                    {
                        ReturnCode ret = field.InitList(svItemData, items);
                        items += field.ListItemCount;
                        if (ret != ReturnCode.Success)
                            return ret;
                    }
                }
                return ReturnCode.Success;
            }
            catch (Exception e)
            {
                return Log.Exception(e);
            }
        }

        /// <summary> To read list items, just getting the info.
        /// Doesn't deserialize. </summary>
        /// <param name="file">the open dictionary file</param>
        /// <param name="lrFirstItem">the first list item of this record; on return, the first of the next record</param>
        private ReturnCode ReadListInfo(wFile file, ref int lrFirstItem)
        {
            try
            {
                byte by;
                cDictField.epdTSDataType lyType;
                byte lyLen;
                int lvPos = lmFieldDataStart;
                lmFirstListItem = lrFirstItem;
                var loopTo = imFieldCount - 1;
                for (int j = 0; j <= loopTo; j++)
                {
                    by = (byte)file.ReadByte(lvPos + 34);

                    // The low four bits of the byte at offset 34 hold the field data type.
                    lyType = (cDictField.epdTSDataType)(by & 15);

                    switch (lyType)
                    {
                        case cDictField.epdTSDataType.eList:
                        case cDictField.epdTSDataType.eDropList:
                        case cDictField.epdTSDataType.eOptionButton:
                            {
                                // The list item count is stored as a single byte at offset 46 of
                                // the field block, so it is at most 255.
                                lyLen = (byte)file.ReadByte(lvPos + 46);
                                lmListItemCount += lyLen;
                                break;
                            }
                    }
                    lvPos = lvPos + 52;
                }
                lrFirstItem = lmFirstListItem + lmListItemCount;
                return ReturnCode.Success;
            }
            catch (Exception e)
            {
                return Log.Exception(e, "smDictionaryFile", smDictionaryFile, "smpDescription", smpDescription);
            }
        }
    }
}
