using System;
using System.Runtime.InteropServices;

namespace EvmeRix
{
    /// <summary>
    /// The class GUID and ProgId form the COM registration contract; changing either breaks hosts
    /// that create this object by name or CLSID.
    /// </summary>
    [Guid("F7F94B6B-8F48-4E52-9128-92C9E116127A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EvmeRix.OCReport")]
    [ComVisible(true)]
    public class OCReport : IOCReport
    {
        /// <summary>
        /// Core initialisation is idempotent, so running it here as well as in cOCReportNet is
        /// harmless and covers COM activation of this class first.
        /// </summary>
        static OCReport()
        {
            Main.Initialize();
        }

        /// <summary>
        /// Only using the integration API (the automation API) for the timebeing.
        /// </summary>
        /// <returns></returns>
        public bool IsOCInstalled()
        {
            return cOCReportNet.IsOCInstalled();
        }

        /// <summary>
        /// returns the reports folder.
        /// </summary>
        /// <returns></returns>
        public string ReportsFolder()
        {
            return cOCReportNet.ReportsFolder();
        }


        /// <summary>
        /// Wrapper to isvalid
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool IsValid(string fileName)
        {
            return cOCReportNet.IsValid(fileName);
        }


        /// <summary>
        /// The credentials are passed through unchanged to the automation client; this wrapper adds
        /// no checks.
        /// </summary>
        public int NewWorkbook(string fileName, string dataFolder, string userName, string password)
        {
            return cOCReportNet.NewWorkbook(fileName, dataFolder, userName, password);
        }



    }
}
