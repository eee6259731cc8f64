/*
 * Exit codes the setup steps compare against; Cancel and Fail stop the install chain.
 */
namespace CommonSource
{
    static internal class ProcessExitCode
    {
        public const int Cancel =2;
        public const int Fail =-1;
        public const int Success =0;
        public const int Continue =1;
    }
}
