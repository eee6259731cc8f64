using System;
using System.Runtime.InteropServices;
using Lorrorio.Core;
using Lorrorio.CoreUI.UserControls;
using System.Windows.Forms;

namespace Lorrorio.CoreUI
{
    public static class Ctl
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam,
        [MarshalAs(UnmanagedType.LPWStr)]string lParam);

        /// <summary>
        /// Cue text is the grey hint shown in an empty edit box. The string goes through as wide
        /// characters because of LPWStr.
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;

        // Fast explanation
        // True will produce a flicker-drawn control.  on your main machine, you may
        // not even be able to tell the difference, but on older machines, like XP,
        // this makes a black flash for each control as it redraws.   The effect is a troll
        // below the main form and it doesn't exactly flicker, so it's not noticeable until
        // there are a lot up your flicker-drawn controls.  So now, I only flicker-draw when
        // You aren't in a TerminalServer session, where this flicker is really pronounced.
        public static bool DoubleBuffer
        {
            get { return !SystemInformation.TerminalServerSession; }
        }

        /// <summary>
        /// Touching Handle creates the window handle if it does not exist yet, so this can be
        /// called before the form is shown.
        /// </summary>
        public static void SetCueText(TextBox textBox, string text)
        {
            SendMessage(textBox.Handle, EM_SETCUEBANNER, IntPtr.Zero, text);
        }

        public static ControlStyles NoFlickerControlStyle
        {
            get
            {
                // Returns no styles in a remote session, matching DoubleBuffer above, so callers
                // get plain painting there.
                if (SystemInformation.TerminalServerSession)
                    return 0;

                return ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer;
            }
        }

        /// <summary>
        /// All overloads funnel into one dynamic call. Any type passed must expose SelectAll and
        /// Focus, or the binder throws at run time and the exception is logged.
        /// </summary>
        public static ReturnCode SelectedWithFocus(Control ctl)
        {
            return zSelectedWithFocus(ctl);
        }

        public static ReturnCode SelectedWithFocus(TextBox TextBox)
        {
            return zSelectedWithFocus(TextBox);
        }

        public static ReturnCode SelectedWithFocus(ComboBox ComboBox)
        {
            return zSelectedWithFocus(ComboBox);
        }

        public static ReturnCode SelectedWithFocus(PasswordTextBox PasswordTextBox)
        {
            return zSelectedWithFocus(PasswordTextBox);
        }

        public static ReturnCode SelectedWithFocus(FindScroller FindScroller)
        {
            return zSelectedWithFocus(FindScroller);
        }

        public static ReturnCode SelectedWithFocus(EllipsisTextBox EllipsisTextBox)
        {
            return zSelectedWithFocus(EllipsisTextBox);
        }

        private static ReturnCode zSelectedWithFocus(dynamic ovControl)
        {
            try
            {
                ovControl.SelectAll();
                ovControl.Focus();
                // Zero means success. On failure the logged exception's code is returned instead.
                return 0;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex);
            }
        }
    }
}
