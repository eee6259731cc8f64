using System;

namespace Lorrorio.Core.Utility
{
    /// <summary>
    /// This class provides a simple way to track time elapsed. It is commonly
    /// used for debugging to determine how long a specific method takes to run.
    /// 
    /// Tracked time is not persistent between application sessions.
    /// 
    /// </summary>
    /// <remarks>
    /// Use one of these to determine if you have waited long enough, 
    /// </remarks>
    public class IntervalTracker
    {
        public IntervalTracker()
        {
            Reset(-1);
        }

        public IntervalTracker(int milliseconds)
        {
            Reset(milliseconds);
        }

        public static int UnsignedTickCount
        {
            get
            {
                // Masking off the sign bit keeps the count non-negative after TickCount wraps past
                // int.MaxValue (about 24.8 days of uptime).
                return Environment.TickCount & int.MaxValue;
            }
        }

        private object mThreadLocker = new System.Object();

        public int Interval { get; set; }

        public int InitialTickCount { get; private set; }

        public bool IsElapsed
        {
            get
            {
                lock (mThreadLocker)
                {
                    // The comparison is strict, so with Interval -1 (the default constructor) the
                    // tracker reads as elapsed immediately. The lock does not cover Reset or the
                    // Interval setter.
                    return MillisecondsElapsed > Interval;
                }
            }
        }

        private int MillisecondsElapsed
        {
            get
            {
                // Masking the difference keeps it correct when the masked count wraps between
                // Reset and now.
                return (UnsignedTickCount - InitialTickCount) & int.MaxValue;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ReturnCode TraceTimeElapsed(string operation, params object[] info)
        {
            if (!State.IsTracing)
            {
                return ReturnCode.Success;
            }
            // NoInlining keeps this method as its own frame, so GetCallingAssembly reports the
            // caller's assembly.
            return Log.TraceFromWrapper(new Coreless.iStackFrameInfo(System.Reflection.Assembly.GetCallingAssembly().GetName()), TimeElapsedLogString(operation, info));
        }

        public string TimeElapsedLogString(string operation, params object[] info)
        {
            if (!State.IsTracing)
            {
                return "Tracing is disabled";
            }

            string strData = Str.ParamArrayToString(info);
            if (!string.IsNullOrEmpty(strData))
            {
                strData = " -- " + strData;
            }

            // The tab-separated raw millisecond count at the end lets the log be split by column.
            return string.Format("{0} completed in {1}{2}{3}{4}", operation, Str.ElapsedTime(InitialTickCount), strData, "\t", MillisecondsElapsed);
        }

        public void Reset()
        {
            InitialTickCount = UnsignedTickCount;
        }

        public void Reset(int newInterval)
        {
            // The start time is taken before the interval is set, so the timer begins at the call.
            Reset();
            Interval = newInterval;
        }
    }
}
