/*
 * Overrides four settings of the AutomationClient base with fixed strings: app family, COM ProgID,
 * client code and preset connection method name.
 */
using Lorrorio.Excel.Clients.Automation;

namespace EvmeRix
{
    /// <summary>
    /// Let's us be good citizens and hide automation implementation
    /// </summary>
    class OCAutomationClient : AutomationClient
    {
        /// <summary>
        /// This is the same "OC2" family that iOCID passes when it initializes the core app.
        /// </summary>
        protected override string AppFamily
        {
            get { return "OC2"; }
        }

        protected override string ProgID
        {
            get { return "E1OfficeConnector.e1SmallObject"; }
        }

        protected override string ClientCWP
        {
            get { return "OC2"; }
        }

        protected override string PresetConnectionMethod
        {
            get { return "OCPresetConnection"; }
        }
    }
}
