/*
 * Shared settings for the app: constants naming its ini file and its own tag, plus a static
 * bpUseDb flag that starts out false.
 */
using Lorrorio.Core.Utility;
using Lorrorio.Core;

namespace Lorrorio.Paris
{
    static class basMain
    {
        #region Declarations ************************************************************
              
        private const string smcModule = "basMain";
        
        public const string spcIniFile = "e1Paris.ini";
        public const string spcXTagThisApp = "Paris";
        
        public static bool bpUseDb = false;
        
        #endregion *******************************************************************
    }
}
