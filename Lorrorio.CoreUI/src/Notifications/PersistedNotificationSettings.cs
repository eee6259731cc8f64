/*
 * Defines the contract for remembering whether a notification is still shown and which answer to
 * return once it is not, with an implementation that keeps both values in a Settings store under a
 * Notifications key. Nothing stored means IsEnabled is true, so a new notification is shown.
 */
using System;
using System.Windows.Forms;

using Lorrorio.Core;

namespace Lorrorio.CoreUI.Notifications
{
    public abstract class PersistedNotificationSettings
    {
        public abstract string ID { get; }
        public abstract bool IsEnabled { get; }
        public abstract DialogResult StoredResponse { get; }

        public abstract void Enable(bool isEnabled = true);
        public abstract void Disable(DialogResult ResponseToStore = DialogResult.OK);
    }

    public class RegistryPersistedNotificationSettings : PersistedNotificationSettings
    {
        private Settings mRegistrySettings;

        private string mID;

        /// <summary>
        /// Unlike the public constructor, this one uses Notifications as the first argument, the ID
        /// alone as the key and true as the last flag.
        /// </summary>
        protected RegistryPersistedNotificationSettings(
            String notificationID)
        {
            mID = notificationID;
            mRegistrySettings = new Settings(
                "Notifications",
                notificationID,
                true);
        }

        public RegistryPersistedNotificationSettings(
            String owner,
            String notificationID)
        {
            mID = notificationID;
            this.mRegistrySettings = new Settings(
                owner,
                "Notifications\\" + notificationID,
                false);
        }

        public override string ID
        {
            get
            {
                return mID;
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return mRegistrySettings.Get("IsEnabled", true);
            }
        }

        public override DialogResult StoredResponse
        {
            get
            {
                // With no stored value, OK is returned.
                return mRegistrySettings.Get<DialogResult>("Response", DialogResult.OK);
            }
        }

        public override void Enable(bool isEnabled = true)
        {
            // Enable(false) only clears the flag and keeps any Response written earlier, so a
            // later StoredResponse may still return an older answer.
            this.mRegistrySettings.Set("IsEnabled", isEnabled);
        }

        public override void Disable(DialogResult ResponseToStore = DialogResult.OK)
        {
            // The answer is written before the flag is cleared, so the stored response is in place
            // once the prompt is disabled.
            mRegistrySettings.Set("Response", ResponseToStore);
            mRegistrySettings.Set("IsEnabled", false);
        }
    }
}
