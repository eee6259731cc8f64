/*
 * Wraps a message text, icon, owner window and default answer around a settings object that
 * records whether the prompt is still shown and which answer to give when it is not. Show picks
 * the outcome in a fixed order. A disabled prompt returns its stored answer with no UI. Suppressed
 * UI or missing text returns DefaultResponse. Otherwise zzShow opens a NotificationBox, which
 * reads these public fields and may call Disable with the user's answer. ID, IsEnabled,
 * StoredResponse, Enable and Disable all pass through to the settings object given at
 * construction.
 */
using System;
using System.Windows.Forms;

using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI.Notifications
{
    public abstract class NotificationMessage : PersistedNotificationSettings
    {
        public MessageBoxIcon Icon;
        public String MessageText;
        public IWin32Window Owner;
        public DialogResult DefaultResponse { get; private set; }

        private PersistedNotificationSettings mPrompt;

        protected NotificationMessage(IWin32Window owner, String message, PersistedNotificationSettings settings, MessageBoxIcon icon, DialogResult defaultButton)
        {
            zzConstructor(owner, message, settings, icon, defaultButton);
        }

        protected NotificationMessage(IWin32Window owner, String message, PersistedNotificationSettings settings, MessageBoxIcon icon)
        {
            // The default comes from the icon: Asterisk gives OK and any other icon gives Yes, so
            // Question or Warning both default to Yes.
            zzConstructor(owner, message, settings, icon, zzDefaultButtonForIcon(icon));
        }

        protected NotificationMessage(IWin32Window owner, String message, PersistedNotificationSettings settings)
        {
            // With no icon given, Asterisk is used, so the default answer is OK.
            zzConstructor(
                owner,
                message,
                settings,
                icon: MessageBoxIcon.Asterisk,
                defaultButton: zzDefaultButtonForIcon(MessageBoxIcon.Asterisk));
        }

        private void zzConstructor(
            IWin32Window owner,
            String message,
            PersistedNotificationSettings settings,
            MessageBoxIcon icon,
            DialogResult defaultButton)
        {
            this.MessageText = message;
            // Settings must not be null, because Show and every delegated member dereference it.
            this.mPrompt = settings;
            this.Icon = icon;
            DefaultResponse = defaultButton;
            this.Owner = owner;
        }
        private DialogResult zzDefaultButtonForIcon(MessageBoxIcon icon)
        {
            return (icon == MessageBoxIcon.Asterisk)
                ? DialogResult.OK
                : DialogResult.Yes;
        }

        public DialogResult Show()
        {
            // This check comes first, so a stored answer wins even when the UI is suppressed or
            // the text is empty.
            if (!this.mPrompt.IsEnabled)
            {
                return this.mPrompt.StoredResponse;
            }
            else if (State.SuppressUI)
            {
                Log.Warning("The notification message for " + mPrompt.ID.Quote() + " cannot be displayed because the UI is being suppressed." + "  The default return value of " + this.DefaultResponse);
                // Nothing is shown; the caller gets the default as if the user had accepted it.
                return this.DefaultResponse;
            }
            else if (String.IsNullOrEmpty(MessageText))
            {
                Messaging.DeveloperAlert(new Exception("Notification message is required"), "ID", mPrompt.ID);
                // Null or empty text raises a developer alert instead of an empty dialog, and the
                // default answer is returned.
                return this.DefaultResponse;
            }
            else
            {
                return zzShow();
            }

        }
        /// <summary>
        /// The box is disposed only after PromptUser returns, which already waited on the modal
        /// dialog and saved the answer.
        /// </summary>
        protected virtual DialogResult zzShow()
        {
            using (var notificationBox = new NotificationBox())
            {
                return notificationBox.PromptUser(this);
            }
        }

        #region Delegation

        public override string ID
        {
            get
            {
                return this.mPrompt.ID;
            }
        }
        public override Boolean IsEnabled
        {
            get
            {
                return mPrompt.IsEnabled;
            }
        }
        public override DialogResult StoredResponse
        {
            get
            {
                return this.mPrompt.StoredResponse;
            }
        }
        //
        // Summary:
        //     Strips off the "Do not display again" option so the user will see this
        //     notification every time it occurs
        public override void Enable(bool isEnabled = true)
        {
            // Enable(false) goes through Disable with its default, so the stored answer becomes
            // OK.
            if (isEnabled)
            {
                mPrompt.Enable();
            }
            else
            {
                Disable();
            }
        }
        public override void Disable(
            DialogResult ResponseToStore = System.Windows.Forms.DialogResult.OK)
        {
            mPrompt.Disable(ResponseToStore);
        }
        #endregion
    }
}
