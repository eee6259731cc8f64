/*
 * Process exit codes: 0 success, 1 continue, 2 cancel, -1 fail.
 */
namespace CommonSource
{
    internal static class ProcessExitCode
    {
        public const int Cancel = 2;
        public const int Fail = -1;
        public const int Success = 0;
        public const int Continue = 1;
    }
}
