/*
 * Builds a collection of file locations, one per short file-type code, each with a path, an
 * ask-for-name flag and a description. Both entry points first call GetTSNamFile, which reads
 * TS.NAM lines from the application data directory and then adds eight default types that are
 * still absent. Initialize then merges fixed-width records from a byte buffer, and InitializeDb
 * merges rows of TS_CTL_RECORD_1. For a type code already present, these later sources call
 * Initialize on the existing entry instead of adding another one.
 */
using System;
using System.Data;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Data;
using Lorrorio.Core.Utility;
using Lorrorio.Data.Connection;

namespace Lorrorio.Paris
{
    /// <summary> 
    /// Описание файловых хранилищ для сохранения данных, вывода на печать и пр.
    /// </summary>
    public class cFileLocations : SimpleCollection<cFileLocation>
    {
        /// <summary>
        /// Read only by InitializeDb; the binary path and TS.NAM loading never touch it.
        /// </summary>
        private wAdodbConnection mConnection ;
        internal cFileLocations(wAdodbConnection connection) { this.mConnection = connection; }

        /// <summary>
        /// Calls Free on every entry but does not remove the entries from the collection.
        /// </summary>
        internal void Free()
        {
            if (this== null )
                return;

            foreach (cFileLocation aoItem in this)
                aoItem.Free();
        }

        /// <summary>
        /// Expects ivCount records of 264 bytes each, starting at lvOffset in fileContent. The
        /// first failing record stops the loop, and entries merged before it stay in the
        /// collection. With ivCount of zero or less, only TS.NAM and the defaults are loaded.
        /// </summary>
        internal ReturnCode Initialize(cApplication ovApp, cDatabase ovDb, wFile file, byte[] fileContent, int lvOffset, int ivCount)
        {
            try
            {
                ReturnCode iRC = GetTSNamFile(ovApp, ovDb);
                if (iRC != ReturnCode.Success) return iRC;

                for (int lvIndex = 0; lvIndex <= ivCount - 1; lvIndex++)
                {
                    iRC = GetRecord(file, fileContent, lvOffset, lvIndex);
                    if (iRC != ReturnCode.Success) return iRC;
                }

                return iRC;
            }
            catch (System.Exception e)
            {
                return Log.Exception(e, "lvOffset", lvOffset, "ivCount", ivCount);
            }
        }

        internal ReturnCode InitializeDb(cApplication app, cDatabase db)
        {
            // Kept outside the try so the catch can log the query text.
            string isql = "SELECT * FROM TS_CTL_RECORD_1";

            try
            {
                ReturnCode iRC = GetTSNamFile(app, db);
                if (iRC != ReturnCode.Success) return iRC;

                DataTable lDT = mConnection.GetDT(isql);
                // An empty table is not an error; iRC still holds the Success returned by
                // GetTSNamFile.
                if (DT.NoRecordsExist(lDT)) return iRC;
                foreach (DataRow lDR in lDT.Rows)
                {
                    // Rows are applied in table order, and the first failing row ends the loop
                    // with its code.
                    iRC = InitializeDbEx(lDR, db);
                    if (iRC != ReturnCode.Success) return iRC;
                }


                return iRC;
            }
            catch (System.Exception e)
            {
                return Lorrorio.Core.Log.Exception(e, "sql", isql);
            }
        }

        /// <summary>
        /// Logs and rethrows, so the caller's catch turns the first failure into a return code and
        /// skips the remaining defaults.
        /// </summary>
        private void AddIfMissing(string svExtension, string svDescription, bool bvNamed, string svPath)
        {
            try
            {
                if (Exists(svExtension)) return;
                var cFileLocation = new cFileLocation();
                cFileLocation.Extension = svExtension;
                cFileLocation.Initialize(bvNamed, svPath, svDescription);
                this.Add(cFileLocation);
            }
            catch (System.Exception e)
            {
                Log.Exception(e, "svExtension", svExtension, "svDescription", svDescription, "bvNamed", bvNamed, "svPath", svPath);
                throw;
            }
        }

