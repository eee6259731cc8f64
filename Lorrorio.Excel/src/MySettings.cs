using Lorrorio.Core;

namespace Lorrorio.Excel
{
    public static class MySettings
    {
        /// <summary>
        /// Preferences are read on every property access, so a changed value takes effect on the
        /// next wait without a restart.
        /// </summary>
        private static Settings mPrefSettings = new Settings("ExcelClient", "Preferences", false);

        /// <summary>
        /// A data source's AutoFilter with hundreds of thousands of rows takes several minutes to sort.
        /// </summary>
        public static int AutoFilterTimeout
        {
            get
            {
                Log.Trace("ManagedThreadId", System.Threading.Thread.CurrentThread.ManagedThreadId);
                // Default 600000 ms is 10 minutes; the value is in milliseconds, as
                // IntervalTracker and the tick-count comparison expect.
                return mPrefSettings.Get("AutoFilterTimeout", 600000);  // 10 minutes
            }
            set
            {
                mPrefSettings.Set("AutoFilterTimeout", value);
            }
        }

        /// <summary>
        /// For how long do we guarantee that a Worksheet persists after Activate()/Select().
        /// </summary>
        public static int InteractiveTimeout
        {
            get
            {
                // Stored under the key "KeepRetainTimeout", not the property name; renaming the
                // key loses saved values.
                return mPrefSettings.Get("KeepRetainTimeout", 10000);  // 10 seconds
            }
            set
            {
                mPrefSettings.Set("KeepRetainTimeout", value);
            }
        }

    }
}
