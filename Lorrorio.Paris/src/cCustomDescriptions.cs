using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.VisualBasic;
using Lorrorio.Coreless.Utility;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Data;

namespace Lorrorio.Paris
{

    public class cCustomDescriptions : SimpleCollection<cCustomDescription>
    {
        private Data.Connection.wAdodbConnection mConnection;

        internal cCustomDescriptions(Data.Connection.wAdodbConnection connection)
        {
            Mode = epCustomDescMode.cdmCustom;
            mConnection = connection;
        }

        ~cCustomDescriptions()
        {
        }

        internal cCustomDescription Add(string svKey, cCustomDescription ovCustDesc)
        {
            ovCustDesc.Parent = this;
            ovCustDesc.CustomDescriptionKey = svKey;
            Add(ovCustDesc);
            return ovCustDesc;
        }

        #region Methods

        /// <summary>
        /// ConvertText
        /// Build and return a string in which every custom description token is replaced by its description.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string ConvertText(string text)
        {

            int llStart = -1;
            int llSection = 0;
            string slTokenID = string.Empty;
            string slDescKey = string.Empty;
            string slDescSection = string.Empty;

            // Description 9 has its section numbers 9 and 10 remapped to 2 and 3 before scanning,
            // so the remapped ids are the ones looked up. "%9.10" holds no "%9.9", so the two
            // replacements don't interfere.
            var slText = text.Replace("%9.9", "%9.2");
            slText = slText.Replace("%9.10", "%9.3");
            

            while (GetNextToken(slText, ref llStart, ref slTokenID))
            {
                slDescKey = Str.ExtractStrList(slTokenID, 1, ".", "\"");
                llSection = Cast.ToInt(Str.ExtractStrList(slTokenID, 2, ".", "\""));
                slDescSection = GetCDDescNormal(slDescKey, llSection);

                // A known description is always substituted. A token with a non-zero section is
                // replaced even when its text is empty, so it disappears. An unknown token with
                // section 0 is left in the text as written.
                if (slDescSection != string.Empty || llSection != 0)
                {
                    // The token id includes its leading "%", so the whole token, such as "%12", is
                    // replaced.
                    slText = Str.ReplaceSubString(slText, llStart, slTokenID.Length, slDescSection);
                    // llStart is left on the last character inserted, so the search resumes right
                    // after it and the inserted description is not scanned for tokens.
                    llStart = llStart + slDescSection.Length - 1;
                }

            }

            // This runs only after every token is expanded. A "%%" pair is skipped by
            // GetNextToken, so "%%12" stays literal during the scan and only now becomes "%12".
            slText = slText.Replace("%%", "%");
            Lorrorio.Core.Log.Trace("text", text, "result", slText, "cdId", slDescKey, "cdSection", llSection, "desc", slDescSection, "position", llStart, "tokenID", slTokenID);
            return slText;
        }

        /// <summary>
        /// GetCddescNormal
        /// Returns the description of a custom description, or of one of its sections.
        /// </summary>
        /// <param name="customDescKey"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        private string GetCDDescNormal(string customDescKey, int section)
        {
            cCustomDescSection customDescSection = null;
            cCustomDescription customDescription;

            if (!Exists(customDescKey, out customDescription))
                return string.Empty;

            if (section == 0)
                return customDescription.GetDescription(default(epCustomDescMode));

            // Section keys repeat the description key, which already starts with "%". For example,
            // section 3 of "%12" is looked up as "%12.3".
            if (!customDescription.Sections.Exists($"{customDescKey}.{section}", out customDescSection))
                return string.Empty;

            return customDescSection.GetDescription(default(epCustomDescMode));
        }

        /// <summary>
        /// GetNextToken
        /// Finds the next custom description token, a % followed by a number.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="start"></param>
        /// <param name="tokenID"></param>
        /// <returns></returns>
        private bool GetNextToken(string text, ref int start, ref string tokenID)
        {
            while (true)
            {
                //Attempt to find the index number of the next instance of the '%' character within the string.
                //It's possible that there is no % character anywhere in the string.
                start = text.IndexOf("%", start + 1);
                //If lfStart is -1 after the indexOf call then no more % signs were found.
                if (start == -1)
                    return false;

                //Check to see if the % character we found was part of the %% text sequence
                //which is equivalent to a single % found in a normal string.
                bool blIsTwoPercentChars = start > 0 && "%" == text.Substring(start - 1, 1);

                //Continue only because we did NOT find a %% text sequence.
                if (!blIsTwoPercentChars || start == 0)
                {
                    tokenID = zzGetTokenID(text, start + 1);

                    // A "%" not followed by at least one digit is not a token, and the loop goes
                    // on to the next "%".
                    if (Str.IsIntegral(tokenID.Replace(".", "")))
                    {
                        //We need to gather the % and add it to our lsTokenID string so that we pass %[Number]
                        //instead of [Number].  This is needed later when getting the actual custom description.
                        tokenID = "%" + tokenID;
                        return true;
                    }
                }
                //No token here, so search again starting from the last % that was found.
            }
        }

