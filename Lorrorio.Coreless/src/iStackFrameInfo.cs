using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Lorrorio.Coreless
{
  /// <summary>
  /// Provides information about a stack frame used for debugging.
  /// </summary>
  public class iStackFrameInfo
  {
    // ****************************************************************************
    /// <summary>
    /// The default number of stack frames to back up from the direct caller
    /// to obtain the desired stack frame.  Note that the number of frames
    /// may be different according to tool-chain.
    /// </summary>
    public const int DefaultOffset = 3;

    // ****************************************************************************
    /// <summary>
    /// Gets the full name of the assembly.
    /// </summary>
    public string AssemblyId { get; private set; }

    /// <summary>
    /// Gets the class of the stack frame.
    /// </summary>
    public string Class { get; private set; }

    /// <summary>
    /// Gets the method of the stack frame.
    /// </summary>
    public string Method { get; private set; }

    /// <summary>
    /// Gets the line of the stack frame.
    /// </summary>
    public string Line { get; private set; }

    // ****************************************************************************
    /// <summary>
    /// Initializes a new instance of the <see cref="iStackFrameInfo"/> class.
    /// </summary>
    /// <param name="assembly">The assembly name.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [DebuggerStepThrough]
    public iStackFrameInfo(AssemblyName assembly)
    {
      // Uses only the default frame offset, so this constructor must be called from the same depth
      // as the logging entry points, or the wrong frame is recorded.
      this.Initialize(assembly, DefaultOffset);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    [DebuggerStepThrough]
    public iStackFrameInfo(AssemblyName assembly, int additionalOffsetFrames)
    {
      // Callers that wrap the logger pass how many extra frames to skip past their own wrapper
      // methods.
      this.Initialize(assembly, DefaultOffset + additionalOffsetFrames);
    }

    /// <summary>
    /// NoInlining keeps this method as a real frame, because the offset counts it among the frames
    /// to skip.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [DebuggerStepThrough]
    private void Initialize(AssemblyName assemblyName, int offset)
    {
      AssemblyId = this.GetAssemblyID(assemblyName);
      // With offset 3, the frames skipped are Initialize, this constructor and the log method (for
      // example iLog.Trace), so the frame reached is the code that called the log method.
      var callStack = new StackFrame(offset, true);
      // The class is taken from the source file name, so it is blank or null when no symbol file
      // is present.
      Class = Path.GetFileNameWithoutExtension(callStack.GetFileName());
      Method = callStack.GetMethod().Name;
      // The line number is 0 when no symbol file is available, and it is then logged as "0".
      Line = Convert.ToString(callStack.GetFileLineNumber());
    }

    private string GetAssemblyID(AssemblyName assName)
    {
      // An unknown assembly name keeps its full form apart from the replacements below.
      var abbrev = this.AbbreviateAssembly(assName.Name);
      return abbrev + "(" + Convert.ToString(assName.Version) + ")";
    }

    private string AbbreviateAssembly(string assembly)
    {
      switch (assembly)
      {
        case "Anonymously Hosted DynamicMethods Assembly": return "DotNetFramework";

        case "Lorrorio.Common.FunctionSelector": return "FnSelector";
        case "Lorrorio.Clients.Abstraction": return "ClientAbstraction";

        case "Lorrorio.Excel.Clients.Abstraction": return "XLClient";

        case "Lorrorio.LibertyReports.Clients.Excel": return "LRXL";
        case "Lorrorio.LibertyReports.Excel.Ribbon": return "LR.Ribbon";
        case "Lorrorio.LibertyReports.Desktop": return "LR.Desktop";


        case "Lorrorio.Data": return "Data";
        case "Lorrorio.DataProviders.ClientServer.DatabaseSelector": return "DbSelector";

        case "Lorrorio.DataProviders.Abstraction.Db": return "DbAbstraction";
        case "Lorrorio.DataProviders.Abstraction.Ui": return "DbUiAbstraction";
      }

      // Example: "Lorrorio.Excel.Tools" becomes "Excel.Tools" here and then "XL.Tools" further
      // down.
      string abbreviation = assembly.Replace("Lorrorio.", "");
      // A DataProviders or LogMonitor match returns at once, so the later replacements are never
      // applied to those names.
      if (this.TryReplace(abbreviation, "DataProviders", "Db", ref abbreviation))
        return abbreviation;

      if (this.TryReplace(abbreviation, "Core.LogMonitor", "LogMonitor", ref abbreviation))
        return abbreviation;

      // The longer "OfficeConnector.Import" is replaced before "OfficeConnector", otherwise the
      // longer form could never match.
      this.TryReplace(abbreviation, "OfficeConnector.Import", "OCI", ref abbreviation);
      this.TryReplace(abbreviation, "OfficeConnector", "OC", ref abbreviation);

      this.TryReplace(abbreviation, "Excel", "XL", ref abbreviation);
      return abbreviation;
    }

    private bool TryReplace(string input, string oldValue, string newValue, ref string output)
    {
      // Contains and Replace are case-sensitive, so only this exact casing is abbreviated.
      var result = input.Contains(oldValue);
      if (result)
        output = input.Replace(oldValue, newValue);
      return result;
    }

    /// <summary>
    /// Gives name and value pairs in the key-then-value layout that the log's state list expects.
    /// </summary>
    public object[] MemberState
    {
      get
      {
        return new object[]
        {
          "Class", this.Class,
          "Method", this.Method,
          "Line", this.Line
        };
      }
    }
  }
}
