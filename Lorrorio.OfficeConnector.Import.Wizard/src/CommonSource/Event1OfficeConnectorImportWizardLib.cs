/*
 * Joins a company name, base title and suffix into application titles, passes them to
 * CoreHelper.Initialize, and shows a warning box if that call fails. iOCID supplies fixed company
 * and family values for this path. The rest of the file declares the COM contract for the wizard:
 * a dual interface with the entry point, an IDispatch event interface whose callbacks return
 * results through ref parameters, matching delegates, and two enums of distinct bit values.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace CommonSource
{
    static class iCommonId
    {
        // Initializes Core's application identification.
        internal static bool InitializeCoreApp( string appFamily,
                                                string appTitleBase )
        {
            // Supplies a fixed company name and an empty suffix, so the plain title equals
            // appTitleBase.
            return InitializeCoreApp( "Event 1", appFamily, appTitleBase, string.Empty );
        }

        internal static bool InitializeCoreApp( string appFamily,
                                                string appTitleBase,
                                                string appTitleSuffix )
        {
            return InitializeCoreApp( "Event 1", appFamily, appTitleBase, appTitleSuffix );
        }

        internal static bool InitializeCoreApp( string companyName,
                                                string appFamily,
                                                string appTitleBase,
                                                string appTitleSuffix )
        {
            // The suffix is appended with no separator, so a caller wanting a space must include
            // it; for example "Import" plus "2" gives "Import2".
            string appTitle = appTitleBase + appTitleSuffix;
            // Trim strips the joining space when companyName is empty: "" + " " + "Import" becomes
            // "Import".
            string appTitleBestComplies = ( companyName + " " + appTitle ).Trim();
            // Passes the result of the Initialize call back unchanged, after handing it both the
            // company-prefixed title and the plain title.
            return CoreHelper.Initialize( appFamily, appTitleBestComplies, appTitle );
        }
    }

    static class iCommonIdUi
    {
        // Initializes Core's application identification.
        internal static bool InitializeCoreAppUi( string appFamily,
                                                  string appTitleBase )
        {
            return InitializeCoreAppUi( appFamily, appTitleBase, string.Empty );
        }

        internal static bool InitializeCoreAppUi( string appFamily,
                                                  string appTitleBase,
                                                  string appTitleSuffix )
        {
            return InitializeCoreAppUi( "Event 1", appFamily, appTitleBase, appTitleSuffix );
        }

        internal static bool InitializeCoreAppUi( string companyName,
                                                  string appFamily,
                                                  string appTitleBase,
                                                  string appTitleSuffix )
        {
            // Only a failed initialization shows a dialog, and its text and caption use
            // appTitleBase without the suffix.
            bool    bInitialized = iCommonId.InitializeCoreApp( companyName, appFamily, appTitleBase, appTitleSuffix );
            if ( ! bInitialized )
            {
                MessageBox.Show( "Unable to initialize " + appTitleBase + ".",
                                 appTitleBase,
                                 MessageBoxButtons.OK,
                                 MessageBoxIcon.Warning );
            }
            return bInitialized;
        }
    }

    static class iOCID
    {
        /// <summary>
        /// The suffix is optional and defaults to empty. Calls go through the UI overload, so a
        /// failure also shows the warning box.
        /// </summary>
        public static bool InitializeCoreApp( string appTitleSuffix = "" )
        {
            return iCommonIdUi.InitializeCoreAppUi( "Contoso", "OC2", AppName, appTitleSuffix );
        }

        /// <summary>
        /// Returns the same constant on every read, and InitializeCoreApp uses it as the base
        /// title.
        /// </summary>
        public static string AppName            { get { return "Office Connector"; } }

        public static readonly string DesktopAssembly = "Lorrorio.OfficeConnector.Desktop.exe";
    }
}

namespace Lorrorio.OC.Import.Wizard
{
    /// <summary>
    /// A dual interface can be called through both early-bound and late-bound IDispatch COM
    /// clients. COM clients find it by this fixed GUID.
    /// </summary>
    [Guid("25A95499-28FA-46A1-9FE9-88A8DB212416")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IWizard
    {
        /// <summary>
        /// The DispId identifies this method to late-bound callers, so it must stay fixed. Each ref
        /// parameter carries a value in and can return a changed one.
        /// </summary>
        [DispId(1)]
        int ShowWizard(Microsoft.Office.Interop.Excel.Workbook workbook, string FileFormatsDir, int EnabledFormats, ref string[] NamedRanges, ref string TargetCell, ref string FileFormat, ref string Parent, ref string RowType, ref string RowKey, ref string[,] ColumnValues, ref bool CreateEntryGrid);

        [DispId(2)]
        int Test(string TestValue);

    }

    /// <summary>
    /// Dispatch-only, so callers reach these members through the DispIds below. Results come back
    /// through the ref parameters, not return values.
    /// </summary>
    [Guid("39BC52FD-DA37-4C31-B7E7-BB4EBEBECEA5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IWizardEvents
    {
        [DispId(2)]
        void DecodeFileDef(ref string srXML, string svFile);

        [DispId(3)]
        void SelectCellReference(ref string srAddress, string svPromptText, ref int irReturnCode);


        [DispId(4)]
        void GetFileFormat(string svCellAddress, ref string srFileFormat, ref string srMessage);

        [DispId(5)]
        void CheckCell(string svAddress, ref string srWhatIsThere, ref int irReturnCode);

        [DispId(6)]
        void SetActiveCell(string svAddress, ref int irReturnCode);

        [DispId(7)]
        void AddressesIntersect(string svAddress1, string svAddress2, ref bool brIntersect);


    }
    /// <summary>
    /// Each delegate matches the parameter order and ref modifiers of the event with the same name.
    /// </summary>
    public delegate void DecodeFileDefDelegate(ref string srXML, string svFile);
    public delegate void GetFileFormatDelegate(string svCellAddress, ref string srFileFormat, ref string srMessage);
    public delegate void CheckCellDelegate(string svAddress, ref string srWhatIsThere, ref int irReturnCode);
    public delegate void SetActiveCellDelegate(string svAddress, ref int irReturnCode);
    public delegate void AddressesIntersectDelegate(string svAddress1, string svAddress2, ref bool brIntersect);

    /// <summary>
    /// Each value is a distinct power of two, so values combine with OR; for example, eAPInvoice |
    /// eGLEntry is 0x0021. Without [Flags], ToString on a combination does not list names.
    /// </summary>
    enum efdFileFormat
    {
        eAPInvoice=0x0001,
        eARInvoice=0x0002,
        eCMCheck=0x0004,
        eEQEntry=0x0008,
        eGLBudget=0x0010,
        eGLEntry=0x0020,
        eJCMiscWorksheet=0x0040,
        eJCCommittment=0x0080,
        eJCDirectCost=0x0100,
        eJCEstimate=0x0200,
        ePRTime=0x0400,
        ePMCharge=0x0800,
        ePMPayment=0x1000,
        ePOIVOrderIssue=0x2000
    }

    enum efmdStep
    {
        /// <summary>
        /// Zero means no step. The other members are single bits.
        /// </summary>
        eNone=0,
        eTypeOfImport=0x0001,
        eTypeOfData=0x0002,
        eParentRecord=0x0004,
        eCustomLayout=0x0008,
        eColumns=0x0010,
        eValues=0x0020
    }
}
