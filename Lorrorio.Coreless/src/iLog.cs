/*
 * Writes tagged log entries through one ApplicationLogger created in the static constructor, which
 * also relays the logger's path-change event and flushes its buffer at process exit. Each public
 * entry point captures the calling assembly and a stack frame. It then turns the params state into
 * one tab-separated name and value pair and passes the result through iStr.Inline to the logger.
 * Trace entries are dropped unless IsTracing is set.
 */
using Lorrorio.Coreless.CompanyInfo.Assemblies;
using Lorrorio.Coreless.Log;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Lorrorio.Coreless
{
  public static class iLog
  {
    private static ApplicationLogger mLog;

    /// <summary>
    /// This is a public mutable field. When it is false, Trace returns before any stack walk and
    /// TraceKey leaves tabs unchanged.
    /// </summary>
    public static bool IsTracing = false;

    public const string ColumnDelimiter = "\t"; // Tab
    public const char ColumnDelimiterChar = '\t'; // Tab

    /// <summary>
    /// The event handlers are wired once, before any entry is written; what is still buffered is written when the process ends.
    /// </summary>
    static iLog()
    {
      mLog = new ApplicationLogger();
      mLog.FilePathChanged += OnFilePathChanged;
      AppDomain.CurrentDomain.ProcessExit += (sender, e) => mLog.TryFlushBuffer();
    }

    public static event EventHandler FilePathChanged;

    private static void OnFilePathChanged(object sender, EventArgs e)
    {
      RaiseFilePathChangedEvent();
    }

    private static void RaiseFilePathChangedEvent()
    {
      try
      {
        // The sender passed to handlers is the underlying logger, not this static class.
        FilePathChanged?.Invoke(mLog, EventArgs.Empty);
      }
      catch (Exception ex)
      {
        Exception(ex);  // bottom out below potential recursion
      }
    }

    // =============================================================
    // Util Functions
    // =============================================================
    public static string FilePath
    {
      get { return mLog.Path; }
      set { mLog.Path = value; }
    }

    public static string Folder
    {
      get { return mLog.Folder; }
    }

    /// <summary>
    /// Blocks until buffer is empty.
    /// </summary>
    public static void Flush()
    {
      mLog.TryFlushBuffer();
    }

    // assemblyId	appName	className	method	line	info
    // General message
    [MethodImpl(MethodImplOptions.NoInlining)]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Add(DailyLogger.EntryType type, string appTitle, params object[] state)
    {
      // NoInlining keeps this method as a real frame, so GetCallingAssembly reports the caller's
      // assembly. It also makes the default offset of three frames (Initialize, constructor, this
      // method) land on the caller.
      string result = iLog.AddEntry(type, appTitle, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), state);
    }

    // Exception
    [MethodImpl(MethodImplOptions.NoInlining)]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Exception(Exception exception, params object[] state)
    {
      // The caller's state is nested as a single element and LeafCount flattens it. So
      // Exception(ex, "hive", h) has three leaves, an odd count, and the message becomes the name
      // column.
      var newState = new object[] { exception.Message, state };
      string result = iLog.AddEntry(DailyLogger.EntryType.Exception, AppRootAssemblies.CoreAppId.ShortTitle, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), newState);
    }

    // String
    [MethodImpl(MethodImplOptions.NoInlining)]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Trace(params object[] state)
    {
      // Returning here skips the stack walk entirely when tracing is off.
      if (!iLog.IsTracing)
        return;

      string result = iLog.AddEntry(DailyLogger.EntryType.Trace, AppRootAssemblies.CoreAppId.ShortTitle, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), state);
    }

    // Delimited Tab-Pattern Key
    public static string TraceKey(object delimitedKey)
    {
      return iLog.TraceKey(Convert.ToString(delimitedKey));
    }

    // Delimited Tab-Pattern Key
    public static string TraceKey(string delimitedKey)
    {
      // Tabs would otherwise split the key across log columns.
      return iLog.IsTracing ? delimitedKey?.Replace(iLog.ColumnDelimiter, "<tab>") : delimitedKey;
    }

    // Warning
    [MethodImpl(MethodImplOptions.NoInlining)]
    [System.Diagnostics.DebuggerStepThrough]
    public static void Warning(params object[] state)
    {
      string result = iLog.AddEntry(DailyLogger.EntryType.Warning, AppRootAssemblies.CoreAppId.ShortTitle, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), state);
    }

    // Call from an internal wrapper; Skip enough frames to get into the desired calling assembly
    [MethodImpl(MethodImplOptions.NoInlining)]
    [System.Diagnostics.DebuggerStepThrough]
    public static void AddFromWrapper(DailyLogger.EntryType type, string appTitle, int skipFrames, params object[] state)
    {
      // skipFrames is added to the default offset, so a wrapper one call deep passes 1 to record
      // its own caller.
      string result = iLog.AddEntry(type, appTitle, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName(), skipFrames), state);
    }

    public static string AddEntry(DailyLogger.EntryType type, string appTitle, iStackFrameInfo f, object[] state)
    {
      // The frame fills the assembly, class, method and line columns, and the unpacked state
      // supplies the final name and value columns.
      string stateString = iLog.UnpackStateInfo(state);
      return iLog.WriteEntry(type, appTitle, f.AssemblyId, f.Class, f.Method, f.Line, stateString);
    }

    public static string WriteEntry(DailyLogger.EntryType type, string appTitle, string assemblyId, string className, string method, string line, string infoState)
    {
      return mLog.AddEntry(type, appTitle, assemblyId, className, method, line, iStr.Inline(infoState));
    }

    /// <summary>
    /// Produces name, tab, value. With an odd number of leaves the first element is the name; with
    /// an even number the name column is empty and the whole joined text is the value.
    /// </summary>
    internal static string UnpackStateInfo(object[] info)
    {
      string value = null;
      try
      {
        value = iStr.ParamArrayToString(info);
        int count = LeafCount(info);

        string argName;
        string argValue;

        if (iLog.IsEven(count))  // Even count of leaves means there is no leading argument name
        {
          argName = string.Empty;
          argValue = value;
        }
        else // Argument name first
        {
          argName = Convert.ToString(info[0]);  // first arg must be the name
          if (count == 1)
          {
            argValue = string.Empty;
          }
          else
          {
            // Relies on the joined text starting with the name followed by exactly one separator
            // character, which is cut off along with the name.
            argValue = value.Substring(argName.Length + 1);
          }
        }

        // Build valid deliniated entry
        string returnValue = string.Join(iLog.ColumnDelimiter, argName, argValue);
        return returnValue;
      }
      catch (Exception)
      {
        // A formatting failure is reported as fixed text instead of interrupting the caller's
        // logging.
        return "Error processing the state info";
      }
    }

    public static bool IsEven(int value)
    {
      return zzIsEven(value);
    }

    public static bool IsOdd(int value)
    {
      return !zzIsEven(value);
    }

    private static bool zzIsEven(int value)
    {
      return (value % 2 == 0);
    }

    /// <summary>
    /// Counts non-array elements and descends into nested object arrays, so {a, {b, c}} gives 3. A
    /// null element counts as one leaf.
    /// </summary>
    public static int LeafCount(object[] array)
    {
      int count = 0;
      foreach (object o in array)
      {
        if (o is object[])
        {
          count += LeafCount(o as object[]);
        }
        else
        {
          count++;
        }
      }
      return count;
    }
  }
}
