/*
 * Forwards to the static Enabled property and AddResolvePath method of
 * Sage.Activation.AssemblyResolver, located through a GacAssemblyLoader rather than the
 * AssemblyLoader used elsewhere. A single loader is built in the static constructor and every call
 * goes through it. The state therefore lives in the loaded type's statics, not in this class.
 */
using Lorrorio.Core;

namespace Lorrorio.OC.Import.JCTran
{
	/// <summary>
	/// Summary description for wSageAssemblyResolver.
	/// </summary>
	internal static class wSageAssemblyResolver
	{
        #region --- Factory methods ---
        private static SageAssemblyResolver mSageAssemblyResolver;
        #endregion
        
        #region --- Constructors ---
        /// <summary>
        /// Static constructor
        /// </summary>
        static wSageAssemblyResolver()
        {
            mSageAssemblyResolver = new SageAssemblyResolver();
        }
        #endregion
        
        #region --- Properties ---

        public static bool Enabled
        {
            get { return mSageAssemblyResolver.Enabled; }
            set { mSageAssemblyResolver.Enabled = value; }
        }

        #endregion

        #region --- Methods ---

        public static void AddResolvePath(string unresolvedURL)
        {
            mSageAssemblyResolver.AddResolvePath(unresolvedURL);
        }
        #endregion

        #region --- Sage.Activation ---

        class SageAssemblyResolver : GacAssemblyLoader
        {
            protected override string AssemblyName
            {
                // A bare assembly name with no .dll suffix, unlike the file names the
                // AssemblyLoader subclasses give.
                get { return "Sage.LS1.Core"; }
            }

            protected override string TypeName
            {
                get { return "Sage.Activation.AssemblyResolver"; }
            }

            public bool Enabled
            {
                // Unboxing cast: a null or non-bool value from the property throws here.
                get { return (bool)GetStaticProperty("Enabled"); }
                set 
                {
                    Log.Trace("value", value);
                    SetStaticProperty("Enabled", value);
                }
            }

            public void AddResolvePath(string unresolvedURL)
            {
                Log.Trace("unresolvedURL", unresolvedURL);
                InvokeStaticMethod("AddResolvePath", unresolvedURL);
            }

        } 
        #endregion
    }
}
