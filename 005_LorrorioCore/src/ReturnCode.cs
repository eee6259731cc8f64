namespace Lorrorio.Core
{
    /// <summary>
    /// Success is 0, and Fail uses -1.
    /// </summary>
    public enum ReturnCode
    {
        Success = 0,
        Cancel = 1,
        Fail = -1
    }
}
