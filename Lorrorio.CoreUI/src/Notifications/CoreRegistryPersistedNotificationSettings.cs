/*
 * Registry-backed notification settings that pass the notification ID unchanged to their base
 * class.
 */
namespace Lorrorio.CoreUI.Notifications
{
    class CoreRegistryPersistedNotificationSettings : RegistryPersistedNotificationSettings
    {
        public CoreRegistryPersistedNotificationSettings(string notificationID) :
            base(notificationID)
        { }
    }
}
