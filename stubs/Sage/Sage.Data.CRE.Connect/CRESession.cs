// Stand-in for the accounting host's company session (Sage.Data.CRE.Connect): a session names a
// company data folder and the user working in it; establishing the company connections accepts
// only a folder that exists.
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Sage.STO.TransactionService")]

namespace Sage.Data.CRE
{
    public class CRESession
    {
        public string CompanyDataFolder { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        internal bool IsConnected { get; set; }
    }

    public static class CRESessionFactory
    {
        public static CRESession GetCRESession()
        {
            return new CRESession();
        }
    }

    public static class ConnectionProvider
    {
        public static void EstablishCompanyConnections(CRESession session)
        {
            if (string.IsNullOrEmpty(session.CompanyDataFolder) || !Directory.Exists(session.CompanyDataFolder))
                throw new DirectoryNotFoundException("The company data folder " + session.CompanyDataFolder + " does not exist.");
            session.IsConnected = true;
        }
    }
}