        private ReturnCode AddMissingFileTypes(cDatabase ovDb)
        {
            try
            {
                // All defaults use the database path, and FSS is the only one without the
                // ask-for-name flag. A type already loaded from TS.NAM keeps its own settings
                // because AddIfMissing skips it.
                AddIfMissing("FSS", "FS Statement-group", false, ovDb.Path);
                AddIfMissing("PRN", "Printouts", true, ovDb.Path);
                AddIfMissing("MAC", "Macros", true, ovDb.Path);
                AddIfMissing("RPT", "Reports", true, ovDb.Path);
                AddIfMissing("LOG", "Log files", true, ovDb.Path);
                AddIfMissing("~AT", "Attachments", true, ovDb.Path);
                AddIfMissing("TSI", "Imports", true, ovDb.Path);
                AddIfMissing("TXT", "Text files", true, ovDb.Path);
                return ReturnCode.Success;
            }
            catch (System.Exception e)
            {
                return Lorrorio.Core.Log.Exception(e);
            }
        }

        private ReturnCode GetRecord(wFile file, byte[] fileContent, int lvOffset, int ivIndex)
        {
            try
            {
                // Records are 264 bytes apart. For example, with lvOffset 10 and ivIndex 2, lvIdx
                // is 538: the extension is read as 3 bytes from 537, the flag is read at 543, and
                // the 255-byte path is read from 545.
                int lvIdx = lvOffset + (ivIndex * 264);
                string lsFileExt = file.ByteArrayToAscii(fileContent, lvIdx - 1, 3);
                var lbAskName = Cast.ToBool(file.ReadInteger(fileContent, lvIdx + 5));
                string lsPath = file.ByteArrayToAscii(fileContent, lvIdx + 7, 255);

                cFileLocation loFileLocation;
                // An existing entry is re-initialized in place with an empty description rather
                // than duplicated.
                if (!Exists(lsFileExt, out loFileLocation))
                {
                    loFileLocation = new cFileLocation();
                    loFileLocation.Extension = lsFileExt;
                    this.Add(loFileLocation);
                }
                loFileLocation.Initialize(lbAskName, lsPath, "");

                return ReturnCode.Success;
            }
            catch (System.Exception e)
            {
                return Lorrorio.Core.Log.Exception(e, "lvOffset", lvOffset, "ivIndex", ivIndex);
            }
        }

        private ReturnCode GetTSNamFile(cApplication ovApp, cDatabase ovDb)
        {
            string slFileName = string.Empty;

            try
            {
                // A missing system directory or a missing TS.NAM is not an error; only the defaults
                // are added then.
                if (!cApplication.SystemDirectoryExists()) return AddMissingFileTypes(ovDb);

                // The relative name is resolved against the application data directory on the next
                // line.
                slFileName = @"Misc\TS.NAM";
                slFileName = Files.QualifyPath(slFileName, cApplication.ApplicationDataDirectory);
                if (!System.IO.File.Exists(slFileName)) return AddMissingFileTypes(ovDb);

                using (var wFile = new wFile(slFileName))
                {
                    wFile.OpenFile();
                    // Every line is parsed, and a failing line returns at once, so no defaults are
                    // added in that case.
                    while (wFile.IsEndOfFile == false)
                    {
                        string buffer = wFile.ReadLine();
                        ReturnCode iRC = GetTSNamFileEx(buffer, ovDb, ovApp);
                        if (iRC != ReturnCode.Success) return iRC;
                    }
                }



                // Defaults are added only after the file is read, so types defined in TS.NAM take
                // precedence over them.
                return AddMissingFileTypes(ovDb);
            }
            catch (System.Exception e)
            {
                return Lorrorio.Core.Log.Exception(e, "slFileName", slFileName);
            }
        }

