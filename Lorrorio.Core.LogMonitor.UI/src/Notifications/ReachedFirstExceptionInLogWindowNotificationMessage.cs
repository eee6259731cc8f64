namespace Lorrorio.Core.LogMonitor.Notifications
{
    using System.Windows.Forms;
    using Lorrorio.CoreUI.Notifications;

    /// <summary>
    /// Asked when Ctrl+E finds no earlier exception; Yes goes back to the last row. The answer can
    /// be remembered under the ID "ReachedFirstExceptionInLogWindow".
    /// </summary>
    class ReachedFirstExceptionInLogWindowNotificationMessage : NotificationMessage
    {
        public ReachedFirstExceptionInLogWindowNotificationMessage(IWin32Window owner) :
            base(owner, "There is no earlier exception in the log window. Do you want to go back to the last entry?",
                 new RegistryPersistedNotificationSettings("Log Monitor", "ReachedFirstExceptionInLogWindow"), MessageBoxIcon.Question)
        { }
    }
}
