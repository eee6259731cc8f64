/*
 * Routes trace, action, information, warning and exception entries to the iLog writer, stamping
 * each with the caller's assembly and stack frame. Public entry points build an iStackFrameInfo,
 * and trace calls pass the State.IsTracing check and TraceFilters. Most paths meet in
 * zzWriteEntry, which writes through iLog.AddEntry and then raises AfterWriteEntry with the
 * written text. Exception entries can first raise BeforeLogException while developer alerts are
 * on, and a listener that throws is detached from its event. StackFrameInfo captures a frame so a
 * caller can pass a location explicitly.
 */
namespace Lorrorio.Core {
    using Lorrorio.Core.Utility;
    using Lorrorio.Coreless;
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    public static class Log
    {
        public const string ColumnDelimiter = "\t";
        public const char ColumnDelimiterChar = '\t';

        static Log()
        {
            // Forwards iLog's FilePathChanged as this class's own event, so subscribers need only
            // reference Log.
            iLog.FilePathChanged += OnFilePathChanged;
        }

        /// <summary>
        /// Obsolete with error set to true makes any compiled C# reference fail to build. The
        /// property reads and writes the same iLog.FilePath as FilePath does.
        /// </summary>
        [Obsolete("This property was renamed to FilePath on 2018-06-18. OC 2459 still refers to the old property, " +
                  "so this method was re-added as Obsolete for compatibility with legacy VB6 OC2459. Once we drop support for that version we can delete this property.", true)]
        public static string FileName
        {
            get
            {
                return iLog.FilePath;
            }

            set
            {
                iLog.FilePath = value;
            }
        }

        public static string FilePath
        {
            get
            {
                return iLog.FilePath;
            }

            set
            {
                iLog.FilePath = value;
            }
        }

        /// <summary>
        /// Starting with an empty delegate lets FilePathChanged be invoked without a null check,
        /// even before anyone subscribes.
        /// </summary>
        public static event EventHandler FilePathChanged = delegate { };

        static void OnFilePathChanged(object sender, EventArgs e)
        {
            RaiseFilePathChangedEvent();
        }

        static void RaiseFilePathChangedEvent()
        {
            try
            {
                // A throwing subscriber is logged through iLog instead of reaching whoever changed
                // the path. Subscribers after it in the invocation list are not run.
                FilePathChanged(typeof(Log), EventArgs.Empty);
            }
            catch (Exception x)
            {
                iLog.Exception(x);
            }
        }

        /// <summary>
        /// NoInlining keeps this method as its own frame, so GetCallingAssembly reports the
        /// assembly that called Action and not one further up. The same holds for every public
        /// entry point below that calls GetCallingAssembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static ReturnCode Action(params object[] info)
        {
            return zzWriteEntry(EntryType.Action, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), info);
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static ReturnCode Information(params object[] info)
        {
            return zzWriteEntry(EntryType.Information, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), info);
        }

