/*
 * Keeps a count of running tasks for each control and shows the wait cursor while that count is
 * above zero. BeginTask raises the count and sets the wait cursor. EndTask lowers it and goes back
 * to the default cursor once the count is zero or below, so nested Begin/End pairs keep the wait
 * cursor until the outermost End. Overloads without a control use a private placeholder control,
 * so they still set Cursor.Current. SuspendTask shows the default cursor without changing the
 * count, and ResumeTask reapplies whatever cursor the count calls for.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lorrorio.CoreUI
{
    [System.Diagnostics.DebuggerStepThrough()]
    public static class MousePointer
    {
        /// <summary>
        /// Windows mouse button message numbers; IsButtonMessage relies on them running without
        /// gaps from left-down to middle double-click.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_LBUTTONDBLCLK = 0x203;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_RBUTTONUP = 0x205;
        private const int WM_RBUTTONDBLCLK = 0x206;
        private const int WM_MBUTTONDOWN = 0x207;
        private const int WM_MBUTTONUP = 0x208;
        private const int WM_MBUTTONDBLCLK = 0x209;
        internal const int WM_CONTEXTMENU = 0x7B;

        private static Control dummyControl;

        static MousePointer()
        {
            // Registered up front so the parameterless EndTask and ResumeTask always find a
            // counter.
            dummyControl = new Control();
            mCounters = new Dictionary<Control, cCounter>();
            mCounters.Add(dummyControl, new cCounter());
        }

        public static void BeginTask()
        {
            zzBeginTask(dummyControl);
        }

        public static void BeginTask<T>(T container) where T : Control
        {
            zzBeginTask(container);
        }

        private static void zzBeginTask<T>(T container) where T : Control
        {
            cCounter loCounter;
            // A control's first BeginTask creates its counter, and nothing in this class removes
            // the entry afterwards.
            if (!mCounters.TryGetValue(container, out loCounter))
            {
                loCounter = new cCounter();
                mCounters.Add(container, loCounter);
            }

            // Example: two BeginTask calls give 2; one EndTask leaves 1 and the wait cursor stays;
            // the second EndTask gives 0 and the default cursor.
            loCounter.Increment();

            zzSetCursor(Cursors.WaitCursor, container);
        }

        public static void EndTask()
        {
            zzEndTask(dummyControl);
        }

        public static void EndTask<T>(T container) where T : Control
        {
            zzEndTask(container);
        }

        private static void zzEndTask<T>(T container) where T : Control
        {
            cCounter loCounter;
            if (mCounters.TryGetValue(container, out loCounter))
            {
                // There is no lower bound here; zzCurrentMouseCursor treats zero and anything
                // below it as idle.
                loCounter.Decrement();
            }
            else
            {
                // The unknown control still reaches the cursor update. Its lookup throws, and the
                // catch below raises a second alert.
                Messaging.DeveloperAlert(new System.InvalidOperationException("EndTask called without a corresponding BeginTask"));
            }
            try
            {
                zzSetCursor(zzCurrentMouseCursor(container), container);
            }
            catch (System.InvalidOperationException)
            {
                Messaging.DeveloperAlert("EndTask called without a corresponding BeginTask");
            }
        }

        private static Cursor zzCurrentMouseCursor<T>(T container) where T : Control
        {
            cCounter loCounter;
            if (mCounters.TryGetValue(container, out loCounter))
            {
                if (loCounter.Value <= 0)
                {
                    return Cursors.Default;
                }
                return Cursors.WaitCursor;
            }

            // Reached only for a control never passed to BeginTask; the exception is logged and
            // rethrown for the callers' catch blocks.
            var loEx = new System.InvalidOperationException("Trying to change cursor for container not present in collection.");

            Core.Log.Exception(loEx);
            throw loEx;
        }

        private static void zzSetCursor<T>(Cursor cursor, T container) where T : Control
        {
            // The control's Cursor persists for that control, while Cursor.Current changes the
            // pointer at once.
            container.Cursor = cursor;
            Cursor.Current = cursor;
        }

        private static Dictionary<Control, cCounter> mCounters;

        public static void SuspendTask()
        {
            zzSuspendTask(dummyControl);
        }

        public static void SuspendTask<T>(T container) where T : Control
        {
            zzSuspendTask(container);
        }

        private static void zzSuspendTask<T>(T container) where T : Control
        {
            // The counter is untouched, so a later ResumeTask brings back the wait cursor if a
            // task is still counted.
            zzSetCursor(Cursors.Default, container);
        }

        public static void ResumeTask()
        {
            zzResumeTask(dummyControl);
        }
        public static void ResumeTask<T>(T container) where T : Control
        {
            zzResumeTask(container);
        }

        private static void zzResumeTask<T>(T container) where T : Control
        {
            try
            {
                // A control that was never begun is ignored silently here, unlike in EndTask.
                if (mCounters.ContainsKey(container))
                {
                    zzSetCursor(zzCurrentMouseCursor(container), container);
                }
            }
            catch (System.InvalidOperationException)
            {
                Messaging.DeveloperAlert("ResumeTask called without a corresponding SuspendTask");
            }
        }

        public static bool IsButtonMessage(int msg)
        {
            // Example: every value from 0x201 to 0x209 counts, so both left-down and middle
            // double-click match, while WM_CONTEXTMENU (0x7B) does not.
            return (msg >= WM_LBUTTONDOWN && msg <= WM_MBUTTONDBLCLK) ? true : false;
        }

        public static bool IsButtonDown(int msg, out MouseButtons button)
        {
            switch (msg)
            {
                case WM_LBUTTONDOWN:
                    button = MouseButtons.Left;
                    return true;
                case WM_RBUTTONDOWN:
                    button = MouseButtons.Right;
                    return true;
                case WM_MBUTTONDOWN:
                    button = MouseButtons.Middle;
                    return true;
                default:
                    button = MouseButtons.None;
                    return false;
            }
        }

        public static bool IsButtonUp(int msg, out MouseButtons button)
        {
            switch (msg)
            {
                case WM_LBUTTONUP:
                    button = MouseButtons.Left;
                    return true;
                case WM_RBUTTONUP:
                    button = MouseButtons.Right;
                    return true;
                case WM_MBUTTONUP:
                    button = MouseButtons.Middle;
                    return true;
                default:
                    button = MouseButtons.None;
                    return false;
            }
        }

        public static bool IsDoubleClick(int msg, out MouseButtons button)
        {
            switch (msg)
            {
                case WM_LBUTTONDBLCLK:
                    button = MouseButtons.Left;
                    return true;
                case WM_RBUTTONDBLCLK:
                    button = MouseButtons.Right;
                    return true;
                case WM_MBUTTONDBLCLK:
                    button = MouseButtons.Middle;
                    return true;
                default:
                    button = MouseButtons.None;
                    return false;
            }
        }

        public static bool IsRightButtonUp(int msg)
        {
            return msg == WM_RBUTTONUP ? true : false;
        }

        public static bool IsRightButtonDown(int msg)
        {
            return msg == WM_RBUTTONDOWN ? true : false;
        }

        public static bool IsRightButtonDownOrUp(int msg)
        {
            return (msg == WM_RBUTTONDOWN || msg == WM_RBUTTONUP) ? true : false;
        }

        /// <summary>
        /// A reference type, so the counter fetched from the dictionary is changed in place without
        /// being stored again.
        /// </summary>
        private class cCounter
        {
            private int mValue;



            public void Increment()
            {
                mValue += 1;
            }

            public void Decrement()
            {
                mValue -= 1;
            }

            public int Value
            {
                get { return mValue; }
            }
        }
    }
}
