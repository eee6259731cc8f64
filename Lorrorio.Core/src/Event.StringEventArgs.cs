/*
 * Event data classes: a settable string, a string with the standard cancel flag, and a ReturnCode,
 * which CustomSelectEventArgs extends with an object Value. Parameterless constructors leave Text
 * null and Cancel false.
 */
using System;

namespace Lorrorio.Core
{
    public class StringEventArgs : EventArgs
    {
        public StringEventArgs()
        {

        }

        public StringEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public class CancelableStringEventArgs : System.ComponentModel.CancelEventArgs
    {
        public CancelableStringEventArgs()
        {

        }

        /// <summary>
        /// The initial Cancel value is passed to CancelEventArgs, where handlers can read and
        /// change it.
        /// </summary>
        public CancelableStringEventArgs(string text, bool cancel) : base(cancel)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public class ReturnCodeEventArgs : EventArgs
    {
        public ReturnCodeEventArgs()
        {

        }

        public ReturnCodeEventArgs(ReturnCode returnCode)
        {
            ReturnCode = returnCode;
        }

        public ReturnCode ReturnCode { get; set; }
    }

    public class CustomSelectEventArgs : ReturnCodeEventArgs
    {
        public object Value { get; set; }
    }
}
