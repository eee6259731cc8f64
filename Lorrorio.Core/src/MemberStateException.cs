/*
 * Wraps an exception, keeping its message, together with arbitrary caller values. innerEx must not
 * be null, since its Message is read.
 */
using System;

namespace Lorrorio.Core
{
    [Serializable]
    public class MemberStateException : Exception
    {
        public MemberStateException(Exception innerEx, params object[] memberState) : base(innerEx.Message, innerEx)
        {
            MemberState = memberState;
        }

        public object[] MemberState { get; protected set; }
    }
}
