/*
 * Adds DialogResult and View overloads to the core Settings store. Each value is saved as its enum
 * name and read back through Enums.ToEnum with the supplied default.
 */
using System.Windows.Forms;

namespace Lorrorio.CoreUI
{
    public class Settings : Lorrorio.Core.Settings
    {
        public Settings(string owner, string groupName, bool isCommon = false)
            : base(owner, groupName, isCommon)
        {
        }

        public Settings(string appFamily, string owner, string groupName)
            : base(appFamily, owner, groupName)
        {
        }

        public DialogResult Get(string name, DialogResult defaultValue)
        {
            // defaultValue is used twice: as the fallback name for the stored lookup, and as the
            // fallback that ToEnum returns.
            return Lorrorio.Core.Utility.Enums.ToEnum(Get(name, defaultValue.ToString()), defaultValue);
        }

        public void Set(string name, DialogResult value)
        {
            Set(name, value.ToString());
        }

        public View Get(string name, View defaultValue)
        {
            return Core.Utility.Enums.ToEnum(Get(name, defaultValue.ToString()), defaultValue);
        }

        public void Set(string name, View value)
        {
            Set(name, value.ToString());
        }
    }
}
