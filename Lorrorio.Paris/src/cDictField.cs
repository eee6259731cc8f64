/*
 * Decodes one field record of a dictionary file and holds what it finds. Initialize reads the
 * file's whole byte array and, at offsets from the record's start, takes the name, description,
 * data type, flag bits, type-specific length, decimals or format, a custom description number and
 * a hidden bit. List, drop-list and option-button fields also get an item count there. InitList
 * must come after Initialize, because it uses that count to cut this field's share of a shared
 * item string and load it into a lazily created cDictListItems. Other classes read the results
 * through the properties.
 */
using System;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;
using Lorrorio.Core;

namespace Lorrorio.Paris
{   
    /// <summary>
    /// The key is FieldName, so it follows whatever name Initialize decodes from the record.
    /// </summary>
    public class cDictField : IKeyedItem
    {
       #region Declarations ****************************************************
        
        /// <summary>
        /// Ten-bit number built from bytes 36 and 37 of the record; 0 means the field has no custom
        /// description.
        /// </summary>
        private int mCustomDesc = 0;
        /// <summary>
        /// Created on first use by zzoListItems, so ListItems never returns null.
        /// </summary>
        private cDictListItems mDictListItems = null;
        
        #endregion End Declarations *********************************************
        
        #region Constructors ****************************************************
        public cDictField()
        {
            
        } // constructor
        
        /// <summary>
        /// Initialize later replaces this name with the one it decodes from the record.
        /// </summary>
        public cDictField(string fieldName)
        {
            this.FieldName = fieldName;
        }
        
        #endregion End Constructors *********************************************
        
        #region Friendly ********************************************************
        /// <summary>
        /// Each member is a distinct power of two, so several can be combined in Flags with bitwise
        /// or; Initialize starts from none and sets only the bits it finds in the record.
        /// </summary>
        [Flags]
        public enum epdFieldFlags
        {
            eIsODBCReadable = 1,
            eIsODBCWriteable = 2,
            eIsRequired = 4,
            eIsUpperCase = 8,
            eIsNameField = 16,
            eIsSigned = 32,
            eIsPercent = 64,
            eIsTotalling = 128,
            eIsIncludingCommas = 256,
            eIsZeroAllowed = 512,
            eIsBlankIfZero = 1024,
            eIsRightJustified = 2048,
            eIsElapsedTime = 4096,
            eIsHidden = 8192
        }
        public epdFieldFlags Flags { get; set; }
        /// <summary>
        /// Meaning depends on DataType: it comes from byte 39 for alpha, phone, SSN and list types
        /// and from byte 34 for numeric, and is not set for dates, times or checkboxes.
        /// </summary>
        public int Length { get; private set; }
        /// <summary>
        /// Set only for numeric fields, from the low four bits of byte 46, so it ranges 0 to 15.
        /// </summary>
        public int DecimalPlaces { get; private set; }
        public epdFieldFormat Format { get; private set; }
        public int Ordinal { get; private set; }
        /// <summary>
        /// Only date, time and phone fields get a format; a code Initialize does not recognise
        /// leaves Format as it was, which is eNoFormat on a fresh object.
        /// </summary>
        public enum epdFieldFormat
        {
            eNoFormat = 0,
            eDateMDY = 1,
            eDateMD = 2,
            eDateMY = 3,
            eTimeHM = 4,
            eTimeHMS = 5,
            ePhonePN = 6,
            ePhoneAPN1 = 7,
            ePhoneAPN2 = 8
        }
        
        /// <summary>
        /// Stored in the low four bits of byte 34 of a record, which cDictHeader.ReadListInfo also
        /// reads directly.
        /// </summary>
        public enum epdTSDataType
        {
            eAlpha = 0,
            eNumeric = 1,
            eCheckbox = 2,
            eDate = 3,
            eTime = 4,
            ePhone = 5,
            eSSN = 6,
            eOptionButton = 7,
            eList = 8,
            eDropList = 9
        }
        public epdTSDataType DataType { get; private set; }
        public string FieldName { get; set; }
        public string Description { get; private set; }
        public cDictListItems ListItems { get { return this.zzoListItems();  } }
        /// <summary>
        /// Set from the integer at offset 46 for option, list and drop-list fields only; InitList
        /// and cDictHeader use it to size this field's slice of the item string.
        /// </summary>
        internal int ListItemCount { get; private set; }
        /// <summary>
        /// Yields an empty string when the number is 0, otherwise a percent sign followed by the
        /// number, such as %35.
        /// </summary>
        public string CustomDescriptionID {get{ return (this.mCustomDesc == 0) ? string.Empty : "%" + mCustomDesc.ToString(); } }
        public string Key { get { return FieldName; } }
        private cDictListItems zzoListItems()
        {
            if (mDictListItems == null) mDictListItems = new cDictListItems();
            return mDictListItems;
        }
        #endregion *****************************************
         
