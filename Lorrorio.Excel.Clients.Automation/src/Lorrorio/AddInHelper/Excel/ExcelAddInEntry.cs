/*
 * Holds one Excel add-in known to ExcelAddInCollection, identified by the upper-cased file name of
 * its full path. The constructor records whether the add-in was loaded when read. Status checks
 * first that the file still exists, then compares that recorded state with the current Loaded flag
 * to report a pending change. Sequence is the position ExcelAddInCollection writes into the OPEN
 * registry values.
 */
#region using

using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.VisualBasic;
using System.ServiceProcess;
using System.IO;
using Lorrorio.Core;
using Lorrorio.Coreless;
using Lorrorio.Coreless.CompanyInfo;
#endregion

namespace Lorrorio.AddInHelper.Excel
{
  public class ExcelAddInEntry
  {

    public enum ExcelAddinStatus
    {
      Unloaded,
      Loaded,
      Missing,
      Unload,
      Load
    }


    /// <summary>
    /// Name of the entry's value under the disabled-items registry key; empty means the add-in is
    /// not disabled.
    /// </summary>
    public string DisabledKey { get; set; } = "";
    public ExcelAddInEntry(string fullPath, bool isLoaded, int sequence = 0, string caption = "")
    {
      FullPath = fullPath;
      mLoaded = isLoaded;
      mOriginallyLoaded = mLoaded;
      mSequence = sequence;
      mCaption = caption;
    }
    public bool Loaded
    {
      get { return mLoaded; } 
      set
      {  	 
        if (mLoaded == value) return;
        mLoaded = value;
      }
    }    
    public int Sequence
    { 
      get { return mSequence; }
      set
      {
        if (mSequence == value) return;
        mSequence = value;
        Log.Trace(FullPath, "mSequence", mSequence);
      }  	
    }
    public string Caption
    { 
      get
      {  	 
        // A caption read from the disabled-items data wins. Otherwise the four known add-ins get
        // fixed captions, and any other add-in falls back to its file name without extension.
        if (mCaption != "") return mCaption;
        if (Key == Event1AddIns.ExcelQueryTableFix.ToUpper())
          return "Excel 2016 QueryTable Fix";
        if (Key == Event1AddIns.LibertyReports.ToUpper())
          return Lorrorio.Coreless.CompanyInfo.Assemblies.AppRootAssemblies.LR.AppName;
        if (Key == Event1AddIns.OfficeConnectorQueryWrite.ToUpper())
          return "Office Connector Query & Write";
        if (Key == Event1AddIns.OfficeConnectorImport.ToUpper())
          return "Office Connector Import";
        return Name;
      }      	
    }
    public bool Exists
    {
      get { return File.Exists(FullPath); }
    }
    public string Name
    { 
      get {	return Path.GetFileNameWithoutExtension(FullPath); } 
    }
    public string Key
    {
      get { return Path.GetFileName(FullPath).ToUpper(); } 
    }
    public string FullPath { get; private set; }
 	 
    /// <summary>
    /// Example: an entry built with isLoaded false, as ExcelAddInCollection.Add does, and then set
    /// Loaded = true reports Load while its file exists.
    /// </summary>
    public ExcelAddinStatus Status
    {
      get
      {
        if (!Exists)
          return ExcelAddinStatus.Missing;	
        if (Loaded)
        {
          if (mOriginallyLoaded)
            return ExcelAddinStatus.Loaded;
          else 
            return ExcelAddinStatus.Load;  
        }
        if (mOriginallyLoaded)
          return ExcelAddinStatus.Unload;
        return ExcelAddinStatus.Unloaded;    	
      }      	
    }

    public bool Disabled
    {
      get { return DisabledKey != ""; }
    }

    public object[] MemberState
    {
      get
      {
        return new object[]{"Name",Name,"FullPath",FullPath,"Loaded",Loaded,"Status", Status};
      }
    }
    private bool mLoaded;
    private bool mOriginallyLoaded;
    private int mSequence;
    private string mCaption;
  }

}
