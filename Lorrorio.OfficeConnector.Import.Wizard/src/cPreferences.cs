/*
 * Stores the last chosen import format in the OCIWizard Options settings through one static
 * instance.
 */
using Lorrorio.Core;

namespace Lorrorio.OC.Import.Wizard
{
	class cPreferences
	{
		static readonly Settings omOptions =
new Settings("OCIWizard", "Options", false);

		internal static string LastImportFormat
		{
			get { return omOptions.Get("LastImportFormat"); }
			set { omOptions.Set("LastImportFormat", value); }
		}
	}
}