        /// <summary>
        /// GetTokenID
        /// Collects the digits that follow a % character.
        /// </summary>
        /// <returns></returns>
        private string zzGetTokenID(string text, int start)
        {
            // Collects the run of consecutive digits, with one '.' before a section number, starting
            // at start ("12.3" of "%12.3"). It stops at the first other character or at the end of
            // the text, and returns empty when no digit follows.
            string tokenID = string.Empty;
            char loCh;
            while (true)
            {
                if (start >= text.Length)
                    break;
                loCh = text.ToCharArray()[start];
                if (!((loCh >= '0' && loCh <= '9') || (loCh == '.' && Str.CountStrInstances(tokenID, ".") == 0)))
                {
                    break;
                }
                tokenID += loCh.ToString();
                start++;
            }
            return tokenID.TrimEnd('.');
        }

        /// <summary>
        /// GetTSFLD
        /// Reads the custom descriptions held in the TS.FLD file, when it exists.
        /// </summary>
        /// <returns></returns>
        private ReturnCode zzGetTsFLD(cApplication ovApp, cDatabase ovDb)
        {
            var llRetVal = ReturnCode.Successful;
            string slFileName = "";
            string slBuffer = "";

            try
            {
                // A missing system directory or a missing TS.FLD file is not an error. The call
                // succeeds and no descriptions are loaded from the file.
                if (!cApplication.SystemDirectoryExists())
                    return llRetVal;

                slFileName = Files.QualifyPath("Misc\\TS.FLD", cApplication.ApplicationDataDirectory);
                if (!System.IO.File.Exists(slFileName))
                    return llRetVal;

                using (var loFile = new wFile(slFileName))
                {
                    loFile.OpenFile(OpenMode.Binary, OpenAccess.Read, OpenShare.Shared);
                    while (!loFile.IsEndOfFile)
                    {
                        slBuffer = loFile.ReadLine();

                        // The first line that fails to parse stops the read, and its return code
                        // is passed back.
                        llRetVal = GetTSFldEx(slBuffer);

                        if (llRetVal != ReturnCode.Successful)
                            return llRetVal;
                    }
                }

                return llRetVal;
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "slFileName", slFileName, "slBuffer", slBuffer);
            }
        }

        /// <summary>
        /// GetTSFldEx
        /// Parse a line of text data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private ReturnCode GetTSFldEx(string data)
        {
            int ilNumber = 0;
            int ilSize = 0;
            cApplication.Alignment elAlign = default(cApplication.Alignment);
            string slApp = string.Empty;
            string slDesc = string.Empty;
            string slList = string.Empty;
            string slKey = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(data))
                    return ReturnCode.Successful;

                // Each line uses fixed columns: number 0-2, application 4-5, description 7-21,
                // size 27-28, alignment at 33, and the value list from 45 on. A non-empty line
                // shorter than 34 characters throws here. The exception is logged and its return
                // code is returned.
                ilNumber = Cast.ToInt(data.Substring(0, 3).Trim());
                slApp = data.Substring(4, 2);
                slDesc = data.Substring(7, 15).Trim();
                ilSize = Cast.ToInt(data.Substring(27, 2).Trim());
                // Any character other than L or R keeps the default alignment.
                switch (data[33])
                {
                    case 'L':
                        elAlign = cApplication.Alignment.Left;
                        break;
                    case 'R':
                        elAlign = cApplication.Alignment.Right;
                        break;
                }

                var loCustDesc = new cCustomDescription();
                loCustDesc.Initialize(ilSize, elAlign, Convert.ToString(ilNumber), slDesc, slDesc, slApp, this);

                if (data.Length >= 45)
                    slList = data.Substring(45).Trim();

                GetValueList(loCustDesc, slList);