        /// <summary>
        /// Parses one TS.NAM line made of space-separated tokens that may be quoted. Token 1 is the
        /// type code and token 2 the description. The stored description is the first two letters
        /// of the code plus the second token passed through Str.UCaseFirst, so "rpt" gives the
        /// prefix "RP ". A code shorter than two characters makes Substring throw, and the error is
        /// logged and returned as a code.
        /// </summary>
        private ReturnCode GetTSNamFileEx(string buffer, cDatabase ovDb, cApplication ovApp)
        {
            var blNamed = false;
            int iliName = 0;
            string slExt = string.Empty;
            string slDesc = string.Empty;
            string slName = string.Empty;

            try
            {
                var loFileLocation = new cFileLocation();
                slExt = Str.ExtractStrList(buffer, 1, " ", "\"").ToUpper();
                slDesc = Str.ExtractStrList(buffer, 2, " ", "\"");
                slDesc = slExt.Substring(0, 2).ToUpper() + " " + Str.UCaseFirst(slDesc);

                string slPath = ovDb.Path;
                var liCount = Str.CountStrList(buffer, " ");

                // Tokens from position 3 onward carry names and keywords.
                if (liCount > 2)
                {
                    iliName = 3;
                    while (iliName <= liCount)
                    {
                        slName = Str.ExtractStrList(buffer, iliName, " ", "\"");
                        // A token whose uppercase form differs contains lowercase letters and is
                        // stored as a name under a new GUID key. All-caps tokens, and tokens with
                        // no letters, go to the keyword switch, where anything other than NAMED or
                        // GLOBAL is ignored.
                        if (slName.ToUpper() != slName)
                        {
                            loFileLocation.Names.Add(new System.Collections.Generic.KeyValuePair<string, string>(System.Guid.NewGuid().ToString(), slName));
                        }
                        else
                        {
                            switch (slName.ToUpper())
                            {
                                case "NAMED":
                                    blNamed = true;
                                    break;
                                case "GLOBAL":
                                    // GLOBAL replaces the database path with the Global folder
                                    // under the application data directory.
                                    slPath = Files.QualifyPath("Global", cApplication.ApplicationDataDirectory);

                                    break;
                            }
                        }

                        iliName += 1;
                    }
                }

                loFileLocation.Extension = slExt;
                loFileLocation.Initialize(blNamed, slPath, slDesc);
                // Added without an Exists check, so an extension repeated in TS.NAM produces two
                // entries.
                Add(loFileLocation);
                return ReturnCode.Success;
            }
            catch (System.Exception e)
            {
                return Lorrorio.Core.Log.Exception(e, "blNamed", blNamed, "iliName", iliName, "buffer", buffer, "slExt", slExt, "slDesc", slDesc, "slName", slName);
            }
        }

        /// <summary> 
        /// Внутренняя инициализация.
        /// </summary> 
        private ReturnCode InitializeDbEx(DataRow row, cDatabase ovDb)
        {
            var blAskName = false;
            string slFileType = string.Empty;
            string slPath = string.Empty;

            try
            {
                // Uppercased so it matches entries created from TS.NAM and the defaults.
                slFileType = Convert.ToString(row["FILEABR"]).ToUpper();
                cFileLocation loFileLocation;
                if (!Exists(slFileType, out loFileLocation))
                {
                    loFileLocation = new cFileLocation();
                    loFileLocation.Extension = slFileType;
                    this.Add(loFileLocation);

                }

                blAskName = Cast.ToBool(row["ASKNAME"]);
                slPath = Convert.ToString(row["DATAPTH"]);
                // An empty or blank DATAPTH falls back to the database path. Convert.ToString
                // turns DBNull into an empty string, so a null column also takes this branch.
                if (string.IsNullOrWhiteSpace(slPath)) slPath = ovDb.Path;
                loFileLocation.Initialize(blAskName, slPath, "");
                return ReturnCode.Success;
            }
            catch (System.Exception e)
            {
                return Lorrorio.Core.Log.Exception(e, "blAskName", blAskName, "slFileType", slFileType, "slPath", slPath);
            }
        }
    }
}
