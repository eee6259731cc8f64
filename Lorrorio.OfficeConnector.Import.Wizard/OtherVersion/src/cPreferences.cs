/*
 * Reads and writes the last chosen import format through a single Settings object, created once
 * per process for the "OCIWizard" and "Options" pair.
 */
using Lorrorio.Core;

namespace Lorrorio.OC.Import.Wizard
{
    class cPreferences
    {
        private static Settings omOptions = new Settings("OCIWizard", "Options", false);

        // Preferences.LastImportFormat Property
        internal static string LastImportFormat
        {
            get
            {
                return omOptions.Get("LastImportFormat");
            }
            set
            {
                omOptions.Set("LastImportFormat", value);
            }
        }

        public cPreferences()
        {
        }

    }
}
