/*
 * Shows a question prompt with an optional checkbox and records whether the box was ticked once
 * the user answers. The prompt passes its own settings object to the base message, and those
 * settings report themselves as always enabled. That settings object also ignores requests to
 * disable or enable it, so the prompt is never suppressed and no choice is stored.
 */
namespace Lorrorio.CoreUI.Notifications
{
    using System.Windows.Forms;

    public class ConfirmationPrompt : NotificationMessage
    {
        /// <summary>
        /// Uses no checkbox text, an unticked box and the question icon.
        /// </summary>
        public ConfirmationPrompt(IWin32Window owner, string message) :
            this(owner, message, "", false, MessageBoxIcon.Question)
        { }

        public ConfirmationPrompt(IWin32Window owner, string message, string checkBoxText,
                bool isChecked, MessageBoxIcon icon) :
            base(owner, message, new ConfirmationPromptSettings(), icon)
        {
            CheckboxText = checkBoxText;
            IsChecked = isChecked;
        }

        /// <summary>
        /// Reads the checkbox state back before the using block disposes the box, so IsChecked
        /// holds the user's final choice when the result is returned.
        /// </summary>
        protected override DialogResult zzShow()
        {
            using (var box = new NotificationBox())
            {
                box.InitCheckbox(CheckboxText, IsChecked);
                var result = box.PromptUser(this);
                IsChecked = box.IsChecked;
                return result;
            }
        }

        public bool IsChecked { get; private set; }

        public string CheckboxText { get; private set; }
    }

    /// <summary>
    /// Fixed settings: empty ID, always enabled, a stored response of Yes, and Disable and Enable
    /// do nothing.
    /// </summary>
    class ConfirmationPromptSettings : PersistedNotificationSettings
    {
        public override string ID =>
            "";

        public override bool IsEnabled =>
            true;

        public override DialogResult StoredResponse =>
            DialogResult.Yes;

        public override void Disable(DialogResult ResponseToStore = DialogResult.OK)
        {
        }

        public override void Enable(bool isEnabled = true)
        {
        }
    }
}
