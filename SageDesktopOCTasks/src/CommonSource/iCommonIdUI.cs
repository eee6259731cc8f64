using System.Windows.Forms;

namespace CommonSource
{
    /// <summary>
    /// Same overloads as iCommonId, with a warning box shown when initialization fails.
    /// </summary>
    internal static class iCommonIdUi
    {
        //Currently, companyname is always the same
        //variations on product name
        //Appfamily is the name used as parent folder for this product within shared/common folders
        //LongTitle includes the company
        //ShortTitle does not contain company

        //*)}{************************************************************
        internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase)
        {
            return InitializeCoreAppUi(appFamily, appTitleBase, string.Empty);
        }

        //*){************************************************************
        internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase, string appTitleSuffix)
        {
            return InitializeCoreAppUi("Northwind Labs", appFamily, appTitleBase, appTitleSuffix);
        }

        //*){************************************************************}
        internal static bool InitializeCoreAppUi(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
        {
            bool svResult = iCommonId.InitializeCoreApp(companyName, appFamily, appTitleBase, appTitleSuffix);

            // The message box appears even in silent runs, because this layer does not check
            // State.SuppressUI.
            if (!svResult) MessageBox.Show("Unable to initialize " + appTitleBase + ".", appTitleBase, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return svResult;
        }
    }
}
