/*
 * Reads Excel's per-user add-in registration from the registry into a sorted in-memory list, lets
 * callers change it, and writes it back. Construction builds the Options, Add-in Manager and
 * Resiliency\DisabledItems key paths from the installed Excel version. It then reads, in order,
 * loaded add-ins (the OPEN values), unloaded ones, standard add-ins found on disk, and disabled
 * items. Changes made through EnsureLoad, Add or Remove stay in memory until Resequence numbers
 * the loaded entries and Update rewrites the registry. The static Prepare and Uninstall methods
 * run that read, change, resequence and write cycle on a new instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrorio.Common.Desktop;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Coreless;
using Lorrorio.Coreless.CompanyInfo;
using Microsoft.Win32;

namespace Lorrorio.AddInHelper.Excel
{
    public class ExcelAddInCollection
    {

        /// <summary>
        /// Prefix of the Options value names that list loaded add-ins: sequence 1 is stored as
        /// OPEN, sequence 2 as OPEN1, sequence 3 as OPEN2, and so on.
        /// </summary>
        private const string OpenKey = "OPEN";

        /// <summary>
        /// Static, so Prepare does its work at most once per process; it is set only after Update
        /// returns.
        /// </summary>
        private static bool bmAddInsPrepared = false;
        private string mOptionsKey;
        private string mAddInManagerKey;
        private string mDisabledAddInsKey;
        /// <summary>
        /// Lookups uppercase the name before searching, and the integer indexer and resequencing
        /// follow the list's sorted key order.
        /// </summary>
        private SortedList<string, ExcelAddInEntry> mList;
        /// <summary>
        /// Every iRegistry read and write goes through this view; Refresh(RegistryView) replaces
        /// it.
        /// </summary>
        private RegistryView View;

        public ExcelAddInCollection(RegistryView view)
        {
            View = view;
            // ExcelVersion reads the third dot-separated part of the CurVer value, so a value of
            // Excel.Application.16 gives 16, formatted here as "16.0"; a missing or short value
            // gives "0.0".
            var excelKey = Reg.MakeKey("SOFTWARE", "Microsoft", "Office", ExcelVersion().ToString("#0.0"), "Excel");
            mOptionsKey = Reg.MakeKey(excelKey, "Options");
            mAddInManagerKey = Reg.MakeKey(excelKey, "Add-in Manager");
            mDisabledAddInsKey = Reg.MakeKey(excelKey, "Resiliency", "DisabledItems");
            // Refresh catches and logs read failures, so construction still succeeds with whatever
            // entries were read before the failure.
            Refresh();
        }

        internal static void Prepare()
        {
            Prepare(RegistryView.Default, App.Family);
        }

        internal static void Prepare(string appFamily)
        {
            Prepare(RegistryView.Default, appFamily);

        }

        static void Prepare(RegistryView view, string appFamily)
        {
            // If EnsureLoad throws for an unknown family, the flag stays false and a later call
            // tries again.
            if (bmAddInsPrepared) return;
            Log.Trace("Preparing Excel Add-ins", "view", view);
            var addInList = new ExcelAddInCollection(view);
            addInList.EnsureLoad(appFamily);
            // Resequence must run before Update, because zzSaveLoadedAddIns places each loaded
            // entry in an array slot taken from its Sequence.
            addInList.Resequence();
            addInList.Update();
            bmAddInsPrepared = true;
        }

        public static void Uninstall(string[] addIns)
        {
            Uninstall(addIns, RegistryView.Default);
        }
        public static void Uninstall(string[] targetAddIns, RegistryView view)
        {
            ExcelAddInCollection addIns = new ExcelAddInCollection(view);
            // Names not in the collection are skipped. Removed loaded entries lose their OPEN
            // values when Update rewrites Options, and removed unloaded ones are cleared from
            // Add-in Manager by zzDeleteRefsToOldUnloadedAddIns.
            foreach (var item in targetAddIns) RemoveExcelAddIn(item, addIns);
            addIns.Resequence();
            addIns.Update();
        }

        static void RemoveExcelAddIn(string addIn, ExcelAddInCollection addIns)
        {
            if (!addIns.Exists(addIn)) return;
            addIns.Remove(addIn);

            Log.Information(addIn);

        }

        public ExcelAddInEntry Add(string fullPath, bool isLoaded = true, string caption = "")
        {
            try
            {
                // The entry starts with sequence 0 and gets a real one only from Resequence. A
                // duplicate key makes SortedList.Add throw; the exception is logged and rethrown.
                var addin = new ExcelAddInEntry(fullPath, false, 0, caption);
                addin.Loaded = isLoaded;
                mList.Add(addin.Key, addin);
                return addin;
            }
            catch (Exception e)
            {
                Log.Exception(e, "fullPath", fullPath, "isLoaded", isLoaded);
                throw e;
            }
        }

        public int Count
        {
            get { return mList.Count; }
        }
        public bool Exists(string addInName)
        {
            // Keys are matched in upper case, so "lr.xla" and "LR.xla" find the same entry.
            return mList.ContainsKey((addInName.ToUpper()));
        }

        public bool Exists(string addInName, out ExcelAddInEntry addIn)
        {
            if (Exists(addInName))
            {
                addIn = this[addInName];
                return true;
            }
            else
            {
                addIn = null;
                return false;
            }
        }

        /// <summary>
        /// Linear scan comparing full paths without regard to case; the first match in sorted key
        /// order is returned.
        /// </summary>
        public bool FindByPath(string addInPath, out ExcelAddInEntry addIn)
        {
            foreach (var item in mList)
            {
                if (item.Value.FullPath.ToUpper() == addInPath.ToUpper())
                {
                    addIn = item.Value;
                    return true;
                }
            }
            addIn = null;
            return false;
        }

        public void Remove(int index)
        {
            try
            {
                // The index is a position in sorted key order, not a load sequence.
                mList.RemoveAt(index);
            }
            catch (Exception e)
            {
                Log.Exception(e, "index", index);
                throw e;
            }
        }

        public void Remove(string addInKey)
        {
            try
            {
                mList.Remove((addInKey.ToUpper()));
            }
            catch (Exception e)
            {
                Log.Exception(e, "addInKey", addInKey);
                throw e;
            }
        }

        public ExcelAddInEntry this[int index]
        {
            get
            {
                try
                {
                    return (ExcelAddInEntry)mList.Values[index];
                }
                catch (Exception e)
                {
                    Log.Exception(e, "index", index);
                    throw e;
                }
            }
        }

        public ExcelAddInEntry this[string addInKey]
        {
            get
            {
                try
                {
                    // An absent key makes SortedList throw KeyNotFoundException, which is logged
                    // and rethrown; use Exists first to avoid it.
                    return (ExcelAddInEntry)mList[addInKey.ToUpper()];
                }
                catch (Exception e)
                {
                    Log.Exception(e, "addInKey", addInKey);
                    throw e;
                }
            }
        }

        void EnsureLoad(string familyId)
        {
            // Only marks entries in memory; Update must run afterwards to persist the change. An
            // unknown family ID is logged and thrown.
            switch (familyId)
            {
                case "OC2":
                    zzEnsureAddInSetToLoad("OfficeConnector.xla");
                    zzEnsureAddInSetToLoad("OfficeConnectorImport.xla");
                    break;
                case "LR":
                    zzEnsureAddInSetToLoad("LR.xla");
                    zzEnsureLRRibbonEnabled();
                    break;
                default:
                    var exc = new UnrecognizedIdentifierException("Unexpected family ID: " + familyId);
                    Log.Exception(exc, "familyId", familyId);
                    throw exc;
            }
        }

        void zzEnsureLRRibbonEnabled()
        {
            try
            {
                // Resolves the ribbon's ProgID to its CLSID; if any step finds nothing, the method
                // returns without changing anything.
                var lrRibbonClsid = Reg.GetValue(RegistryHive.ClassesRoot, @"e1LRRibbon.AddInModule\CLSID", "");
                if (lrRibbonClsid == "") return;
                // Takes the default value of the CLSID's InprocServer32 key under the 32-bit node,
                // which is then matched against add-in full paths.
                var lrRibbonLibPath = Reg.GetValue(RegistryHive.ClassesRoot, @"Wow6432Node\CLSID\" + lrRibbonClsid + @"\InprocServer32", "");
                if (lrRibbonLibPath == "") return;
                ExcelAddInEntry lrRibbonAddInEntry;
                if (!FindByPath(lrRibbonLibPath, out lrRibbonAddInEntry)) return;
                if (!lrRibbonAddInEntry.Disabled) return;
                // Deleting the Resiliency value is what re-enables the add-in in Excel; this
                // happens immediately, not at Update.
                Reg.DeleteValue(RegistryHive.CurrentUser, mDisabledAddInsKey, lrRibbonAddInEntry.DisabledKey);
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so EnsureLoad continues.
                Log.Exception(e);
            }
        }

        void zzEnsureAddInSetToLoad(string addInName)
        {
            ExcelAddInEntry addIn = null;
            if (!Exists(addInName, out addIn))
            {
                Log.Trace("Skipping missing add-in", "addInName", addInName);
            }
            else
            {
                if (addIn.Disabled)
                {
                    Log.Trace("Enabling disabled add-in", "addInName", addInName);
                    // The registry change takes effect immediately, and DisabledKey is cleared so
                    // the in-memory entry matches it.
                    Reg.DeleteValue(RegistryHive.CurrentUser, mDisabledAddInsKey, addIn.DisabledKey);
                    addIn.DisabledKey = "";
                }
                if (addIn.Loaded)
                {
                    Log.Trace("Add-In already set to load", "addInName", addInName);
                }
                else
                {
                    Log.Trace("Marking add-in as Loaded", "addInName", addInName);
                    // Only in memory; Resequence gives it a sequence and Update writes its OPEN
                    // value.
                    addIn.Loaded = true;
                }
            }
        }

        public void Update()
        {
            Log.Trace("Updating the add-ins collection");
            try
            {
                // Update writes nothing when a fresh read of the registry already matches this
                // collection.
                if (!zzRequiresUpdating()) return;
                // Every OPEN value is deleted before the loaded list is rewritten, so values for
                // positions beyond the new count (for example OPEN4 after shrinking to three
                // add-ins) do not remain.
                zzDeleteRefsToLoadedAddIns();
                zzSaveLoadedAddIns();
                zzSaveUnloadedAddIns();
                // Runs after zzSaveUnloadedAddIns and removes Add-in Manager values for add-ins
                // that are now loaded or no longer in the collection.
                zzDeleteRefsToOldUnloadedAddIns();
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        void Refresh()
        {
            try
            {
                mList = new SortedList<string, ExcelAddInEntry>();
                // On failure the list keeps the entries read so far.
                Refresh(View);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        void Refresh(RegistryView registryView)
        {
            View = registryView;
            zzReadLoadedAddIns();
            zzReadUnloadedAddIns();
            // Standard add-ins already listed are left as they are; those found only on disk are
            // added as loaded.
            zzLoadStandardAddIns();
            // Runs last, because it matches disabled items by path against entries read above;
            // unmatched items are added as unloaded entries that carry their caption.
            zzReadDisabledAddIns();
        }

        void Resequence()
        {
            try
            {
                zzResequence();
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        public bool IsAddInLoaded(string addInKey)
        {
            if (!Exists(addInKey)) return false;
            // Returns false rather than throwing for an unknown key.
            return this[addInKey.ToUpper()].Loaded;
        }

        public int ExcelVersion()
        {
            var ver = Reg.GetValue(RegistryHive.ClassesRoot, @"Excel.Application\CurVer");
            if (ver.Trim() == "") return 0;
            var splits = ver.Split('.');
            if (splits.Count() < 3) return 0;
            // Cast.ToInt turns the third part into the major version; for example,
            // "Excel.Application.16" splits into three parts and gives 16.
            return Cast.ToInt(splits[2]);
        }

        void zzResequence()
        {
            Log.Trace();
            // Loaded entries are numbered 1, 2, 3 and so on in sorted key order and unloaded ones
            // get 0. The QueryTable fix is skipped and numbered last: with A, B and the fix
            // loaded, A=1, B=2, and the fix gets 3.
            int seq = 1;
            for (int i = 0; i < mList.Count; i++)
            {
                if (this[i].Loaded)
                {
                    if (this[i].Key.ToUpper() != "Excel 2016 QueryTable Fix.xlam".ToUpper())
                    {
                        this[i].Sequence = seq;
                        seq += 1;
                    }
                }
                else this[i].Sequence = 0;
            }
            zzAssignQTFSequence(seq);
        }

        void zzAssignQTFSequence(int sequence)
        {
            if (!Exists("Excel 2016 QueryTable Fix.xlam")) return;
            // The fix is placed last and forced loaded only when it is listed and one of these
            // add-ins, itself included, is loaded; otherwise its sequence is left unchanged.
            if (!zzIsAnyLoaded(new string[] {"OfficeConnector.xla", "OfficeConnectorImport.xla", "LR.xla", "Excel 2016 QueryTable Fix.xlam" })) return;
            var qtf = this["Excel 2016 QueryTable Fix.xlam"];
            qtf.Loaded = true;
            qtf.Sequence = sequence;

        }

        void zzSaveLoadedAddIns()
        {
            // Assumes the loaded entries hold sequences 1 to n with no gaps or repeats, as
            // zzResequence assigns them; any other value would leave a slot empty or fall outside
            // the array.
            var loadedAddIns = new ExcelAddInEntry[zzCountLoadedAddIns()];
            foreach (var item in mList)
            {
                if (item.Value.Loaded) loadedAddIns[item.Value.Sequence - 1] = item.Value;
            }
            for (int i = 0; i < loadedAddIns.Count(); i++) SaveLoadedAddIn(loadedAddIns[i]);
        }

        int zzCountLoadedAddIns()
        {
            int result = 0;
            foreach (var item in mList)
            {
                if (item.Value.Loaded) result++;
            }
            return result;
        }

        void SaveLoadedAddIn(ExcelAddInEntry addIn)
        {
            string valueName = "", regValue = "";
            try
            {
                // The "#" format gives an empty string for zero, so sequence 1 becomes OPEN and
                // sequence 3 becomes OPEN2, which zzIsAddInValue reads back as 0 and 2 and
                // zzReadLoadedAddInsEx turns into 1 and 3.
                valueName = OpenKey + (addIn.Sequence - 1).ToString("#");
                regValue = Str.Quote(addIn.FullPath, "\"");
                // An unchanged value is not written again.
                if (Reg.GetValue(RegistryHive.CurrentUser, mOptionsKey, valueName) == regValue) return;
                Log.Trace(addIn.FullPath, "valueName", valueName, "mOptionsKey", mOptionsKey);
                iRegistry.SetValue(View, RegistryHive.CurrentUser, mOptionsKey, valueName, Str.Quote(addIn.FullPath, "\""));
            }
            catch (Exception e)
            {
                Log.Exception(e, "valueName", valueName, "regValue", regValue, "addIn", addIn);
            }
        }

        void zzSaveUnloadedAddIns()
        {
            foreach (var item in mList)
            {
                if (item.Value.Loaded) continue;
                // The value name is the add-in's full path with empty data.
                iRegistry.SetValue(View, RegistryHive.CurrentUser, mAddInManagerKey, item.Value.FullPath, "");
            }
        }

        void zzDeleteRefsToLoadedAddIns()
        {
            try
            {
                var valueNames = GetRegistryValues(mOptionsKey);
                for (int i = 0; i < valueNames.Count(); i++) zzDeleteRefToLoadedAddIn(valueNames[i]);
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw e;
            }
        }

        void zzDeleteRefToLoadedAddIn(string valueName)
        {
            try
            {
                // Only OPEN values are removed; other Options values are left alone.
                if (!zzIsAddInValue(valueName)) return;
                Log.Trace("mOptionsKey", mOptionsKey, "valueName", valueName);
                Reg.DeleteValue(RegistryHive.CurrentUser, mOptionsKey, valueName);
            }
            catch (Exception e)
            {
                Log.Exception(e, "valueName", valueName);
                throw e;
            }
        }

        void zzDeleteRefsToOldUnloadedAddIns()
        {
            try
            {
                var items = GetRegistryValues(mAddInManagerKey);
                for (int i = 0; i < items.Count(); i++)
                {
                    // Each value name is a full path; a temporary entry is built only to get its
                    // key.
                    var addIn = new ExcelAddInEntry(items[i], false, 0, "");
                    if (IsAddInLoaded(addIn.Key) || !Exists(addIn.Key))
                        Reg.DeleteValue(RegistryHive.CurrentUser, mAddInManagerKey, items[i]);
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw e;
            }
        }

        bool zzIsAnyLoaded(string[] nameList)
        {
            for (int i = 0; i < nameList.Count(); i++)
            {
                if (IsAddInLoaded(nameList[i])) return true;
            }
            return false;
        }

        /// <summary>
        /// Compares against a fresh read of the registry. An entry found on only one side counts
        /// as a change.
        /// </summary>
        bool zzRequiresUpdating()
        {
            // The constructor reads the registry again, so this compares against what Update last
            // wrote or what Excel saved.
            var savedList = new ExcelAddInCollection(View);
            // One more entry there is an add-in removed from this collection.
            if (savedList.Count != Count) return true;
            foreach (var kvp in mList)
            {
                ExcelAddInEntry addIn;
                if (!savedList.Exists(kvp.Value.Key, out addIn)) return true;
                if (addIn.Loaded != kvp.Value.Loaded) return true;
                if (addIn.Sequence != kvp.Value.Sequence) return true;
            }
            return false;
        }

        void zzReadLoadedAddIns()
        {
            try
            {
                var valueNames = GetRegistryValues(mOptionsKey);
                for (int i = 0; i < valueNames.Count(); i++) zzReadLoadedAddInsEx(valueNames[i]);
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw e;
            }
        }

        void zzReadLoadedAddInsEx(string valueName)
        {
            try
            {
                int sequence = 0;
                // Value names that are not OPEN followed by an optional number are ignored.
                if (!zzIsAddInValue(valueName, ref sequence)) return;
                var addInFullPath = Str.UnQuote(Reg.GetValue(RegistryHive.CurrentUser, mOptionsKey, valueName));
                // The stored number is one less than the sequence, so OPEN gives 1 and OPEN2 gives
                // 3.
                var addIn = new ExcelAddInEntry(addInFullPath, true, sequence + 1, "");
                // If two OPEN values name the same add-in, the one read first is kept.
                if (Exists(addIn.Key)) return;
                mList.Add(addIn.Key, addIn);
            }
            catch (Exception e)
            {
                Log.Exception(e, "valueName", valueName);
                throw e;
            }
        }

        void zzReadUnloadedAddIns()
        {
            try
            {
                var items = GetRegistryValues(mAddInManagerKey);
                for (int i = 0; i < items.Count(); i++)
                {
                    var addIn = new ExcelAddInEntry(items[i], false, 0, "");
                    // An add-in already read as loaded keeps its loaded entry.
                    if (Exists(addIn.Key)) continue;
                    mList.Add(addIn.Key, addIn);
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }


        void zzReadDisabledAddIns()
        {
            try
            {
                var fileNames = GetRegistryValues(mDisabledAddInsKey);
                Log.Trace(string.Format("Found {0} disabled add-ins", fileNames?.Length), "View", View);
                for (int i = 0; i < fileNames.Count(); i++)
                {
                    // A missing value comes back as an empty array, which yields an empty name and
                    // is skipped.
                    var value = iRegistry.GetValue(View, RegistryHive.CurrentUser, mDisabledAddInsKey, fileNames[i], new byte[] { });
                    string caption;
                    var addInName = zzExtractDisabledAddInName(value, out caption);
                    if (addInName != "")
                    {
                        Log.Trace(caption, "addInName", addInName);
                        ExcelAddInEntry addIn;
                        // A disabled item with no matching path is added as unloaded, so it still
                        // appears in the collection.
                        if (!FindByPath(addInName, out addIn)) addIn = Add(addInName, false, caption);
                        addIn.DisabledKey = fileNames[i];
                    }
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        string zzExtractDisabledAddInName(byte[] data, out string caption)
        {
            // Data of 12 bytes or fewer has no name; both results are empty.
            if (data.Count() <= 12)
            {
                caption = "";
                return "";
            }
            var sb = new StringBuilder();
            // From offset 12, every second byte is read as one character, and the last two bytes
            // are left out; with 20 bytes, offsets 12, 14 and 16 are read.
            int i = 12;
            do
            {
                sb.Append((char)data[i]);
                i = i + 2;
            } while (i < data.Count() - 2);
            // The decoded text holds the path, a null character, then the caption; without a null
            // character, the caption is empty.
            var split = sb.ToString().Split(new char[] { '\0' });
            if (split.Count() > 1) caption = split[1]; else caption = "";
            return split[0];
        }

        bool zzIsAddInValue(string valueName)
        {
            int seq = 0;
            return zzIsAddInValue(valueName, ref seq);
        }

        bool zzIsAddInValue(string valueName, ref int sequence)
        {
            // The check is case-sensitive. "OPEN" gives 0, "OPEN7" gives 7, and "OPE" or "OPENX"
            // are rejected.
            if (valueName.Length < 4) return false;
            if (valueName.Substring(0, 4) != OpenKey) return false;
            sequence = 0;
            if (valueName != OpenKey)
            {
                var sequenceString = valueName.Substring(4);
                int val = 0;
                if (!int.TryParse(sequenceString, out val)) return false;
                sequence = val;
            }
            return true;
        }

        void zzLoadStandardAddIns()
        {
            zzLoadStandardAddIn("Office Connector", "OfficeConnector.xla");
            zzLoadStandardAddIn("Office Connector Import", "OfficeConnectorImport.xla");
            zzLoadStandardAddIn("Liberty Reports", "LR.xla");
            zzLoadStandardAddIn("Common", "Excel 2016 QueryTable Fix.xlam");
        }

        void zzLoadStandardAddIn(string appFolderName, string filename)
        {
            // The path is built from iCompany.ProgramFiles32, the folder name and the file name;
            // nothing is added if the file is not on disk.
            var oc1FileName = System.IO.Path.Combine(iCompany.ProgramFiles32, appFolderName, filename);
            if (!System.IO.File.Exists(oc1FileName)) return;
            var name = System.IO.Path.GetFileName(oc1FileName).ToUpper();
            // Matches by upper-cased file name, so an entry already read from the registry is
            // kept.
            if (Exists(name)) return;
            Add(oc1FileName);
        }

        string[] GetRegistryValues(string parentKeyPath)
        {
            // Callers treat the returned names as value names under the key in the current user's
            // hive.
            return iRegistry.GetSubKeyValues(View, RegistryHive.CurrentUser, parentKeyPath);
        }

    }
}
