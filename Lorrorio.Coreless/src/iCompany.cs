/*
 * Holds fixed company-wide strings: application family tags, a data folder name, and default
 * contact, naming and website values.
 */
namespace Lorrorio.Coreless
{
    using System;

    public static class iCompany
    {
        /// <summary>
        /// These are const, so each using assembly keeps its own copy and sees a change only after
        /// it is rebuilt.
        /// </summary>
        public static class AppFamily
        {
            public const string Core = "Core";
            public const string LibertyReports = "LR";
            public const string OfficeConnector = "OC2";
            public const string Internal = "Internal";
            public const string Test = "Test";
        }

        public const string DataFolderName = "Event 1";

        /// <summary>
        /// Static readonly values are read from this assembly at run time, so callers see a change
        /// without being rebuilt.
        /// </summary>
        public static readonly String DefaultFax = "(555) 010-0103";
        public static readonly String DefaultMainPhoneNumber = "(555) 010-0102";
        public static readonly String DefaultOnlineMeetingUrl = @"http://meetings.event1software.example";
        public static readonly String DefaultSalesPhoneNumber = "(555) 010-0100";
        public static readonly String DefaultShortName = "Event 1 Software";
        public static readonly String DefaultLegalName = "Event 1 Software, Inc";
        public static readonly String DefaultWebsite = @"http://www.event1software.example";
    }
}