                // When a number appears twice, the first line wins and the later description is
                // freed without being added.
                slKey = "%" + loCustDesc.Number;
                if (this.Exists(slKey))
                    loCustDesc.Free();
                else
                {
                    loCustDesc.CustomDescriptionKey = slKey;
                    this.Add(loCustDesc);
                }

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "data", data, "ilNumber", ilNumber, "ilSize", ilSize, "elAlign", elAlign, "slApp", slApp, "slDesc", slDesc, "slList", slList, "slKey", slKey);
            }
        }

        /// <summary>
        /// GetValueList
        /// Parse a comma separated list: the first value is the default, the rest are added to the value list.
        /// </summary>
        /// <param name="customDescription"></param>
        /// <param name="list"></param>
        private ReturnCode GetValueList(cCustomDescription customDescription, string list)
        {
            try
            {
                bool defaultFound = false;
                string curAscii = "";

                // Commas split the list, and the first piece becomes the default. "A,B,C" gives
                // default A and values B and C. ",B" gives an empty default and value B. Empty
                // pieces between commas are added as empty values.
                foreach (char ch in list.ToCharArray())
                    switch (ch)
                    {
                        case ',':
                            if (defaultFound)
                                customDescription.ValueList.Add(curAscii);
                            else
                            { 
                                customDescription.ValueList.DefaultValue = curAscii;
                                defaultFound = true;
                            }
                            curAscii = string.Empty;
                            break;
                        default:
                            curAscii += ch.ToString();
                            break;
                    }
                // A trailing empty piece is dropped, so "A,B," adds only B, and an empty list sets
                // nothing.
                if (string.IsNullOrEmpty(curAscii))
                    return ReturnCode.Successful;

                if (defaultFound)
                    customDescription.ValueList.Add(curAscii);
                else
                    customDescription.ValueList.DefaultValue = curAscii;

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "list", list);
            }
        }
        #endregion

        #region CDInterface

        private ReturnCode InitializeCustomDesc_Primary(cCustomDescription ovCustomDesc, cApplication.Alignment evAlign, bool bvCapitals, string svDescription, int ivSize)
        {
            ovCustomDesc.Alignment = evAlign;
            ovCustomDesc.Capitals = bvCapitals;
            ovCustomDesc.SetDescription(epCustomDescMode.cdmCustom, svDescription);
            ovCustomDesc.Size = ivSize;
            return ReturnCode.Successful;
        }

        private ReturnCode InitializeCustomDescSection(cCustomDescription customDesc, cApplication.Alignment evAlign, bool capitals, string description, int size, int number, int ivsection, string svSeparator)
        {
            string slSectionKey = string.Empty;
            try
            {
                // A section of size 0 is not added.
                if (size == 0)
                    return ReturnCode.Successful;

                string svDescSection = string.Empty;
                // Description 9 names its sections instead of numbering them. Sections 1 to 3
                // become "Prefix A" to "Prefix C" (64 + 2 gives 'B'), section 4 is "Base", and
                // anything above 4 is "Suffix".
                if (number == 9)
                {
                    if (ivsection <= 3)
                        svDescSection = "Prefix " + ((char)(64 + ivsection)).ToString();
                    else
                        svDescSection = ivsection == 4 ? "Base" : "Suffix";
                }
                else
                    svDescSection = "Section " + ivsection.ToString();

                var ovSection = new cCustomDescSection();
                ovSection.Initialize(customDesc, ivsection, size, description, svDescSection, svSeparator);
                slSectionKey = "%" + customDesc.Number + "." + ivsection;

                Lorrorio.Core.Log.Trace("description", description, "slSectionKey", slSectionKey);
                customDesc.Sections.Add(slSectionKey, ovSection);
                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "evAlign", evAlign, "capitals", capitals, "description", description, "size", size, "number", number, "ivsection", ivsection, "svSeparator", svSeparator, "slSectionKey", slSectionKey);
            }
        }

        /// <summary>
        /// InitializeCustomDesc
        /// Applies a record to an existing custom description: section 0 sets the description itself,
        /// any other section adds a section to it.
        /// </summary>
        /// <param name="ivNumber"></param>
        /// <param name="ivSection"></param>
        /// <param name="svDescription"></param>
        /// <param name="ivSize"></param>
        /// <param name="svSeparator"></param>
        /// <param name="evAlign"></param>
        /// <param name="bvCapitals"></param>
        /// <returns></returns>
        private ReturnCode InitizlizeCustomDesc(int ivNumber, int ivSection, string svDescription, int ivSize, string svSeparator, cApplication.Alignment evAlign, bool bvCapitals)
        {
            try
            {
                // Records only change descriptions that already exist under "%" + number. A record
                // for any other number is ignored and still reports success. This is why both
                // Initialize paths read TS.FLD first.
                string slKey = "%" + Convert.ToString(ivNumber);

                if (!Exists(slKey, out cCustomDescription ovCustomDesc))
                    return ReturnCode.Successful;

                Lorrorio.Core.Log.Trace("slKey", slKey, "bvCapitals", bvCapitals, "evAlign", evAlign, "svDescription", svDescription, "ivSize", ivSize, "ivNumber", ivNumber, "ivSection", ivSection, "svSeparator", svSeparator);

                if (ivSection == 0)
                    return InitializeCustomDesc_Primary(ovCustomDesc, evAlign, bvCapitals, svDescription, ivSize);

                return InitializeCustomDescSection(ovCustomDesc, evAlign, bvCapitals, svDescription, ivSize, ivNumber, ivSection, svSeparator);
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "ivNumber", ivNumber, "ivSection", ivSection, "svDescription", svDescription, "ivSize", ivSize, "svSeparator", svSeparator, "evAlign", evAlign, "bvCapitals", bvCapitals);
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Frees every description but leaves them in the collection.
        /// </summary>
        internal void Free()
        {
            var loEnum = GetEnumerator();

            while (loEnum.MoveNext())
            {
                var loCustDesc = (cCustomDescription)loEnum.Current;
                loCustDesc.Free();
            }
        }

        /// <summary>
        /// Initialize
        /// Reads the custom description records of 40 bytes each from the given file content.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="database"></param>
        /// <param name="file"></param>
        /// <param name="fileContent"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal ReturnCode Initialize(cApplication app, cDatabase database, wFile file, byte[] fileContent, int offset, int count)
        {
            int llIndex = 0;
            cApplication.Alignment elAlign = default(cApplication.Alignment);
            int llRecordLoc = 0;

            try
            {
                // TS.FLD must be loaded before the records, because records only update
                // descriptions it created.
                var llRetVal = zzGetTsFLD(app, database);
                if (llRetVal != ReturnCode.Successful)
                    return llRetVal;

                for (llIndex = 0; llIndex < count; llIndex++)
                {
                    llRecordLoc = offset + llIndex * 40;

                    // Fields sit at fixed offsets within each 40-byte record: number +0, section
                    // +2, description +4 (15 bytes), size +32, separator +34, alignment +35,
                    // capitals +37.
                    var loDesc = new CustomDesc();
                    loDesc.Number = file.ReadInteger(fileContent, llRecordLoc);
                    loDesc.Section = file.ReadInteger(fileContent, llRecordLoc + 2);
                    loDesc.Description = file.ByteArrayToAscii(fileContent, llRecordLoc + 4, 15);
                    loDesc.Filler = fileContent.Skip(llRecordLoc + 19).Take(12).ToArray();
                    loDesc.Size = file.ReadInteger(fileContent, llRecordLoc + 32);
                    loDesc.Separator = file.ReadChar(llRecordLoc + 34);
                    loDesc.Align = file.ReadInteger(fileContent, llRecordLoc + 35);
                    loDesc.Caps = file.ReadInteger(fileContent, llRecordLoc + 37);

                    // Alignment 0 means left, and any other value means right.
                    elAlign = loDesc.Align == 0 ? cApplication.Alignment.Left : cApplication.Alignment.Right;

                    // Description and separator are cut at their null terminator before use.
                    llRetVal = InitizlizeCustomDesc(loDesc.Number, loDesc.Section, Str.TrimNullTerminator(loDesc.Description), loDesc.Size, Str.TrimNullTerminator(Convert.ToString(loDesc.Separator)), elAlign, Cast.ToBool(loDesc.Caps));
                    if (llRetVal != ReturnCode.Successful)
                        return llRetVal;
                }

                // Sections are built only after every record has been applied, since sizes depend
                // on the full set of sections.
                return FixUpObjects();
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "offset", offset, "count", count, "index", llIndex, "align", elAlign, "recordLoc", llRecordLoc);
            }
        }

        /// <summary>
        /// InitializeDb
        /// Reads the custom descriptions from TS.FLD and then applies the records of TS_CTL_RECORD_3.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        internal ReturnCode InitializeDb(cApplication app, cDatabase database)
        {
            string slSQL = string.Empty;

            try
            {
                var llRetVal = zzGetTsFLD(app, database);
                if (llRetVal != ReturnCode.Successful)
                    return llRetVal;

                //Initialize the Set with their variables and custom number to section rules.
                slSQL = "SELECT * FROM TS_CTL_RECORD_3";
                var loData = ((Data.Connection.DbConnectionAbstraction)mConnection).GetDT(slSQL);
                // With no rows, this returns before FixUpObjects, so no sections are built for the
                // TS.FLD descriptions.
                if (DT.NoRecordsExist(loData))
                    return llRetVal;

                foreach (DataRow loRow in loData.Rows)
                {
                    llRetVal = InitializeDbEx(loRow);
                    if (llRetVal != ReturnCode.Successful)
                        return llRetVal;
                }

                // FixUpObjects runs once after all rows, for the same reason as in Initialize.
                return FixUpObjects();
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "slSQL", slSQL);
            }
        }

        private ReturnCode FixUpObjects()
        {
            try
            {
                var loCustEnum = GetEnumerator();

                while (loCustEnum.MoveNext())
                {
                    var loCustDesc = (cCustomDescription)loCustEnum.Current;
                    // Sections are sorted before the size is summed and before any later use of
                    // their order.
                    loCustDesc.Sections.Sort(Cast.ToInt(loCustDesc.Number));

                    // A sectioned size is the sum of the section sizes plus one separator between
                    // each pair. Sections of 3, 4 and 2 give 9 + 2 = 11. A single section leaves
                    // the size and the IsSectioned flag untouched.
                    if (loCustDesc.Sections.Count > 1)
                    {
                        loCustDesc.IsSectioned = true;
                        loCustDesc.Size = 0;

                        foreach (KeyValuePair<string, cCustomDescSection> kvSection in loCustDesc.Sections)
                            loCustDesc.Size += kvSection.Value.Size;

                        loCustDesc.Size += loCustDesc.Sections.Count - 1;
                    }

                    // A description with no sections gets one section 1 that spans its whole size.
                    // This way every description has at least one section.
                    if (loCustDesc.Sections.Count == 0)
                    {
                        var loSection = new cCustomDescSection();
                        loSection.Initialize(loCustDesc, 1, loCustDesc.Size, loCustDesc.GetDescription(epCustomDescMode.cdmCustom), loCustDesc.GetDescription(epCustomDescMode.cdmStandard), "");
                        loCustDesc.Sections.Add("%" + loCustDesc.Number + ".1", loSection);
                    }
                }

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex);
            }
        }

        /// <summary>
        /// InitializeDbEx
        /// Applies one row of TS_CTL_RECORD_3 to the custom descriptions.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private ReturnCode InitializeDbEx(DataRow row)
        {
            bool blCapitals = false;
            string slDesc = string.Empty;
            string slSeparator = string.Empty;
            int llFieldCode = 0;
            int llSection = 0;
            int llSize = 0;
            cApplication.Alignment elAlign = default(cApplication.Alignment);

            try
            {
                // Each row carries field code, section, description, length, separator, alignment
                // flag (true is right) and capitals flag, in the same roles as a binary record.
                llFieldCode = Cast.ToInt(row["FLDCODE"]);
                llSection = Cast.ToInt(row["SECTION"]);
                slDesc = row["CNDESC"].ToString();
                llSize = Cast.ToInt(row["CSLEN"]);
                slSeparator = row["CNPUNCT"].ToString();
                elAlign = Cast.ToBool(row["CNTRJ"]) ? cApplication.Alignment.Right : cApplication.Alignment.Left;
                blCapitals = Cast.ToBool(row["CNTCAP"]);

                return InitizlizeCustomDesc(llFieldCode, llSection, slDesc, llSize, slSeparator, elAlign, blCapitals);
            }
            catch (Exception ex)
            {
                return Lorrorio.Core.Log.Exception(ex, "blCapitals", blCapitals, "llFieldCode", llFieldCode, "llSection", llSection, "llSize", llSize, "elAlign", elAlign, "slDesc", slDesc, "slSeparator", slSeparator);
            }
        }

        #endregion

        public epCustomDescMode Mode { get; set; }

        #region Classes
        private class CustomDesc
        {
            public int Number;
            public int Section;
            public string Description;
            public int Size;
            public char Separator;
            public short Align;
            public short Caps;
            public byte[] Filler = new byte[12];
        }
        #endregion

    }

}
