using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Coreless.CompanyInfo.Assemblies;

namespace CommonSource
{
    #region CoreHelper
    internal static class CoreHelper
    {
        #region Fields
        /// <summary>
        /// Stays false after a failed attempt, so a later call retries initialisation instead of
        /// caching the failure.
        /// </summary>
        private static bool mInitialized = false;
        private static bool mResolverIsInitialized = false;
        #endregion

        #region Init
        /// <summary>
        /// Initializes the Core when we have to use it, if it is not initialized already.
        /// </summary>
        /// <param name="family">e.g. "TransCentral"</param>
        /// <param name="title">e.g. "TransCentral"</param>
        /// <returns>true of the function succeeded, false if it failed.</returns>
        internal static bool Initialize(string family, string title)
        {
            return Initialize(family, title, title);
        }

        /// <summary>
        /// Initializes the Core when we have to use it, if it is not initialized already.
        /// </summary>
        /// <param name="family">e.g. "TransCentral"</param>
        /// <param name="longTitle">e.g. "TransCentral"</param>
        /// <param name="shortTitle">e.g. "TC"</param>
        /// <returns>true of the function succeeded, false if it failed.</returns>
        internal static bool Initialize(string family, string longTitle, string shortTitle)
        {
            // The resolver must be hooked before the core starts, because core startup may load
            // shared assemblies that need redirecting.
            InitializeAssemblyResolver();

            return InitializeEx(family, longTitle, shortTitle);
        }

        /// <summary>
        /// Initializes the Core when we have to use it, if it is not initialized already.
        /// </summary>
        /// <param name="family">e.g. "TransCentral"</param>
        /// <param name="longTitle">e.g. "TransCentral"</param>
        /// <param name="shortTitle">e.g. "TC"</param>
        /// <returns>true of the function succeeded, false if it failed.</returns>
        private static bool InitializeEx(string family, string longTitle, string shortTitle)
        {
            if (!mInitialized)
            {
                mInitialized = InitializeApp(family, longTitle, shortTitle);
            }

            return mInitialized;
        }

        /// <summary>
        /// Initializes the AssemblyResolver. Calling this function is optional, since this function
        /// is automatically invoked by the Initialize methods.
        /// </summary>
        public static void InitializeAssemblyResolver()
        {
            // Avoid initializing the AssemblyResolver multiple time.
            // Remark: If the AppDomain is changed during the execution of the program, the AssemblyResolver
            // might neet to be re-initialized.
            if (mResolverIsInitialized)
                return;

            // Subscribed once per AppDomain; a second subscription would call the handler twice
            // for every failed load.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
            mResolverIsInitialized = true;
        }

        /// <summary>
        /// This assembly resolver resolves the version of the requested assembly to
        /// the version of the assemblies in the shared assemblies directory.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="args">The event arguments.</param>
        /// <returns>The loaded assembly, or null if the assembly cannot be resolved.</returns>
        private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            // Satellite resource lookups are declined so localisation falls back to neutral
            // resources instead of probing the shared directory.
            if (KnownAssemblies.MakeKey(args.Name).ToLower().EndsWith(".resources"))
            {
                return null;
            }

            return SharedAssemblies.TryResolve(args);
        }
        #endregion

        #region Trace
        private static void Trace(params object[] info)
        {
        }
        #endregion




        #region InitializeApp
        private static bool InitializeApp(string family, string longTitle, string shortTitle)
        {
            try
            {
                // Any exception from core start-up is logged and turned into false, so callers
                // only ever see a boolean result.
                AppUI.Initialize(family, longTitle, shortTitle);

                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "family", family, "longTitle", longTitle, "shortTitle", shortTitle);

                return false;
            }
        }
        #endregion
    }
    #endregion


    #region iCommonId
    internal static class iCommonId
    {
        #region CoreApp
        internal static bool InitializeCoreApp(string appFamily, string appTitleBase)
        {
            // With an empty suffix, a base of "Office Connector" gives short title "Office
            // Connector" and long title "Northwind Office Connector".
            return InitializeCoreApp("Northwind", appFamily, appTitleBase, String.Empty);
        }

        internal static bool InitializeCoreApp(string appFamily, string appTitleBase, string appTitleSuffix)
        {
            return InitializeCoreApp("Northwind", appFamily, appTitleBase, appTitleSuffix);
        }

        internal static bool InitializeCoreApp(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
        {
            string shortTitle = appTitleBase + appTitleSuffix;
            // Trim removes the trailing space when shortTitle is empty, so an empty title gives
            // just the company name.
            string longTitle = (companyName + " " + shortTitle).Trim();

            return CoreHelper.Initialize(appFamily, longTitle, shortTitle);
        }
        #endregion
    }
    #endregion

    #region iCommonIdUi
    internal static class iCommonIdUi
    {
        #region CoreAppUi
        internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase)
        {
            return InitializeCoreAppUi(appFamily, appTitleBase, String.Empty);
        }

        internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase, string appTitleSuffix)
        {
            return InitializeCoreAppUi("Northwind", appFamily, appTitleBase, appTitleSuffix);
        }

        internal static bool InitializeCoreAppUi(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
        {
            bool result = iCommonId.InitializeCoreApp(companyName, appFamily, appTitleBase, appTitleSuffix);

            if (!result)
            {
                // Only this UI layer warns the user; the non-UI path in iCommonId fails silently
                // apart from the log entry.
                MessageBox.Show("Unable to initialize " + appTitleBase + ".", appTitleBase, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return result;
        }
        #endregion 
    }
    #endregion


    #region iOCID
    internal static class iOCID
    {
        #region constants and variables	
        public static readonly string DesktopAssembly = "Lorrorio.OfficeConnector.Desktop.exe";
        #endregion

        #region public method
        public static bool InitializeCoreApp(string appTitleSuffix = "")
        {
            // A suffix of " Menu Integration" yields short title "Office Connector Menu
            // Integration" and long title "Fabrikam Office Connector Menu Integration".
            return iCommonIdUi.InitializeCoreAppUi("Fabrikam", "OC2", AppName, appTitleSuffix);
        }
        #endregion

        #region public properties
        public static string AppName
        {
            get
            {
                return "Office Connector";
            }
        }
        #endregion
    }
    #endregion



}
