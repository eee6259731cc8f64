/*
 * Runs shared core startup; the suffix makes the short title "Office Connector Menu Integration".
 */
using CommonSource;
using System.Windows.Forms;

namespace EvmeRix
{
    class Main
    {
        public static void Initialize()
        {
            iOCID.InitializeCoreApp(" Menu Integration");
        }
    }
}
