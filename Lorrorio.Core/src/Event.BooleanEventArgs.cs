/*
 * Event data carrying one settable bool, which is false when the parameterless constructor is
 * used.
 */
using System;

namespace Lorrorio.Core
{
    public class BooleanEventArgs : EventArgs
    {
        public BooleanEventArgs()
        {
        }

        public BooleanEventArgs(bool value)
        {
            Value = value;
        }
        public bool Value { get; set; }
    }
}
