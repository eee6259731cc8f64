using System;
using E1Coreless = Lorrorio.Coreless;

namespace Lorrorio.Core
{
    /// <summary>
    /// Process-wide switches. Tracing is shared by every program of the suite through the common
    /// settings, so the log monitor can turn it on or off for all of them.
    /// </summary>
    public static class State
    {
        const string mcSection = "Log";
        static bool? mIsTracing;

        public static event EventHandler<BooleanEventArgs> TracingStateChanged;

        public static bool IsTracing
        {
            get
            {
                if (mIsTracing == null) RefreshTracingState();
                return mIsTracing.Value;
            }
            set
            {
                Settings.SetCommon(mcSection, nameof(IsTracing), value);
                zzSetTracing(value);
            }
        }

        /// <summary>
        /// Picks up a change another process made to the shared tracing setting.
        /// </summary>
        public static void RefreshTracingState()
        {
            zzSetTracing(Settings.GetCommon(mcSection, nameof(IsTracing), false));
        }

        static void zzSetTracing(bool value)
        {
            var changed = mIsTracing != value;
            mIsTracing = value;
            E1Coreless.iLog.IsTracing = value;
            if (changed) TracingStateChanged?.Invoke(null, new BooleanEventArgs(value));
        }

        public static bool IsDeveloperMode
        {
            get { return E1Coreless.State.IsDeveloperMode; }
            set { E1Coreless.State.IsDeveloperMode = value; }
        }

        public static bool ShowDeveloperAlerts
        {
            get { return IsDeveloperMode; }
        }

        public static bool SuppressUI
        {
            get { return E1Coreless.State.SuppressUi; }
            set { E1Coreless.State.SuppressUi = value; }
        }

        public static bool WorkingOffline
        {
            get { return !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