        /// <summary>
        /// Writes one Exception entry made of the message, a tab, and the state rendered by
        /// Str.ParamArrayToString. It then writes one InnerException entry per nested exception,
        /// outermost first, so an A→B→C chain gives three entries. Always returns ReturnCode.Fail.
        /// </summary>
        static ReturnCode Exception(Exception exception, StackFrameInfo f, string message, object[] state)
        {
            WriteEntry(EntryType.Exception, message + Log.ColumnDelimiter + Str.ParamArrayToString(state), f);
            for (Exception e = exception.InnerException; e != null; e = e.InnerException)
            {
                // Inner entries use type InnerException, so only the outer entry can trigger
                // BeforeLogException in zzWriteEntry.
                WriteEntry(EntryType.InnerException, GetExceptionMessage(e), f);
            }

            return ReturnCode.Fail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnCode Exception(Exception exception, params object[] state)
        {
            // The frame is built here, in the public method, so the recorded caller is the code
            // that reported the exception.
            return Exception(new StackFrameInfo(Assembly.GetCallingAssembly().GetName()), exception, state);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnCode Exception(StackFrameInfo f, Exception exception, params object[] state)
        {
            return Exception(exception, f, GetExceptionMessage(exception), state);
        }

        /// <summary>
        /// Type.ToString gives the full type name, so an InvalidOperationException yields
        /// "System.InvalidOperationException:" followed directly by its message, with no space.
        /// </summary>
        static string GetExceptionMessage(Exception ex) { return ex.GetType() + ":" + ex.Message; }

        /// <summary>
        /// Yields "count=&gt;target,target"; "null" when there is no delegate; a static handler has
        /// a null Target and is written as an empty entry.
        /// </summary>
        static string InvocationList(MulticastDelegate multicastDelegate)
        {
            var i = multicastDelegate != null ? multicastDelegate.GetInvocationList() : null;
            if (i == null) return "null";

            var text = "";
            if (multicastDelegate != null)
            {
                // Example: two handlers, the first static and the second on an object whose
                // ToString is "Form1". The text becomes ",,Form1", TrimStart removes both leading
                // commas, and the result is "2=>Form1".
                foreach (var item in i) { text += "," + item.Target?.ToString(); }
            }

            return string.Format("{0}=>{1}", i.Length, text.TrimStart(','));
        }

        static string RaiseEventMessage(object source, string eventName, string sourceDescription = null, string context = null)
        {
            var eventInfo = "Raising event " + Log.Source(source);

            // When sourceDescription is null the message ends at the event name and any context is
            // dropped; "(context)" follows only after a description. Example: a source of type
            // Grid with "Orders", "Click" and "row 3" gives "Raising event Grid(Orders).Click(row
            // 3)".
            if (sourceDescription == null)
            {
                return eventInfo += "." + eventName;
            }
            else if (sourceDescription != null)
            {
                eventInfo += "(" + sourceDescription + ")." + eventName;
            }

            if (context == null)
            {
                return eventInfo;
            }

            return eventInfo = eventInfo + "(" + context + ")";
        }

        static string Source(object source)
        {
            // A null source throws NullReferenceException here. A string source is written as its
            // own text, and any other object as its runtime type's short name without namespace.
            var type = source.GetType();

            if (type.Equals(typeof(string))) return source.ToString();

            var name = type.Name;
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }

            return "<name not available without subscribers>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraceRaiseEvent(object source, string eventName, MulticastDelegate eventDelegate)
        {
            // Checking first means no message or subscriber list is built when tracing is off or
            // the event is filtered out.
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            // The pair "Subscribers" and the InvocationList text follow the message as extra info.
            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), RaiseEventMessage(source, eventName), "Subscribers", InvocationList(eventDelegate));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraceRaiseEvent(object source, string eventName)
        {
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), RaiseEventMessage(source, eventName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraceRaiseEvent(object source, string sourceDescription, string eventName)
        {
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), RaiseEventMessage(source, eventName, sourceDescription));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraceRaiseEvent(object source, string sourceDescription, string eventName, string context)
        {
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), RaiseEventMessage(source, eventName, sourceDescription, context));
        }

        /// <summary>
        /// StackFrame(1) skips this method's own frame, so frame 1 is the handler that called it.
        /// NoInlining stops this method from being folded into that handler, which would shift the
        /// frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraceConsumeEvent(object source)
        {
            // The event is named by the handler that consumes it.
            var eventName = new StackFrame(1).GetMethod().Name;
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), "Consuming event " + Log.Source(source) + "." + eventName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraceConsumeEvent(object source, string eventName)
        {
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), "Consuming event " + Log.Source(source) + "." + eventName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraceConsumeEvent(object source, string sourceDescription, string eventName)
        {
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            // A null sourceDescription still prints "()", because concatenating null adds nothing
            // between the parentheses. The overload that takes context uses EncloseIfPresent to
            // drop empty parts instead.
            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), "Consuming event " + Log.Source(source) + "(" + sourceDescription + ")." + eventName);
        }

        /// <summary>
        /// Consuming event {source}{(source)}.{eventName}{(context)}{lines of info}
        /// </summary>
        /// <param name="source"></param>
        /// <param name="sourceDescription"></param>
        /// <param name="eventName"></param>
        /// <param name="context"></param>
        /// <param name="info"></param>
        public static void TraceConsumeEvent(object source, string sourceDescription, string eventName, string context, params object[] info)
        {
            if (!ShouldTraceEvent(eventName))
            {
                return;
            }

            // Null or empty parts vanish entirely: description "" with context "row 3" gives
            // "Consuming event Grid.Click(row 3)".
            sourceDescription = EncloseIfPresent(sourceDescription);
            context = EncloseIfPresent(context);

            zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), "Consuming event " + Log.Source(source) + sourceDescription + "." + eventName + context, info);
        }

        static string EncloseIfPresent(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return "(" + value + ")";
            }

            return string.Empty;
        }

        /// <summary>
        /// IsTracing is tested first and the &amp;&amp; short-circuits, so TraceFilters, and the
        /// settings load in its static constructor, is not touched while tracing is off.
        /// </summary>
        static bool ShouldTraceEvent(string eventName) { return State.IsTracing && !Core.Config.TraceFilters.ExcludeEvent(eventName); }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        [Obsolete("Log.TraceTimeElapsed is deprecated. Please use IntervalTracker.TraceTimeElapsed instead (2019-10-24)")]
        public static ReturnCode TraceTimeElapsed(string operation, int startTickCount, params object[] info)
        {
            // While tracing is off nothing is written and Success is returned.
            if (!State.IsTracing) return ReturnCode.Success;

            return zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), operation + " completed in " + Str.ElapsedTime(startTickCount), info);
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static IntervalTracker TraceTimeStarted(params object[] info)
        {
            if (State.IsTracing)
            {
                // Null or empty info is replaced by "Starting timer" so the entry has text. The
                // tracker below is created whether or not tracing is on.
                if (info == null || info.Length == 0)
                {
                    info = new object[] { "Starting timer" };
                }

                zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), info);
            }

            return new IntervalTracker();
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static ReturnCode Trace(params object[] info)
        {
            if (!State.IsTracing) return ReturnCode.Success;

            return zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), info);
        }

        // designed to be called from a wrapper, where the stack frame info is supplied explicitly
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static ReturnCode TraceFromWrapper(iStackFrameInfo i, params object[] info)
        {
            // The supplied frame is used as given; no assembly lookup happens here.
            if (!State.IsTracing) return ReturnCode.Success;

            return zzTrace(i, info);
        }

        // designed to be called from a wrapper, where the nesting level selects the stack frame to log
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static ReturnCode TraceFromWrapper(int nestingLevel, params object[] info)
        {
            // nesting level 0 = stack frame of call to this method
            // nesting level 1 = stack frame of wrapper itself
            // nesting level 2 = stack frame of the call which called the wrapper

            if (!State.IsTracing) return ReturnCode.Success;

            // nestingLevel goes straight to iStackFrameInfo, together with the assembly that
            // called this method.
            return zzTrace(new iStackFrameInfo(Assembly.GetCallingAssembly().GetName(), nestingLevel), info);
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        static ReturnCode zzTrace(iStackFrameInfo f, params object[] info)
        {
            // Every trace path passes through here, so TraceFilters.Exclude applies to trace
            // entries only. Warnings, actions and exceptions call zzWriteEntry directly. Success
            // is returned even when the entry is excluded or the write fails.
            if (!Core.Config.TraceFilters.Exclude(f))
                zzWriteEntry(EntryType.Trace, f, info);

            return ReturnCode.Success;
        }

        public static string TraceKey(object delimitedKey) { return iLog.TraceKey(delimitedKey); }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static ReturnCode Warning(params object[] info)
        {
            // A warning is written whether or not tracing is on, and the method reports Fail.
            zzWriteEntry(EntryType.Warning, new iStackFrameInfo(Assembly.GetCallingAssembly().GetName()), info);
            return ReturnCode.Fail;
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static ReturnCode Warning(StackFrameInfo f, params object[] info)
        {
            // Uses the frame captured when f was constructed, not the location of this call.
            zzWriteEntry(EntryType.Warning, f.Frame, info);
            return ReturnCode.Fail;
        }

        public static void Flush() { iLog.Flush(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnCode WriteEntry(EntryType type, StackFrameInfo f, params object[] info)
        {
            return zzWriteEntry(type, f.Frame, info);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnCode WriteEntry(EntryType type, object entry, StackFrameInfo f)
        {
            return zzWriteEntry(type, f.Frame, new object[] { entry });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnCode WriteEntry(EntryType type, string entry, StackFrameInfo f)
        {
            return zzWriteEntry(type, f.Frame, new object[] { entry });
        }

        public static ReturnCode WriteEntry(EntryType type, string appTitle, string assemblyId, string className, string method, string line, string infoState)
        {
            // The cast maps by numeric value, so both EntryType enums must keep the same members
            // at the same numbers; the same cast is used in zzWriteEntry. This overload writes
            // straight through iLog, so it skips the trace filters and raises neither event.
            iLog.WriteEntry((Coreless.Log.DailyLogger.EntryType)type, appTitle, assemblyId, className, method, line, infoState);
            return ReturnCode.Success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ReturnCode zzWriteEntry(EntryType type, iStackFrameInfo f, params object[] info)
        {
            // Exception listeners are told before the entry is written, and only for Exception
            // entries while State.ShowDeveloperAlerts is set.
            if (type == EntryType.Exception && State.ShowDeveloperAlerts)
            {
                zzNotifyExceptionListeners();
            }

            try
            {
                // AddEntry returns the text that was logged, and that text becomes the
                // AfterWriteEntry payload.
                var logContent = iLog.AddEntry((Coreless.Log.DailyLogger.EntryType)type, App.ShortTitle, f, info);

                // notify log listeners
                zzNotifyLogListeners(logContent);
                return ReturnCode.Success;
            }
            catch
            {
                // Any exception from writing turns into Fail instead of reaching the code that
                // asked to log.
                return ReturnCode.Fail;
            }
        }

        public static event EventHandler BeforeLogException;

        static void zzNotifyExceptionListeners()
        {
            var handler = BeforeLogException;
            if (handler == null) return;

            try
            {
                BeforeLogException?.Invoke(null, EventArgs.Empty);
            }
            catch (Exception x)
            {
                // Clearing the event drops every subscriber, not only the one that threw, before
                // the failure is reported.
                BeforeLogException = null; // we don't want to whine about whining
                iLog.Exception(x, "The exception listener has been removed.");
            }
        }

        public static event EventHandler<StringEventArgs> AfterWriteEntry = delegate { };

        static void zzNotifyLogListeners(string entryText)
        {
            try
            {
                AfterWriteEntry?.Invoke(null, new StringEventArgs(entryText));
            }
            catch (Exception x)
            {
                // Clearing first matters: Log.Exception writes through zzWriteEntry, which calls
                // zzNotifyLogListeners again. With the event now null, that nested call invokes
                // nothing instead of re-running the failing listener. All subscribers are dropped,
                // not only the failing one.
                AfterWriteEntry = null;
                Log.Exception(x, "The log listener will be removed.");
            }
        }
    }

    /// <summary>
    /// Captures an iStackFrameInfo at construction, tagged with the assembly that created it or
    /// with one passed in. Later WriteEntry, Warning or Exception calls can then log that location
    /// instead of their own.
    /// </summary>
    public class StackFrameInfo
    {
        public int DefaultOffset { get { return 1; } }

        public iStackFrameInfo Frame { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StackFrameInfo()
        {
            Frame = new iStackFrameInfo(Assembly.GetCallingAssembly().GetName());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StackFrameInfo(int additionalOffsetFrames)
        {
            // DefaultOffset (1) is added to the extra count, so new StackFrameInfo(2) passes 3 to
            // iStackFrameInfo. The parameterless constructor passes no offset at all.
            Frame = new iStackFrameInfo(Assembly.GetCallingAssembly().GetName(), DefaultOffset + additionalOffsetFrames);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StackFrameInfo(AssemblyName caller)
        {
            Frame = new iStackFrameInfo(caller, DefaultOffset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StackFrameInfo(AssemblyName caller, int additionalOffsetFrames)
        {
            Frame = new iStackFrameInfo(caller, DefaultOffset + additionalOffsetFrames);
        }
    }
}
