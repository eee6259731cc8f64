/*
 * Holds fixed company defaults (contact numbers, web addresses, short and legal names) and short
 * application family codes; DataFolderName also becomes the last segment of the registry root
 * built in iRegKey.
 */
using System;
using Microsoft.Win32;

namespace Coreless
{
    static internal class iCompany
    {
        /// <summary>
        /// iRegKey.Root is built from this value, so changing it moves every registry path derived
        /// there.
        /// </summary>
        public static readonly String DataFolderName = "Event 1";
        public static readonly String DefaultFax = "(555) 010-0003";
        public static readonly String DefaultMainPhoneNumber = "(555) 010-0002";
        public static readonly String DefaultOnlineMeetingUrl = "http://meeting.event1software.example";
        public static readonly String DefaultSalesPhoneNumber = "(555) 010-0001";
        public static readonly String DefaultShortName = "Event 1 Software";
        public static readonly String DefaultLegalName = "Event 1 Software, Inc";
        public static readonly String DefaultWebsite = "http://www.event1software.example";
        
        /// <summary>
        /// The OfficeConnector code equals the application code Program passes to
        /// CoreHelper.Initialize.
        /// </summary>
        static internal class AppFamily
        {
            public const String LibertyReports = "LR";
            public const String OfficeConnector = "OC2";
            public const String Internal = "Internal";
            public const String Test = "Test";
        }
    }
}
