namespace Lorrorio.Core
{
    /// <summary>
    /// Success is 0, and Fail uses -1. The suite's programs name these values in several ways; each
    /// other name below stands for the value it equals.
    /// </summary>
    public enum ReturnCode
    {
        Success = 0,
        Cancel = 1,
        Fail = -1,

        OK = Success, Ok = Success, SUCCESS = Success, Successful = Success, NoErr = Success, NoError = Success, eOK = Success,
        CANCEL = Cancel, UserCanceled = Cancel, UserCancelled = Cancel,
        Failure = Fail, Failed = Fail, Error = Fail, Exception = Fail, GeneralError = Fail, Unexpected = Fail, failUnsuccessful = Fail,

        /// <summary>Success with nothing to do.</summary>
        eOK_NoAction = 2,
        /// <summary>Input refused and the user told.</summary>
        Warning = 3,
        /// <summary>Not done.</summary>
        Unchecked = 4,
        TIMEOUT = 5,
        NotRange = 6,
        None = 7,
        CompileError = 8,
        DictKeyReadError = 9,
        DatabaseDoesNotExist = 10
    }
}
