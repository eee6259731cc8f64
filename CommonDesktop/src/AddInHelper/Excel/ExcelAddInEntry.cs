/*
 * Describes one Excel add-in file by its path and tracks a pending change to whether it is loaded.
 * The constructor stores the load state twice: Loaded can change later while the original value
 * stays fixed. Status compares the two, reporting Load or Unload for a pending change and Loaded
 * or Unloaded when nothing changed, but Missing first if the file is not on disk. Caption falls
 * back from an explicit caption, to fixed names for the known add-ins matched through the
 * upper-cased file-name Key, to the file name without its extension.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Coreless;
using Lorrorio.Coreless.CompanyInfo.Assemblies;
using System.IO;
namespace Lorrorio.AddInHelper.Excel
{
    public class ExcelAddInEntry
    {
        public string DisabledKey { get; set; } = "";

        public ExcelAddInEntry(string fullPath, bool isLoaded, int sequence = 0, string caption = "")
        {
            FullPath = fullPath;
            mLoaded = isLoaded;
            // Kept unchanged after construction so that toggling Loaded back to its first value
            // clears the pending change.
            mOriginallyLoaded = mLoaded;
            mSequence = sequence;
            mCaption = caption;
        }

        public bool Loaded
        {
            get { return mLoaded; }
            set
            {
                if (mLoaded == value)
                    return;

                mLoaded = value;
            }
        }

        private bool mLoaded, mOriginallyLoaded;

        public int Sequence
        {
            get { return mSequence; }
            set
            {
                if (mSequence == value)
                    return;

                mSequence = value;
                Log.Trace(FullPath, "mSequence", mSequence);
            }
        }
        private int mSequence;

        public string Caption
        {
            get 
            {
                // The constructor's default empty caption means none was given; a null caption
                // passes this test and is returned as null.
                if (mCaption != "")
                    return mCaption;
                else if (Key == Event1AddIns.ExcelQueryTableFix.ToUpper())
                    return "Excel 2016 QueryTable Fix";
                else if (Key == Event1AddIns.LibertyReports.ToUpper())
                    return AppRootAssemblies.LR.AppName;
                else if (Key == Event1AddIns.OfficeConnectorQueryWrite.ToUpper())
                    return "Office Connector Query & Write";
                else if (Key == Event1AddIns.OfficeConnectorImport.ToUpper())
                    return "Office Connector Import";
                else return Name;
            }
        }

        private string mCaption;


        public bool Exists
        {
            get { return File.Exists(FullPath); }
        }

        public string Name { get { return Path.GetFileNameWithoutExtension(FullPath); } }
        public string Key { get { return Path.GetFileName(FullPath).ToUpper(); } }
        public string FullPath { get; private set; }

        public ExcelAddinStatus Status
        {
            get 
            {
                // Example: a file loaded at construction and then set to Loaded = false reports
                // Unload; setting it back to true reports Loaded again.
                if (!Exists)
                    return ExcelAddinStatus.Missing;
                else if (Loaded)
                {
                    if (mOriginallyLoaded)
                        return ExcelAddinStatus.Loaded;
                    else
                        return ExcelAddinStatus.Load;
                }
                else
                {
                    if (mOriginallyLoaded)
                        return ExcelAddinStatus.Unload;
                    else
                        return ExcelAddinStatus.Unloaded;
                }
            }
        }

        /// <summary>
        /// Any non-empty DisabledKey, including whitespace, counts as disabled; the default empty
        /// string means enabled.
        /// </summary>
        public bool Disabled { get { return DisabledKey != ""; } }
        
        public enum ExcelAddinStatus { Unloaded, Loaded, Missing, Unload, Load };

        /// <summary>
        /// Four pairs, each name string followed by its value, with Status computed at the moment
        /// of the call.
        /// </summary>
        public object[] MemberState
        {
            get 
            {
                return new object[]
                {
                    "Name", Name,
                    "FullPath", FullPath,
                    "Loaded", Loaded,
                    "Status", Status,
                };
            }
        }
    }
}
