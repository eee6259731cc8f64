/*
 * Entry point: initializes the app, returning -1 on failure, then returns the installer chain's
 * exit code.
 */
using CommonSource;
using Lorrorio.CoreUI;
using Lorrorio.Deployments;

namespace SetupOC2I
{
    class Program
    {
        static int Main(string[] args)
        {
            if (!CoreHelper.Initialize("OC2", "Office Connector Setup", "Office Connector Setup"))
                return -1;
            return CoreyImplementation.RunInstallers(args);
        }
    }
}
