/*
 * Opens a connection to a Sage company data folder by loading Sage.Data.CRE.Connect.dll at run
 * time. The constructor gets a session object from CRESessionFactory and sets the data folder and
 * credentials on it. Only then does it ask ConnectionProvider to establish the company
 * connections, so those values must be in place first. Each provider sits in a private static
 * class that builds its loader once and forwards to a static method of the loaded type.
 */
using Lorrorio.Core;

namespace Lorrorio.OC.Import.JCTran
{
	/// <summary>
	/// This encapsulates the interaction with the Sage.Data.CRE 
	/// namespace assembly.
	/// </summary>
	internal class wCRESession
	{
		#region Sage.Data.CRE Invocations

		internal wCRESession(string dataFolder, string userName, string password)
		{
            Log.Trace("Creating CRE Session");
			Session = wCRESessionFactory.GetCRESession();
            Log.Trace("Setting folder and credentials");
			Session.CompanyDataFolder = dataFolder;
			Session.UserName = userName;
			Session.Password = password;
            Log.Trace("Establishing company connection");
			wConnectionProvider.EstablishCompanyConnections(Session);
		}

        /// <summary>
        /// Typed dynamic because the session class comes from an assembly loaded at run time.
        /// Members such as CompanyDataFolder are bound when used, so a missing member fails with a
        /// RuntimeBinderException rather than at compile time. It is assigned only in the
        /// constructor.
        /// </summary>
        internal dynamic Session { get; private set; } 
		#endregion

        #region --- Sage.Data.CRE.Connect ---

        private static class wCRESessionFactory
        {
            private static CRESessionFactory mCRESessionFactory;

            static wCRESessionFactory()
            {
                mCRESessionFactory = new CRESessionFactory();
            }

            internal static object GetCRESession()
            {
                Log.Trace("Invoking GetCRESession");
                return mCRESessionFactory.GetCRESession();
            }

            private class CRESessionFactory : AssemblyLoader
            {
                protected override string AssemblyName
                {
                    get { return "Sage.Data.CRE.Connect.dll"; }
                }

                protected override string TypeName
                {
                    get { return "Sage.Data.CRE.CRESessionFactory"; }
                }

                public object GetCRESession()
                {
                    // The result comes back as object and becomes dynamic once stored in Session.
                    return InvokeStaticMethod("GetCRESession");
                }
            }
        }

        private static class wConnectionProvider
        {
            private static ConnectionProvider mConnectionProvider;

            static wConnectionProvider()
            {
                mConnectionProvider = new ConnectionProvider();
            }

            internal static void EstablishCompanyConnections(dynamic creSession)
            {
                mConnectionProvider.EstablishCompanyConnections(creSession);
            }

            private class ConnectionProvider : AssemblyLoader
            {
                protected override string AssemblyName
                {
                    get { return "Sage.Data.CRE.Connect.dll"; }
                }

                protected override string TypeName
                {
                    get { return "Sage.Data.CRE.ConnectionProvider"; }
                }

                internal void EstablishCompanyConnections(dynamic creSession)
                {
                    InvokeStaticMethod("EstablishCompanyConnections", creSession);
                }
            }
        }

        #endregion

	}

}
