/*
 * Forwards static calls to one shared OCAutomationClient. The static constructor runs core startup
 * and then builds the client, so the first use of any member does both.
 */
using System.Data.SqlClient;
using Lorrorio.Excel.Clients.Automation;
using CommonSource;

namespace EvmeRix
{
    public class cOCReportNet
    {
        static OCAutomationClient mClient;
        static cOCReportNet()
        {
            // The startup result is discarded, so the client is still built if core setup failed.
            Main.Initialize();
            mClient = new OCAutomationClient();
        }

        public static bool IsOCInstalled()
        {
            return mClient.IsInstalled;
        }


        public static string ReportsFolder()
        {
            return mClient.ReportsFolder;
        }

        public static bool IsValid(string fileName)
        {
            return mClient.IsValid(fileName);
        }



        public static int NewWorkbook(string fileName, string dataFolder,string userName, string password)
        {
            return mClient.NewWorkbook(fileName, dataFolder, userName, password);
        }




    }
}
