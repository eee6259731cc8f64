/*
 * Stores the user's contact name, phone, company and email as strings in the "Contact" section
 * through Settings. Reads pass an empty string as the default, and every access goes to Settings
 * without caching.
 */
using E1 = Lorrorio.Coreless;

namespace Lorrorio.Core
{
    public static class CurrentUser
    {
        const string mcContact = "Contact";

        public static string Name
        {
            get  => Settings.GetCommon(mcContact, nameof(Name), "");
            set => Settings.SetCommon(mcContact, nameof(Name), value);
        }

        public static string Phone
        {
            get => Settings.GetCommon(mcContact, nameof(Phone), "");
            set => Settings.SetCommon(mcContact, nameof(Phone), value);
        }

        public static string Company
        {
            get => Settings.GetCommon(mcContact, nameof(Company), "");
            set => Settings.SetCommon(mcContact, nameof(Company), value);
        }

        public static string Email
        {
            get => Settings.GetCommon(mcContact, nameof(Email), "");
            set => Settings.SetCommon(mcContact, nameof(Email), value);
        }
    }
}
