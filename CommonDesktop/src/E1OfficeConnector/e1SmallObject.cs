using System.Runtime.InteropServices;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace E1OfficeConnector
{
    /// <summary>
    /// The Office Connector's small automation object, made by its ProgId: being able to make it
    /// tells that Office Connector is installed, and it gives the launch pad's (the desktop's)
    /// reports folder.
    /// </summary>
    [ComVisible(true)]
    [ProgId("E1OfficeConnector.e1SmallObject")]
    public class e1SmallObject
    {
        /// <summary>
        /// The desktop's setting Desktop\Options\ReportsFolder, or its default: Reports under the
        /// application's system folder.
        /// </summary>
        public string LaunchpadReportsFolder
        {
            get { return new Settings("Desktop", "Options", false).Get("ReportsFolder", Files.QualifyPath("Reports", Lorrorio.Core.Folders.System.Application)); }
        }
    }
}
