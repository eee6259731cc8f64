/*
 * Static start-up hub for the UI layer. Its static constructor runs once, before the first member
 * is used. It prepares the log monitor and checks for the tracing gesture, and any exception goes
 * to Messaging.HandleUnexpected. Initialize only forwards the application names to
 * Core.App.Initialize.
 */
using System;
using System.Windows.Forms;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.UserControls;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI
{
    public static class AppUI
    {
        static AppUI()
        {
            try
            {
                ApplicationMonitor.Initialize();
                CheckForTraceGesture();
            }
            catch (Exception ex)
            {
                Messaging.HandleUnexpected(ex);
            }
        }

        public static void CheckForTraceGesture()
        {

            // Only Shift on its own counts; Shift held together with Ctrl or Alt does not turn
            // tracing on.
            if (Control.ModifierKeys != Keys.Shift)
                return;

            State.IsTracing = true;
            ApplicationMonitor.IsVisible = true;
        }

        public static void Initialize(string family, string longTitle, string shortTitle)
        {
            Core.App.Initialize(family, longTitle, shortTitle);
        }

    }
}
