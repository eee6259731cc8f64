/*
 * Loads a binary dictionary file into headers, records and alternate keys, keyed by its file path.
 * Initialize reads the whole file into memory and takes the identity strings and five Int16 counts
 * from fixed offsets. It then reads, in order, the value list data, each header, each record and
 * each alternate key. Every section's offset is derived from those counts: headers start at byte
 * 104, and records, alternate keys, fields and value list data each follow the section before.
 * Header and record reads share running counters passed by ref.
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
    public class cDictionary : IKeyedItem
    {

        /// <summary>
        /// Filled from the file in Initialize; every position method below depends on them, so
        /// offsets are meaningful only after they are set.
        /// </summary>
        private int mHeaderCount = 0;
        private int mRecordCount = 0;
        private int mAltKeyCount = 0;
        private int mFieldCount = 0;
        private int mValueListSize = 0;


        /// <summary>
        /// Created on first use by zzoRecords and zzoHeaders, so Records and Headers never return
        /// null.
        /// </summary>
        private cDictRecords ompRecords = null;
        private cDictHeaders ompHeaders = null;

        //===============================================================
        /// <summary>
        /// Initializes a new instance of the cDictionary class.
        /// </summary>
        //===============================================================
        internal cDictionary()
        {
        }

        //===============================================================
        ~cDictionary()
        {
        }

        //===============================================================
        private cDictHeaders zzoHeaders()
        {
            if (this.ompHeaders == null)
            {
                this.ompHeaders = new cDictHeaders();
            }

            return this.ompHeaders;
        }

        //===============================================================
        private cDictRecords zzoRecords()
        {
            if (this.ompRecords == null)
            {
                this.ompRecords = new cDictRecords();
            }

            return this.ompRecords;
        }

        //===============================================================
        public String Version { get; private set; }

        //---------------------------------------------------------------
        public String AppID { get; private set; }

        //---------------------------------------------------------------
        public String FileType { get; private set; }

        //---------------------------------------------------------------
        public cDictRecords Records { get { return zzoRecords(); } }

        //---------------------------------------------------------------
        public cDictHeaders Headers { get { return zzoHeaders(); } }

        //---------------------------------------------------------------
        public String DictionaryFilePath { get; private set; }

        //---------------------------------------------------------------
        public String Description { get; private set; }

        //===============================================================
        public String Key
        {
            // The file path is the key, so dictionaries are told apart by path.
            get { return this.DictionaryFilePath; }
        }

        //===============================================================
        internal ReturnCode Initialize(string dictionaryFilePath, Boolean bvLoadDetailsOnDemand)
        {

            try
            {
                // properties
                this.DictionaryFilePath = dictionaryFilePath;
                // The using block disposes the reader, closing its file handle on every return
                // path, including the early error returns below.
                using (var wFile = new wFile(dictionaryFilePath))
                {
                    wFile.OpenFile();
                    var fileContent = wFile.ReadAllBytes();
                    // Offsets are 0-based into the array: AppID is bytes 6 to 9, Version 10 to 19,
                    // the type byte 20 and Description 21 to 40. Each is decoded as ASCII and
                    // passed through Str.TrimNullTerminator, and a range past the array end throws
                    // into the catch below.
                    this.AppID = wFile.ByteArrayToAscii(fileContent, 6, 4);
                    this.Version = wFile.ByteArrayToAscii(fileContent, 10, 10);
                    var fileType = wFile.ByteArrayToAscii(fileContent, 20, 1);
                    this.FileType = this.AppID + fileType;
                    this.Description = wFile.ByteArrayToAscii(fileContent, 21, 20);

                    // parameters
                    this.mHeaderCount = wFile.ReadInteger(fileContent, 42);
                    // The counts are Int16 values at offsets 42 to 50. ReadInteger converts two
                    // bytes with BitConverter in the machine's byte order, so on a little-endian
                    // machine 0x03 0x00 gives 3. It gives 0 for a null or empty array, and a
                    // negative count makes its loop below run zero times.
                    this.mRecordCount = wFile.ReadInteger(fileContent, 44);
                    this.mAltKeyCount = wFile.ReadInteger(fileContent, 46);
                    this.mFieldCount = wFile.ReadInteger(fileContent, 48);
                    this.mValueListSize = wFile.ReadInteger(fileContent, 50);

                    // value list items
                    ReturnCode rc;
                    string valueListItemData;
                    // The value list data lies after all fields, so its offset needs every count
                    // read above. It is read before headers and records because both receive it.
                    rc = this.ReadListItemData(wFile, fileContent, out valueListItemData);
                    if (rc != ReturnCode.NoError)
                        return rc;

                    // fields
                    int lvFieldOrdinal = this.GetPositionOfFieldsStart(this.mAltKeyCount);
                    // lvFieldOrdinal starts as the byte offset of the first field entry, not a
                    // small ordinal. It, lvRecordFirstField and lvRecordComputes go by ref to
                    // every header and then to every record, so each Initialize call continues
                    // from the values the previous call left.
                    int lvRecordFirstField = 1;
                    int lvRecordComputes = 0;

                    // headers, each with its own field count at +44
                    for (int headerIndex = 0; headerIndex < this.mHeaderCount; headerIndex++)
                    {
                        cDictHeader dgc_DataHeader = this.zzoHeaders().Add();
                        // With headers at 104 + 46 * index, header 1 starts at 150 and its field
                        // count is read at 194.
                        rc = dgc_DataHeader.Initialize(wFile, this.GetPositionOfHeader(headerIndex),
                            ref lvRecordComputes, ref lvFieldOrdinal, bvLoadDetailsOnDemand, dictionaryFilePath, ref lvRecordFirstField, valueListItemData, wFile.ReadInteger(fileContent, this.GetPositionOfHeader(headerIndex) + 44));
                        if (rc != ReturnCode.NoError)
                            return rc;
                    }

                    // records
                    for (int recordIndex = 0; recordIndex < this.mRecordCount; recordIndex++)
                    {
                        cDictRecord dataRecord = this.zzoRecords().Add();
                        // Records get the full byte array as well as the reader, plus the same
                        // shared counters, in file order.
                        rc = dataRecord.Initialize(wFile, fileContent, this.GetPositionOfRecord(recordIndex),
                            ref lvRecordComputes, ref lvFieldOrdinal, bvLoadDetailsOnDemand, dictionaryFilePath, ref lvRecordFirstField, valueListItemData);
                        if (rc != ReturnCode.NoError)
                            return rc;
                    }

                    // alternate keys
                    rc = this.ReadAlternateKeys(wFile, fileContent);

                    if (rc != ReturnCode.NoError)
                        return rc;

                    // With details on demand the method stops here, and InitializeKeys is not run
                    // on any record.
                    if (bvLoadDetailsOnDemand)
                        return rc;

                    //----------------------------------
                    foreach (cDictRecord dataRecord in this.zzoRecords())
                    {
                        // This runs after every alternate key has been added, so each record's
                        // Keys collection is complete when it is initialized.
                        rc = dataRecord.InitializeKeys();
                        if (rc != ReturnCode.NoError)
                            return rc;
                    }

                    //----------------------------------
                    return rc;
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading or parsing is logged with the path and the flag, and
                // the logger's return code is returned.
                return Log.Exception(ex, new object[] { "dictionaryFilePath", dictionaryFilePath, "bvLoadDetailsOnDemand", bvLoadDetailsOnDemand });
            }
        }

        //---------------------------------------------------------------
        private ReturnCode ReadAlternateKey(wFile file, byte[] fileContent, int ivIndex, int lvPosition)
        {
            try
            {
                // locate the record
                Int16 lvRecordNumber = file.ReadInteger(fileContent, lvPosition + 96);
                cDictRecord adRecord;
                // The Int16 at entry offset + 96 names the owning record, found by key "R" plus
                // that number, so 5 finds "R5". A missing record gives DictKeyReadError.
                if (!this.zzoRecords().Exists("R" + lvRecordNumber.ToString(), out adRecord))
                {
                    return ReturnCode.DictKeyReadError;
                }

                // add the key
                string lvName = file.ByteArrayToAscii(fileContent, lvPosition - 1, 40);
                // The 40-byte name is read from one byte before the entry offset. Key ids are "K"
                // plus index + 2, so alternate key 0 becomes "K2", and the key is given its
                // record's FirstField.
                cDictKey dataKey = adRecord.Keys.Add(lvName, "K" + (ivIndex + 2).ToString());
                return dataKey.Initialize(file, fileContent, lvPosition, adRecord.FirstField);
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, new object[] { "DictionaryFilePath", this.DictionaryFilePath, "ivIndex", ivIndex, "lvPosition", lvPosition });
            }
        }

        //---------------------------------------------------------------
        private ReturnCode ReadAlternateKeys(wFile file, byte[] fileContent)
        {
            try
            {
                ReturnCode rc;
                int index = 0;
                // The loop stops at the first failing key and returns its code; keys already added
                // stay in their records.
                for (; index < this.mAltKeyCount; index++)
                {
                    rc = this.ReadAlternateKey(file, fileContent, index, this.GetPositionOfAltKey(index));
                    if (rc != ReturnCode.NoError)
                        return rc;
                }

                return ReturnCode.NoError;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, new object[] { "DictionaryFilePath", this.DictionaryFilePath });
            }
        }
        //---------------------------------------------------------------
        private int GetPositionOfHeader(int headerIndex)
        {
            // <  0:02 Int16> Tag 0x68 0x00
            // <  2:02 Int16> ID 0
            // <  4:40 byte> Data Name
            // <  44:02 Int16> EQU
            int lvPosition = 104 + (headerIndex * 46);
            // Header entries are 46 bytes each from offset 104, so header 2 starts at 196.
            return lvPosition;
        }
        //---------------------------------------------------------------
        private int GetPositionOfRecord(int recordIndex)
        {
            int lvPosition;
            // Passing mHeaderCount gives the offset just past the last header, where records
            // begin; each record entry is 94 bytes.
            lvPosition = this.GetPositionOfHeader(this.mHeaderCount);
            int lvReturn = lvPosition + (recordIndex * 94);
            return lvReturn;
        }
        //---------------------------------------------------------------
        private int GetPositionOfAltKey(int altKeyIndex)
        {
            int lvPosition;
            // Alternate keys likewise begin just past the last record and take 105 bytes each.
            lvPosition = this.GetPositionOfRecord(this.mRecordCount);
            int lvReturn = lvPosition + (altKeyIndex * 105);
            return lvReturn;
        }

        //---------------------------------------------------------------
        private int GetPositionOfFieldsStart(int altKeyCount)
        {
            int lvPosition;
            lvPosition = this.GetPositionOfAltKey(altKeyCount);
            return lvPosition;
        }

        //---------------------------------------------------------------
        private ReturnCode ReadListItemData(wFile file, byte[] fileContent, out string itemData)
        {
            try
            {
                var lvPosition = this.GetPositionOfItemData();
                itemData = file.ByteArrayToAscii(fileContent, lvPosition, this.mValueListSize);
                return ReturnCode.NoError;
            }
            catch (Exception ex)
            {
                // The failure is logged and reported as GeneralError with null data, so Initialize
                // stops before reading any header.
                Log.Exception(ex);
                itemData = null;
                return ReturnCode.GeneralError;
            }
        }

        //---------------------------------------------------------------
        private int GetPositionOfItemData()
        {
            int lvPosition;
            lvPosition = this.GetPositionOfFieldsStart(this.mAltKeyCount);
            // Field entries are 52 bytes. With 2 headers, 3 records, 1 alternate key and 4 fields,
            // records start at 196, alternate keys at 478, fields at 583 and the value list data
            // at 791.
            int lvReturn = lvPosition + (this.mFieldCount * 52);
            return lvReturn;
        }



        //--------------------------------------------------------------- 
    }
}
