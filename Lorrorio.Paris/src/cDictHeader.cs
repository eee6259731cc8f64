/*
 * Represents one header of a dictionary file together with the fields that belong to it.
 * Initialize reads the header's 26-byte description, records where its 52-byte field records start
 * and how many there are, and moves the caller's running field and field-data counters past them
 * so the next header starts in the right place. With bvLoadDetailsOnDemand false it decodes the
 * fields and their list items at once. With true it only totals the list items and keeps this
 * header's slice of the item string and the dictionary path, and the Fields getter later reopens
 * the file to build the fields. Either way the caller's list-item counter moves past this header's
 * items.
 */
using System;
using Lorrorio.Core.Collections;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Paris
{
    /// <summary>
    /// Keyed by H plus Ordinal, so Ordinal 3 gives key H3; Initialize does not set Ordinal.
    /// </summary>
    public class cDictHeader : IKeyedItem
    {
        
        #region Declarations ****************************************************
        
        private int mFirstField = 0;
        /// <summary>
        /// Byte offset of this header's first 52-byte field record.
        /// </summary>
        private int mFieldDataStart = 0;
        /// <summary>
        /// Running list-item index at which this header's items begin, taken from the caller's
        /// counter.
        /// </summary>
        private int mFirstListItem = 0;
        /// <summary>
        /// Total items of this header's list-type fields, summed by ReadFieldData or ReadListInfo.
        /// </summary>
        private int mListItemCount = 0;
        private string mDictionaryFile = "";
        /// <summary>
        /// This header's slice of the item string, kept only for on-demand loading and emptied
        /// after the first build.
        /// </summary>
        private string mItemData = "";
        private cDictFields mFields = null;
        private int mFieldCount = 0;
        
        #endregion ******************************************************************

        #region Constructors ********************************************************
        public cDictHeader()
        {
            // nothing to do
        }
        
        ~cDictHeader()
        {
            mFields = null;
        }
        
        #endregion ******************************************************************

        #region Properties ************************************************************
        
        #region Friendly ************************************************************
        
        public string Key { get { return "H" + Ordinal; } }
        public string Description{ get; private set; }
        public int Ordinal { get; set; }
        /// <summary>
        /// On first access with deferred loading, builds the fields from the stored file path and
        /// then their items from the saved slice; a failing item step sets mFields to null, so that
        /// access returns null.
        /// </summary>
        public cDictFields Fields
        {
            get
            {
                if(mFields == null)
                {
                    // when they didn't want to load the fields up front do it on demand here...
                    if (ReadFields() != 0) mFields = null;
                    if (ReadItems(mItemData) != 0) mFields = null;
                    mItemData = string.Empty; // free the memory
                }
                return mFields;
            }
        } // Fields
        
        /// <summary>
        /// Creates the collection on first use; unlike Fields it never triggers loading.
        /// </summary>
        private cDictFields zzoFields()
        {
            if(mFields == null) mFields = new cDictFields();
            return mFields;
        }
        #endregion Friendly ************************************************************
        
        #region Internal ************************************************************
        internal int FieldCount { get { return mFieldCount; } }
        #endregion Internal ************************************************************
        #endregion ********************************************************************

        #region Methods ************************************************************************
        
        #region Internal ***********************************************************************
        /// <summary>
        /// Meant to be called once per header in file order, passing the same ref counters each
        /// time; returns 0 on success or the first failing step's code.
        /// </summary>
        internal ReturnCode Initialize(
        wFile file,
        int lvPosition,
        ref int lrFirstField,
        ref int lrFieldDataStart,
        bool bvLoadDetailsOnDemand,
        string svDictionaryFile,
        ref int lrFirstItem,
        string srItemData,
        int fieldCount)
        {
            
            try
            {
                ReturnCode vReturn = 0;
                this.mDictionaryFile = svDictionaryFile;
                int ivPosition = lvPosition;
                var bytes = file.ReadAllBytes();
            
                this.Description = file.ByteArrayToAscii(bytes, ivPosition, 26);
                this.mFieldCount = fieldCount;
                this.mFieldDataStart = lrFieldDataStart;
                this.mFirstField = lrFirstField;
            
                // Each field record is 52 bytes, so a start of 1000 with 4 fields moves the
                // caller's offset to 1208 and its first-field counter forward by 4.
                lrFieldDataStart = lrFieldDataStart + (this.mFieldCount * 52);
                lrFirstField = lrFirstField + this.mFieldCount;
            
                if (!bvLoadDetailsOnDemand)
                {
                    vReturn = this.ReadFieldData(file, ref lrFirstItem);
                    if (vReturn != 0)
                        return vReturn;
                
                    string strItemSectionSubset = string.Empty;
                
                    // Items take two units each, so with mFirstListItem 5 and 3 items the slice
                    // starts at 9 and is 6 units long.
                    strItemSectionSubset = iCommand.ExtractStrSubset(srItemData, ((this.mFirstListItem * 2) - 1), (this.mListItemCount * 2), "\x00");
                
                    return this.ReadItems(strItemSectionSubset);
                
                }
                else
                {
                    // Only counts list items without building any fields, so the item slice and
                    // the caller's counter come out the same as when loading up front.
                    vReturn = this.ReadListInfo(file, ref lrFirstItem);
                    if (vReturn != 0)
                        return vReturn;
                    this.mItemData = iCommand.ExtractStrSubset(srItemData, ((this.mFirstListItem * 2) - 1), (this.mListItemCount * 2), "\x00");
                
                    return vReturn;
                }
            }
            catch (Exception err)
            {
                return Log.Exception(err, "lvPosition", lvPosition, "lrFieldDataStart", lrFieldDataStart, "Description", Description);
            }
        
        }

        
        #endregion Internal ***********************************************************************
        #endregion ***********************************************************************************

        #region Private ***********************************************************************
        /// <summary>
        /// Opens a new wFile on the stored path and disposes it when done.
        /// </summary>
        private ReturnCode ReadFields()
        {
            try
            {
                using (var file = new wFile(this.mDictionaryFile)) 
                {
                    file.OpenFile();
                    return this.ReadFieldData(file);
                }
            }
            catch (Exception err)
            {
                return Log.Exception(err, "mDictionaryFile", mDictionaryFile, "Description", Description);
            }
        } // ReadFields
        
        /// <summary>
        /// Passes a throwaway counter of 0, which also resets mFirstListItem; no caller counter
        /// moves, and the item slice was already cut in Initialize.
        /// </summary>
        private ReturnCode ReadFieldData(wFile file)
        {
            int lr = 0;
            return ReadFieldData(file, ref lr);
        }
        
        /// <summary>
        /// Builds one field per 52-byte record and totals the list items of drop-list,
        /// option-button and list fields, as ReadListInfo does.
        /// </summary>
        private ReturnCode ReadFieldData(wFile file, ref int lrFirstItem)
        {
            try
            {
                int iPosition=0;
                this.mFirstListItem = lrFirstItem;
                this.mListItemCount = 0;
                
                var strName = string.Empty;
                
                var bytes = file.ReadAllBytes();
                
                ReturnCode ltReturn = 0;
                // Record lvField starts at mFieldDataStart + lvField * 52, and fields get 1-based
                // ordinals.
                for(int lvField = 0; lvField < this.mFieldCount; lvField++)
                {
                    cDictField lrField = null;
                    //' Read field attributes
                    iPosition = this.mFieldDataStart + (lvField * 52);
                    
                    // Only 7 bytes name the collection entry; cDictField.Initialize then rereads
                    // the name from 8 bytes.
                    strName = file.ByteArrayToAscii(bytes, iPosition, 7);
                    lrField = this.zzoFields().Add(strName);
                    ltReturn = lrField.Initialize(file, iPosition, lvField + 1);
                    
                    
                    // Stops at the first field that fails, leaving the fields already added in the
                    // collection.
                    if(ltReturn != 0)
                        return ltReturn;
                    if(lrField.DataType == cDictField.epdTSDataType.eDropList || lrField.DataType == cDictField.epdTSDataType.eOptionButton || lrField.DataType == cDictField.epdTSDataType.eList)
                    {
                        this.mListItemCount = this.mListItemCount + lrField.ListItemCount;
                    }
                }
                
                // Advances the caller's counter past this header's items, for example from 10 to
                // 18 when the list fields hold 3 and 5.
                lrFirstItem = this.mFirstListItem + this.mListItemCount;
                
                return ltReturn;
            }
            catch (Exception err)
            {
                return Log.Exception(err, "mDictionaryFile", mDictionaryFile, "Description", Description);
            }
        }
        
        /// <summary>
        /// Walks the same 52-byte records as ReadFieldData but reads only the type byte at 34 and,
        /// for list types, the single byte at 46 as the item count.
        /// </summary>
        private ReturnCode ReadListInfo(wFile file, ref int lrFirstItem)
        {
            try
            {
                byte byte1;
                byte byte2;
                
                int iPosition = this.mFieldDataStart;
                this.mFirstListItem = lrFirstItem;
                
                for(int vField = 0; vField < this.mFieldCount; vField ++)
                {
                    
                    byte1 = file.ReadByte(iPosition + 34);
                    var eDataType = (cDictField.epdTSDataType) (byte1 & 15);
                    switch (eDataType)
                    {
                        case cDictField.epdTSDataType.eDropList:
                        case cDictField.epdTSDataType.eOptionButton:
                        case cDictField.epdTSDataType.eList:
                            //If array, get items and total of length
                            byte2 = file.ReadByte(iPosition + 46);
                            this.mListItemCount = this.mListItemCount + byte2;
                        break;
                    }
                    iPosition = iPosition + 52;
                }
                lrFirstItem = this.mFirstListItem + this.mListItemCount;
            
                return 0;
            }
            catch (Exception err)
            {
                    return Log.Exception(err, "mDictionaryFile", mDictionaryFile, "Description", Description);
            }
        } // ReadListInfo
        
        /// <summary>
        /// Every drop-list, option or list field takes its items from the item string after those of
        /// the fields before it.
        /// </summary>
        private ReturnCode ReadItems(string svItemData)
        {
            
            try
            {
                ReturnCode vReturn = 0;
                cDictFields fields = this.zzoFields();
                // Count of items taken by earlier list fields, passed to InitList as the offset;
                // with counts 3 and 5 the second list field starts after 3 items.
                int items = 0;
                foreach (cDictField field in fields)
                {
                    if (field.DataType == cDictField.epdTSDataType.eDropList || field.DataType == cDictField.epdTSDataType.eOptionButton || field.DataType == cDictField.epdTSDataType.eList)
                    {
                        
                        vReturn = field.InitList(svItemData, items);
                        items += field.ListItemCount;
                        if (vReturn != 0)
                            return vReturn;
                    }
                }
                return vReturn;
            }
            catch (Exception err)
            {
                return Log.Exception(err);
            }
        } // ReadItems
        #endregion Private ***********************************************************************
    }
}
