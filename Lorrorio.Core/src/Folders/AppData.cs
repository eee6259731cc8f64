using System;
using System.IO;

namespace Lorrorio.Core.Folders
{
    public static class AppData
    {
        /// <summary>
        /// The casts below depend on this order matching Coreless.iData.Scope.
        /// </summary>
        public enum Scope
        {
            AllUsers, Roaming, Local, Machine = AllUsers, CommonData = AllUsers
        }

        /// <summary>Gets the root folder of application data in the scope provided.</summary>
        /// <param name="scope">
        ///   Indicates whether you want in general AllUsers or Roaming, or specifically Local; click the type for details.
        /// </param>
        public static string Root(Scope scope = Scope.AllUsers)
        {
            return Coreless.iData.Root((Coreless.iData.Scope)scope);
        }

        /// <summary>Gets the Common folder of application data in the scope provided.</summary>
        /// <param name="scope">
        ///   Indicates whether you want in general AllUsers or Roaming, or specifically Local; click the type for details.
        /// </param>
        public static string Common(Scope scope)
        {
            return Coreless.iData.Common((Coreless.iData.Scope)scope);
        }

        /// <summary>Gets the ComponentResources folder of application data in the scope provided.</summary>
        /// <param name="scope">
        ///   Indicates whether you want in general AllUsers or Roaming, or specifically Local; click the type for details.
        /// </param>
        public static string ComponentResources(Scope scope)
        {
            return Coreless.iData.ComponentResources((Coreless.iData.Scope)scope);
        }

        /// <summary>Gets the temporary folder, creating it if needed.</summary>
        public static string Temp
        {
            get { return zzSafeCreateDirectory(Coreless.iData.Temp); }
        }

        /// <summary>
        /// A creation failure is only logged, and the path is returned anyway, so it may not exist.
        /// </summary>
        private static string zzSafeCreateDirectory(string folder)
        {
            try
            {
                Coreless.iDirectory.Create(folder);
            }
            catch (Exception x)
            {
                Log.Exception(x, folder);
            }
            return folder;
        }

        /// <summary>Gets the root folder for the DataFolder of this app on the current machine, using the scope provided.</summary>
        /// <param name="scope">
        ///   Indicates whether you want in general AllUsers or Roaming, or specifically Local; click the type for details.
        /// </param>
        public static string Application(Scope scope)
        {
            return Path.Combine(Root(scope), App.Family);
        }
    }
}