        #region Internal ***********************************
        /// <summary>
        /// Returns 0 on success, -1 when the file gives no bytes, or what Log.Exception returns on
        /// an error. lvPosition is the record's start offset and lvOrdinal becomes Ordinal.
        /// </summary>
        internal ReturnCode Initialize(wFile file, int lvPosition, int lvOrdinal)
        {
            try
            {
                byte ltByte = 0;
                byte[] bytes = new byte[0]; 

                // Flags are rebuilt from nothing, so a second call does not keep bits from an
                // earlier record.
                this.Flags = (epdFieldFlags) 0;
                this.Ordinal = lvOrdinal;
    
                
                bytes = file.ReadAllBytes();
                if(bytes == null)
                    return (ReturnCode)(-1);
                
                int liPosition = lvPosition;
                
                // get the item name
                this.FieldName = file.ByteArrayToAscii(bytes, liPosition, 8);
                
                // get the description
                this.Description = file.ByteArrayToAscii(bytes, liPosition+8, 25 );
                
                //get the datatype
                ltByte = file.ReadByte(liPosition + 34);
                // The low nibble is the type; for numeric fields the high nibble of the same byte
                // is the length, so 0x61 gives eNumeric with length 6.
                this.DataType = Cast.ToEnum<epdTSDataType>(ltByte & 0xF);

                
                //has ODBC visibility flag?
                ltByte = file.ReadByte(liPosition + 41);
                // Bit 7 of byte 41 marks ODBC read access; bit 0 of the same byte is the hidden
                // mark checked near the end.
                if((ltByte & 128) != 0)
                    this.Flags |= epdFieldFlags.eIsODBCReadable;
                
                //has ODBC maintainability flag?
                ltByte = file.ReadByte(liPosition + 42);
                // Byte 42 carries two flags: bit 0 for ODBC write access and bit 4 for required.
                if((ltByte & 1) != 0)
                    this.Flags |= epdFieldFlags.eIsODBCWriteable;
                
                //is required flag?
                if((ltByte & 16) != 0)
                    this.Flags |= epdFieldFlags.eIsRequired;
                
                //Get data-type-specific information
                switch(this.DataType)
                {
                    case epdTSDataType.eAlpha:
                        //Collect length
                        ltByte = file.ReadByte(liPosition + 39);
                        // Byte 39 holds the length in its top five bits, so dividing by 8 turns
                        // 0x50 (80) into 10.
                        Length = ltByte / 8;

                        //Get flags applicable to type alpha
                        ltByte = file.ReadByte(liPosition + 46);
                        // Alpha options sit in byte 46: bit 2 upper case, bit 3 name field, bit 1
                        // right justified.
                        if((ltByte & 4) != 0)
                            this.Flags |= epdFieldFlags.eIsUpperCase;
                        if((ltByte & 8) != 0)
                            this.Flags |= epdFieldFlags.eIsNameField;
                        if((ltByte & 2) != 0)
                            this.Flags |= epdFieldFlags.eIsRightJustified;
                        break;
                    case epdTSDataType.eNumeric:
                        //Get flags
                        ltByte = file.ReadByte(liPosition + 47);
                        // Numeric options are bits 0 to 5 of byte 47, in the order signed,
                        // percent, totalling, commas, blank if zero, zero allowed.
                        if((ltByte & 1) != 0)
                            this.Flags |= epdFieldFlags.eIsSigned;
                        if((ltByte & 2) != 0)
                            this.Flags |= epdFieldFlags.eIsPercent;
                        if((ltByte & 4) != 0)
                            this.Flags |= epdFieldFlags.eIsTotalling;
                        if((ltByte & 8) != 0)
                            this.Flags |= epdFieldFlags.eIsIncludingCommas;
                        if((ltByte & 16) != 0)
                            this.Flags |= epdFieldFlags.eIsBlankIfZero;
                        if((ltByte & 32) != 0)
                            this.Flags |= epdFieldFlags.eIsZeroAllowed;

                        //Collect total length
                        ltByte = file.ReadByte(liPosition + 34);
                        // Integer division by 16 keeps the high nibble of byte 34, whose low
                        // nibble held the data type.
                        this.Length = ((ltByte) / 16);

                        //Collect decimal places
                        ltByte = file.ReadByte(liPosition + 46);
                        this.DecimalPlaces = (ltByte & 0xF);
                        break;
                    case epdTSDataType.eDate:
                        //Collect format
                        ltByte = file.ReadByte(liPosition + 39);
                        // Masking with 120 and dividing by 8 keeps bits 3 to 6, a code from 0 to
                        // 15; byte 0x28 (40) gives code 5, month-day-year.
                        ltByte = Convert.ToByte((ltByte & 120) / 8);
                        switch (ltByte)
                        {
                            case 5 :
                                this.Format = epdFieldFormat.eDateMDY;
                                break;
                            case 10 :
                                this.Format = epdFieldFormat.eDateMD;
                                break;
                            case 7 :
                                this.Format = epdFieldFormat.eDateMY;
                                break;
                        }
                        break;
                    case epdTSDataType.eTime:
                        //Collect format
                        ltByte = file.ReadByte(liPosition + 39);
                        // Same code extraction as for dates; 5 means hours and minutes and 8 adds
                        // seconds.
                        ltByte = Convert.ToByte((ltByte & 120) / 8);
                        switch(ltByte)
                        {
                            case 5 :
                                this.Format = epdFieldFormat.eTimeHM;
                                break;
                            case 8:
                                this.Format = epdFieldFormat.eTimeHMS;
                                break;
                        }

                        // Any interval-type flags?
                        ltByte = file.ReadByte(liPosition + 46);
                        // Bit 0 of byte 46 marks the field as elapsed time.
                        if((ltByte & 1) != 0)
                            this.Flags |= epdFieldFlags.eIsElapsedTime;
                        break;
                    case epdTSDataType.ePhone:
                        // Collect length and format
                        ltByte = file.ReadByte(liPosition + 39);
                        // Length and format code come from the same byte and are equal for values
                        // below 128, so 0x60 (96) gives length 12 and format ePhoneAPN1.
                        this.Length = (ltByte / 8);
                        ltByte = Convert.ToByte((ltByte & 120) / 8);
                        switch(ltByte)
                        {
                            case 8:
                                this.Format = epdFieldFormat.ePhonePN;
                                break;
                            case 12:
                                this.Format = epdFieldFormat.ePhoneAPN1;
                                break;
                            case 15:
                                this.Format = epdFieldFormat.ePhoneAPN2;
                                break;
                        }
                        break;
                    case epdTSDataType.eOptionButton:
                    case epdTSDataType.eList:
                    case epdTSDataType.eDropList:
                        //Collect number of items
                        ListItemCount = file.ReadInteger(bytes, liPosition + 46);

                        //Collect maximum length of dictionary item
                        ltByte = file.ReadByte(liPosition + 39);
                        this.Length = (ltByte / 8);
                        break;
                   case epdTSDataType.eSSN:
                       //Collect length and format
                       ltByte = file.ReadByte(liPosition + 39);
                       this.Length = (ltByte / 8);
                       break;
                }
                

                // custom description ID
                byte idA = 0;
                byte idB = 0;
                byte idC = 0;

                idA = file.ReadByte(liPosition + 36);
                // Masking with 0xF0 keeps the upper four bits in place, so dividing by 16 below
                // moves them to the bottom.
                idB = Convert.ToByte(idA & 0xF0); // Upper 4 bits of previous byte
                idC = file.ReadByte(liPosition + 37);

                int idUpper = idB/16;
                int idLower = ((idC & 63) * 16);
                // Combines 4 bits from byte 36 with 6 bits from byte 37, giving 0 to 1023; bytes
                // 0x35 and 0x02 give 3 + 32 = 35.
                this.mCustomDesc = idUpper + idLower;

                
                // Is field marked as hidden?
                ltByte = file.ReadByte(liPosition+41);
                if((ltByte & 0x01) != 0)
                {
                    this.Flags |= epdFieldFlags.eIsHidden;
                }
                
                return 0;
            }
            catch (Exception err)
            {
                // The file is closed on any error, and the logged context includes the position
                // plus whatever name and description were read before the failure.
                file.CloseFile();
                return Log.Exception(err, "lvPosition", lvPosition, "FieldName", this.FieldName, "Description", Description);
            }
        } // Initialize

        /// <summary>
        /// Takes ListItemCount items of the given string after the first i. Two units are used per
        /// item.
        /// </summary>
        internal ReturnCode InitList(string srItemData, int i)
        {
            // With i items before this field and 4 of its own, the slice starts at 2*i+1 and is 8
            // units long; for i = 3 it starts at 7.
            string u = iCommand.ExtractStrSubset (srItemData, (i * 2) + 1, (this.ListItemCount * 2), "\x00");

            return this.zzoListItems().Initialize(u, this.ListItemCount);
        }
       #endregion ****************************************************************         
    }
}
