/*
 * Asks whether to keep a new From address for next time, using registry-persisted settings keyed
 * by "UpdateEmailFromAddress".
 */
namespace Lorrorio.CoreUI.Notifications
{
    using System.Windows.Forms;

    class UpdateEmailFromAddressNotificationMessage : NotificationMessage
    {
        public UpdateEmailFromAddressNotificationMessage(IWin32Window owner) :
            base(owner, "Do you want to save the new From address to use next time?",
                 new CoreRegistryPersistedNotificationSettings("UpdateEmailFromAddress"), MessageBoxIcon.Question)
        { }
    }
}
