/*
 * Reads and rewrites the current user's Excel add-in registry settings for the installed Excel
 * version. Construction builds one list keyed by upper-cased file name: OPEN values under Options
 * become loaded add-ins, Add-in Manager value names become unloaded ones, standard add-in files
 * found on disk are added, and entries under Resiliency\DisabledItems are flagged. Callers then
 * change Loaded flags or remove entries, call Resequence to number the loaded add-ins 1..n, and
 * call Update. Update writes the registry only if a fresh read differs. Prepare runs this once per
 * process for an application family, and Uninstall removes named add-ins.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.VisualBasic;
using System.ServiceProcess;
using System.IO;
using Microsoft.Win32;
using Lorrorio.Coreless;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Coreless.CompanyInfo;
using DSOFile;
#endregion

namespace Lorrorio.AddInHelper.Excel
{
  public class ExcelAddInCollection
  {
    /// <summary>
    /// View must be set before Refresh, since every list read goes through it.
    /// </summary>
    public ExcelAddInCollection(RegistryView view)
    {
      View = view;
      // Version 16 gives the folder name "16.0"; when ExcelVersion finds no version the name
      // becomes "0.0".
      string excelKey = Reg.MakeKey("SOFTWARE","Microsoft","Office",ExcelVersion().ToString("#0.0"),"Excel");
      mOptionsKey = Reg.MakeKey(excelKey, "Options");
      mAddInManagerKey = Reg.MakeKey(excelKey, "Add-in Manager");
      mDisabledAddInsKey = Reg.MakeKey(excelKey,"Resiliency","DisabledItems");
      Refresh();
    }

#region Addins
		
	  internal static void Prepare()
    {
      Prepare(RegistryView.Default, App.Family);
    }		
		
	  internal static void Prepare(string appFamily)
    {
      Prepare(RegistryView.Default, appFamily);
    }
		
	  private static void Prepare(RegistryView view, string appFamily)
    {

      // The static flag makes preparation run once per process. It is set only after Update
      // returns, so an unknown family ID, which throws from EnsureLoad, leaves it unset and a
      // later call tries again.
      if (bmAddInsPrepared) return;

      Log.Trace("Preparing Excel Add-ins", "view", view);

      ExcelAddInCollection addIns = new ExcelAddInCollection(view);

      addIns.EnsureLoad(appFamily);

      // Resequence must come before Update: EnsureLoad can mark entries Loaded while their
      // Sequence is still 0, and zzSaveLoadedAddIns places each loaded entry at index Sequence-1.
      addIns.Resequence();
      addIns.Update();
      bmAddInsPrepared = true;
    }
		
    public static void Uninstall(string[] addIns)
    {
      Uninstall(addIns,RegistryView.Default);
    }
		
    public static void Uninstall(string[] targetAddIns, RegistryView view)
    {
      ExcelAddInCollection addIns = new ExcelAddInCollection(view);
      // Names are file names such as "LR.xla", matched case-insensitively, and names not in the
      // collection are skipped. Removing an entry makes Update drop both its OPEN value and its
      // Add-in Manager value.
      foreach (string addIn in targetAddIns)
      {
        RemoveExcelAddIn(addIn, addIns);
      }
      addIns.Resequence();
      addIns.Update();
    }

    private static void RemoveExcelAddIn(string addIn, ExcelAddInCollection addIns)
    {
      if (!addIns.Exists(addIn)) return;
      addIns.Remove(addIn);
      Log.Information(addIn);
    }


      
    public ExcelAddInEntry Add(string fullPath, bool isLoaded = true, string caption = "")
    {
      try
      {
        // The entry is built unloaded and only then set, so its original state is unloaded and a
        // new loaded entry reports Status Load. A key already present makes SortedList.Add throw,
        // which is logged and rethrown.
        ExcelAddInEntry entry = new ExcelAddInEntry(fullPath,false,0,caption);
        entry.Loaded = isLoaded;
        mList.Add(entry.Key, entry);
        return entry;
      }
      catch (Exception ex)
      {
        Log.Exception(ex, "fullPath", fullPath, "isLoaded", isLoaded);
        throw ex;
      }
    }
    public int Count
    {
      get { return mList.Count; }
    }
    public bool Exists(string addInName)
    {
      // Keys are upper-cased file names, so "lr.xla" matches LR.XLA but a full path never matches;
      // use FindByPath for paths.
      return mList.ContainsKey(addInName.ToUpper());
    }
    public bool Exists(string addInName, out ExcelAddInEntry addIn)
    {
      if (Exists(addInName))
      {
        addIn = this[addInName];
        return true;
      }
      addIn = null;
      return false;
    }
    public bool FindByPath(string addInPath, out ExcelAddInEntry addIn)
    {
      // Linear scan comparing full paths case-insensitively; the first match in sorted key order
      // is returned.
      foreach(KeyValuePair<string,ExcelAddInEntry> entry in  mList)
      {
        if (entry.Value.FullPath.ToUpper() == addInPath.ToUpper())
        {
          addIn = entry.Value;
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
        // Positions follow the list's sorted key order, not registry order.
        mList.RemoveAt(index);
      }
      catch (Exception ex)
      {   	 
        Log.Exception(ex, "index", index);
        throw ex;
      }
    }
    public void Remove(string addInKey)
    {
      try
      {
        mList.Remove(addInKey.ToUpper());
      }
      catch (Exception ex)
      {
        Log.Exception(ex, "addInKey", addInKey);
        throw ex;
      }
    }
    public ExcelAddInEntry this[int index]
    {
      get
      {
        try
        {
          return mList.Values[index];
        }
        catch (Exception ex)
        {   	 
          Log.Exception(ex, "index", index);
          throw ex;
        }  	
      }
       
    }
    public ExcelAddInEntry this[string addInKey]
    {
      get
      {
        try
        {
          return mList[addInKey.ToUpper()];
        }
        catch (Exception ex)
        {
          Log.Exception(ex, "addInKey", addInKey);
          throw ex;
        }  	
      }
    }

#endregion
		     
#region AddInStatus

    private void EnsureLoad(string familyId)
    {
    // Only "OC2" and "LR" are accepted. Each listed add-in is enabled and marked Loaded but keeps
    // its Sequence until Resequence runs.
    switch (familyId)
    {
    case "OC2":
      zzEnsureAddInSetToLoad(Event1AddIns.OfficeConnectorQueryWrite);
      zzEnsureAddInSetToLoad(Event1AddIns.OfficeConnectorImport);
      break;
    case "LR":
      zzEnsureAddInSetToLoad(Event1AddIns.LibertyReports);
      zzEnsureLRRibbonEnabled();
      break;
    default:
      var ex = new UnrecognizedIdentifierException("Unexpected family ID: " + familyId);
      Log.Exception(ex, "familyId", familyId);
      throw ex;
    }
    }

    /// <summary>
    /// Follows the ribbon ProgID's CLSID to its 32-bit InprocServer32 path, then deletes that DLL's
    /// disabled-items value if a disabled entry has that path. Any missing step returns quietly,
    /// and failures are only logged.
    /// </summary>
    private void zzEnsureLRRibbonEnabled()
    {
      // Fix the ribbon by enabling its disabled Excel add-in
      const string BRIDGE_CLSID = @"e1LRRibbon.AddInModule\CLSID";
      const string COMPONENT_CLSID = @"Wow6432Node\CLSID\{0}\InprocServer32";

      try
      {
        // Both reads use an empty value name; an empty result means the component is not
        // registered.
        string bridgeCLSID = Reg.GetValue(RegistryHive.ClassesRoot, BRIDGE_CLSID, "");
        if (bridgeCLSID == "") return;
        string componentPath = Reg.GetValue(RegistryHive.ClassesRoot, string.Format(COMPONENT_CLSID, bridgeCLSID), "");
        if (componentPath == "") return;
        ExcelAddInEntry addIn;
        if (!FindByPath(componentPath, out addIn)) return;
        if (!addIn.Disabled) return;
        Reg.DeleteValue(RegistryHive.CurrentUser, mDisabledAddInsKey, addIn.DisabledKey);
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }
    }

    private void zzEnsureAddInSetToLoad(string addInName)
      {
      ExcelAddInEntry addIn = null;

      if (!Exists(addInName, out addIn))
         {
         Log.Trace("Skipping missing add-in", "addInName", addInName);
         return;
         }

      // Deleting the DisabledItems value and clearing DisabledKey keep the registry and Disabled
      // in step.
      if (addIn.Disabled)
        {
        Log.Trace("Enabling disabled add-in", "addInName", addInName);
        Reg.DeleteValue(RegistryHive.CurrentUser, mDisabledAddInsKey, addIn.DisabledKey);
        addIn.DisabledKey = "";
        }

      if (addIn.Loaded)
         {
         Log.Trace("Add-In already set to load", "addInName", addInName);
         return;
         }

      Log.Trace("Marking add-in as Loaded", "addInName", addInName);
      addIn.Loaded = true;
      }

    /// <summary>
    /// Every OPEN value is deleted first so no stale higher-numbered value survives; three loaded
    /// add-ins shrinking to two would otherwise leave OPEN2. Then loaded and unloaded entries are
    /// written, and Add-in Manager values for add-ins now loaded or removed are deleted. Failures
    /// are logged, not rethrown, so a run can stop part way.
    /// </summary>
    public void Update()
    {
      Log.Trace("Updating the add-ins collection");
      try
      {
        if (!zzRequiresUpdating()) return;
        zzDeleteRefsToLoadedAddIns();
        zzSaveLoadedAddIns();
        zzSaveUnloadedAddIns();
        zzDeleteRefsToOldUnloadedAddIns();
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }
    }
    private void Refresh()
    {
      try
      {
        // A new list is made on each call. A failure in any read step is only logged, so the
        // collection can end up holding just what was read before it.
        mList = new SortedList<string, ExcelAddInEntry>();
        Refresh(View);
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }
    }
    private void Refresh(RegistryView registryView)
    {
      View = registryView;
      // Order matters. Loaded OPEN entries go in first and later reads skip keys already present,
      // so an add-in listed both ways stays loaded. Standard add-ins are added before the disabled
      // read so FindByPath can flag them.
      zzReadLoadedAddIns();
      zzReadUnloadedAddIns();
      zzLoadStandardAddIns();
      zzReadDisabledAddIns();
    }
    private void Resequence()
    {
      try
      {
        zzResequence();
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }
    }
    public bool IsAddInLoaded(string addInKey)
    {
      if (!Exists(addInKey)) return false;
      return this[addInKey.ToUpper()].Loaded;
    }
    /// <summary>
    /// CurVer holds a ProgID such as "Excel.Application.16"; splitting on '.' gives three parts,
    /// and the third, 16, is the version. An empty value or fewer than three parts gives 0.
    /// </summary>
    public int ExcelVersion()
    {
      string curVerKeyValue = Reg.GetValue(RegistryHive.ClassesRoot, "Excel.Application\\CurVer");
      if (curVerKeyValue.Trim() == "") return 0;
      string[] bits = curVerKeyValue.Split(new char[]{'.'});
      if (bits.Count() < 3) return 0;
      return Cast.ToInt(bits[2]);
    }

    /// <summary>
    /// Walks entries in sorted key order, numbering loaded ones 1, 2, 3 and setting unloaded ones
    /// to 0; the QueryTable Fix add-in is skipped here and takes the next number last. Example:
    /// loaded LR.XLA, OFFICECONNECTOR.XLA and the fix give LR.XLA 1, OFFICECONNECTOR.XLA 2 and the
    /// fix 3.
    /// </summary>
    private void zzResequence()
    {
      Log.Trace();
      int add_ins_sequence = 1;
      for (int i=0; i<mList.Count(); i++)
      {
        if (this[i].Loaded)
        {
          if (this[i].Key.ToUpper() != Event1AddIns.ExcelQueryTableFix.ToUpper())
          {
            this[i].Sequence = add_ins_sequence;
            add_ins_sequence += 1;
          }
        }
        else
          this[i].Sequence = 0;
      }
      zzAssignQTFSequence(add_ins_sequence);
    }
    private void zzAssignQTFSequence(int sequence)
    {
      if (!Exists(Event1AddIns.ExcelQueryTableFix)) return;
      // The fix is forced Loaded only when at least one of the four listed add-ins, itself
      // included, is loaded; otherwise it keeps the 0 the loop gave it.
      if (!zzIsAnyLoaded(new string[] { Event1AddIns.OfficeConnectorQueryWrite, Event1AddIns.OfficeConnectorImport, Event1AddIns.LibertyReports, Event1AddIns.ExcelQueryTableFix})) return;
      ExcelAddInEntry qtfEntry = this[Event1AddIns.ExcelQueryTableFix];
      qtfEntry.Loaded = true;
      qtfEntry.Sequence = sequence;
    }
    private void zzSaveLoadedAddIns()
    {
      // Requires loaded sequences to be exactly 1..n, as zzResequence leaves them. Each entry goes
      // to slot Sequence-1 so values are written in order, and a sequence of 0 or above n throws.
      ExcelAddInEntry[] addInList = new ExcelAddInEntry[zzCountLoadedAddIns()];
      foreach (KeyValuePair<string,ExcelAddInEntry> entry in mList)
      {
        if (entry.Value.Loaded)
          addInList[entry.Value.Sequence-1] = entry.Value;
      }
      for (int i=0; i<addInList.Count(); i++)
      {
        SaveLoadedAddIn(addInList[i]);
      }
    }
    private int zzCountLoadedAddIns()
    {
      int result = 0;
      foreach (KeyValuePair<string,ExcelAddInEntry> entry in mList)
      {
        if (entry.Value.Loaded) result += 1;
      }
      return result;
    }
    private void SaveLoadedAddIn(ExcelAddInEntry addIn)
    {
      string valueName = "";
      string regValue = "";
      try
      {
        // Sequence 1 gives "OPEN" because 0 formatted with "#" is empty; sequence 2 gives "OPEN1"
        // and 3 gives "OPEN2". zzIsAddInValue reads these back as 0, 1 and 2, and
        // zzReadLoadedAddInsEx adds 1.
        valueName = OpenKey + (addIn.Sequence-1).ToString("#");
        regValue = Str.Quote(addIn.FullPath,"\"");
        // An identical existing value is left alone. A failure for one add-in is logged, and the
        // rest are still written.
        if (Reg.GetValue(RegistryHive.CurrentUser, mOptionsKey, valueName) == regValue)
        {
          return;
        }
        Log.Trace(addIn.FullPath, "valueName", valueName, "mOptionsKey", mOptionsKey);
        iRegistry.SetValue(View, RegistryHive.CurrentUser, mOptionsKey, valueName, Str.Quote(addIn.FullPath, "\""));
      }
      catch (Exception ex)
      {
        Log.Exception(ex, "valueName", valueName, "regValue", regValue, "addIn", addIn);
      }
    }
    private void zzSaveUnloadedAddIns()
    {
      foreach (KeyValuePair<string,ExcelAddInEntry> entry in mList)
      {
        if (!entry.Value.Loaded)
        {
          // The full path becomes the value name, with empty data; zzReadUnloadedAddIns reads
          // these names back as unloaded entries.
          iRegistry.SetValue(View, RegistryHive.CurrentUser, mAddInManagerKey, entry.Value.FullPath, "");
        }
      }
    }
    private void zzDeleteRefsToLoadedAddIns()
    {
      try
      {
        // OPEN values are removed even for entries taken out of the collection, since only current
        // loaded entries are written back.
        string[] names = GetRegistryValues(mOptionsKey);
        for (int i = 0; i < names.Count(); i++)
        {
          zzDeleteRefToLoadedAddIn(names[i]);
        }
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
        throw ex;
      }
    }
    private void zzDeleteRefToLoadedAddIn(string valueName)
    {
      try
      {
        if (!zzIsAddInValue(valueName)) return;
        Log.Trace("mOptionsKey", mOptionsKey, "valueName", valueName); 
        Reg.DeleteValue(RegistryHive.CurrentUser, mOptionsKey, valueName); 
      }
      catch (Exception ex)
      {
        Log.Exception(ex, "valueName", valueName);
        throw ex;
      }
    }
    private void zzDeleteRefsToOldUnloadedAddIns()
    {
      try
      {
        string[] arrFullNames = GetRegistryValues(mAddInManagerKey);
        for (int i = 0; i < arrFullNames.Count(); i++)
        {
          // The entry is built only to derive the upper-cased file-name key from the stored path.
          ExcelAddInEntry entry = new ExcelAddInEntry(arrFullNames[i],false);
          // A value is kept only for an add-in that is still in the collection and not loaded;
          // matching is by file name, not full path.
          if (IsAddInLoaded(entry.Key) ||  (!Exists(entry.Key)))
          {
            Reg.DeleteValue(RegistryHive.CurrentUser,mAddInManagerKey,arrFullNames[i]);
          }
        }
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
        throw ex;
      }
    }
    private bool zzIsAnyLoaded(string[] nameList)
    {
      for (int i = 0; i < nameList.Count(); i++)
      {
        if (IsAddInLoaded(nameList[i])) return true;
      }
      return false;
    }
    /// <summary>
    /// Reports a change when counts differ or any entry's key, Loaded flag or Sequence differs from
    /// the fresh read; paths, captions and disabled state are not compared.
    /// </summary>
    private bool zzRequiresUpdating()
    {
      // This second collection re-reads the registry; it also adds the standard add-ins, so they
      // do not look like changes. One more entry there is an add-in removed from this collection.
      ExcelAddInCollection existing = new ExcelAddInCollection(View);
      if (existing.Count != Count)
        return true;
      foreach (KeyValuePair<string,ExcelAddInEntry> entry in mList)
      {
        ExcelAddInEntry other;
        if (!existing.Exists(entry.Value.Key, out other))
          return true;
        if (other.Loaded != entry.Value.Loaded)
          return true;
        if (other.Sequence != entry.Value.Sequence)
          return true;
      }
      return false;
    }
    private void zzReadLoadedAddIns()
    {
      try
      {
        string[] names = GetRegistryValues(mOptionsKey);
        for (int i = 0; i < names.Count(); i++)
        {
          zzReadLoadedAddInsEx(names[i]);
        }
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
        throw ex;
      }
    }
    private void zzReadLoadedAddInsEx(string valueName)
    {
      try
      {
        int sequence = 0;
        if (!zzIsAddInValue(valueName, ref sequence)) return;
        // The stored path is unquoted and the OPEN suffix shifted by one, so "OPEN" becomes
        // Sequence 1. When two OPEN values name the same file, the first one read wins.
        ExcelAddInEntry entry = new ExcelAddInEntry(Str.UnQuote(Reg.GetValue(RegistryHive.CurrentUser, mOptionsKey, valueName)),true,sequence+1);
        if (Exists(entry.Key)) return;
        mList.Add(entry.Key, entry);
      }
      catch (Exception ex)
      {
        Log.Exception(ex, "valueName", valueName);
        throw ex;
      }
    }
    private void zzReadUnloadedAddIns()
    {
      try
      {
        string[] names = GetRegistryValues(mAddInManagerKey);
        for (int i = 0; i < names.Count(); i++)
        {
          // Each value name is a full path and becomes an unloaded entry with Sequence 0, unless
          // its file name is already listed.
          ExcelAddInEntry entry = new ExcelAddInEntry(names[i],false);
          if (Exists(entry.Key)) continue;
          mList.Add(entry.Key, entry);
        }
      }
      catch (Exception ex)
      {
        // Unlike the loaded read, a failure here is only logged, so the standard and disabled
        // reads still run.
        Log.Exception(ex);
      }
    }
    private void zzReadDisabledAddIns()
    {
      try
      {
        string[] names = GetRegistryValues(mDisabledAddInsKey);
        Log.Trace(string.Format("Found {0} disabled add-ins", names?.Length), "View", View);
        for (int i = 0; i < names.Count(); i++)
        {
          byte[] data = iRegistry.GetValue(View, RegistryHive.CurrentUser, mDisabledAddInsKey, names[i], new byte[0]);
          string caption;
          string addInName = zzExtractDisabledAddInName(data, out caption);
          if (addInName != "")
          {
            Log.Trace(caption, "addInName", addInName);
            ExcelAddInEntry entry;
            // A disabled path that is not already listed is added as an unloaded entry carrying
            // the caption from the data. Either way the value name is kept in DisabledKey so it
            // can be deleted later.
            if (!FindByPath(addInName, out entry))
            {
              entry = Add(addInName, false, caption);
            }
            entry.DisabledKey = names[i];
          }
        }
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
      }
    }
    /// <summary>
    /// Skips the first 12 bytes, then takes every other byte as a character, stopping before the
    /// last two bytes. The text is split on NUL: the first part is the path and the second the
    /// caption. With 20 bytes it reads offsets 12, 14 and 16, and with 13 bytes the do-while still
    /// reads offset 12 once.
    /// </summary>
    private string zzExtractDisabledAddInName(byte[] data, out string caption)
    {
      if (data.Count() <= 12)
      {
        caption = "";
        return "";
      }
      StringBuilder sb = new StringBuilder();
      int i = 12;
      do
      {
        sb.Append((char)data[i]);
        i += 2;
      } while (i < data.Count() - 2);
      string[] bits = sb.ToString().Split(new char[] { '\0' });
      if (bits.Count() > 1) caption = bits[1]; else caption = "";
      return bits[0];
    }
    private bool zzIsAddInValue(string valueName)
    {
      int sequence = 0;
      return zzIsAddInValue(valueName, ref sequence);
    }
    /// <summary>
    /// Accepts names starting with upper-case "OPEN": "OPEN" alone gives sequence 0 and "OPEN3"
    /// gives 3, while "OPENX" or names shorter than four characters are rejected.
    /// </summary>
    private bool zzIsAddInValue(string valueName, ref int sequence)
    {
      if (valueName.Length < 4) return false;
      if (valueName.Substring(0, 4) != OpenKey) return false;
      sequence = 0;
      if ((valueName != OpenKey) && !int.TryParse(valueName.Substring(4), out sequence)) return false;
      return true;
    }
    private void zzLoadStandardAddIns()
    {
      zzLoadStandardAddIn("Office Connector", "OfficeConnector.xla");
      zzLoadStandardAddIn("Office Connector Import", "OfficeConnectorImport.xla");
      zzLoadStandardAddIn("Liberty Reports", "LR.xla");
      zzLoadStandardAddIn("Common", "Excel 2016 QueryTable Fix.xlam");
    }
    /// <summary>
    /// A file that exists and is not yet listed is added with Add's defaults, so it counts as
    /// loaded with Sequence 0 until Resequence numbers it; zzRequiresUpdating's fresh read adds it
    /// the same way.
    /// </summary>
    private void zzLoadStandardAddIn(string appFolderName, string filename)
    {
      var fullName = Path.Combine(iCompany.ProgramFiles32, appFolderName, filename);
      if (!File.Exists(fullName)) return;
      var fileName = Path.GetFileName(fullName).ToUpper();
      if (Exists(fileName)) return;
      Add(fullName);
    }
		
		/// <summary>
		/// Callers use the result as value names under the key in the current user's hive, read
		/// through View.
		/// </summary>
		private string[] GetRegistryValues(string parentKeyPath)
		{      
        return iRegistry.GetSubKeyValues(View,RegistryHive.CurrentUser,parentKeyPath);
		}
		
		#endregion

    /// <summary>
    /// Prefix of the Options value names that list loaded add-ins, compared case-sensitively.
    /// </summary>
    private const string OpenKey = "OPEN";
    private string mOptionsKey;
    private string mAddInManagerKey;
    private string mDisabledAddInsKey;
    /// <summary>
    /// Keyed by upper-cased file name, so two add-ins with the same file name in different folders
    /// cannot both be held.
    /// </summary>
    private SortedList<string,ExcelAddInEntry> mList;
    private RegistryView View;
    private static bool bmAddInsPrepared = false;

  }
}
