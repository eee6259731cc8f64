/*
 * Shows modal dialogs for viewing or editing text, editing text with a check box, and prompting
 * for text or a password. Each returns a ReturnCode: 0 for OK, Cancel otherwise, or
 * Messaging.HandleUnexpected's result if the dialog throws. Values are written back through ref or
 * out parameters only after OK, so a cancelled dialog leaves the caller's variables as they were.
 * ViewText and EditText share ShowTextWindow and differ only in the read-only flag and the
 * validator. IsAnyKeyDown polls the WPF keyboard state.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using Lorrorio.CoreUI.Forms;
using Lorrorio.Core;

namespace Lorrorio.CoreUI
{
    public class Input
    {

        public static ReturnCode ViewText(string text, string title = "View Text", string helpContext = "", IWin32Window owner = null)
        {
            // Read-only and without a validator; text is passed by ref only so the shared helper
            // can be used, and the local copy changed on OK is discarded.
            return ShowTextWindow(ref text, title, helpContext, null, true, owner);
        }

        public static ReturnCode EditText(ref string text, string title, string helpContext = "", IValidator validator = null, IWin32Window owner = null)
        {
            return ShowTextWindow(ref text, title, helpContext, validator, false, owner);
        }

        private static ReturnCode ShowTextWindow(ref string text, string title, string helpContext, IValidator validator, bool readOnly, IWin32Window owner)
        {
            try
            {
                using (frmEditText loForm = new frmEditText(text, title, helpContext, validator, readOnly))
                {
                    if (loForm.ShowDialog(owner) == DialogResult.OK)
                    {
                        text = loForm.TextValue;
                        return 0;
                    }
                    return ReturnCode.Cancel;
                }
            }
            catch (Exception exb)
            {
                // Title, help context and the current text are attached to the report as context.
                return Messaging.HandleUnexpected(exb, "title", title, "helpContext", helpContext, "text", text);
            }
        }

        public static ReturnCode EditTextWithCheckBox(ref string text, ref bool isChecked, string checkBoxText, string title, string helpContext = "", IValidator validator = null, IWin32Window owner = null)
        {
            return ShowCheckedTextWindow(ref text, ref isChecked, checkBoxText, title, helpContext, validator, false, owner);
        }

        private static ReturnCode ShowCheckedTextWindow(ref string text, ref bool isChecked, string checkBoxText, string title, string helpContext, IValidator validator, bool readOnly, IWin32Window owner)
        {
            try
            {
                using (frmCheckedEditText loForm = new frmCheckedEditText(text, isChecked, checkBoxText, title, helpContext, validator, readOnly))
                {
                    if (loForm.ShowDialog(owner) == DialogResult.OK)
                    {
                        // Both values are copied back together and only on OK.
                        isChecked = loForm.IsChecked;
                        text = loForm.TextValue;
                        return 0;
                    }
                    return ReturnCode.Cancel;
                }
            }
            catch (Exception exb)
            {
                return Messaging.HandleUnexpected(exb, "title", title, "helpContext", helpContext, "text", text, "checkBoxText", checkBoxText);
            }
        }

        public static ReturnCode PromptForText(ref string text, string prompt = "&Enter text:", string dialogTitle = "Input")
        {
            try
            {
                using (Forms.InputBox loInput = new InputBox(text, prompt, dialogTitle))
                {
                    if (loInput.ShowDialog() != DialogResult.OK)
                    {
                        return ReturnCode.Cancel;
                    }
                    text = loInput.Input;
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return Messaging.HandleUnexpected(ex, "text", text, "dialogTitle", dialogTitle, "prompt", prompt);
            }
        }

        public static ReturnCode PromptForPassword(out string password, string prompt = "&Enter password:", string dialogTitle = "Password")
        {
            // Assigned before the try so the out parameter is set on every path; on cancel or
            // failure it stays null.
            password = null;
            try
            {
                using (PasswordInputBox loInput = new PasswordInputBox(prompt, dialogTitle))
                {
                    if (loInput.ShowDialog() != DialogResult.OK)
                    {
                        return ReturnCode.Cancel;
                    }
                    password = loInput.Input;
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // The password is not added to the diagnostic data, unlike the text that the other
                // prompts attach.
                return Messaging.HandleUnexpected(ex, "dialogTitle", dialogTitle, "prompt", prompt);
            }
        }
        public static bool IsAnyKeyDown()
        {
            // Tests each Key value in turn and stops at the first one held down; Key.None is
            // skipped because it names no key.
            foreach (Key lkValue in Enum.GetValues(typeof(Key)))
            {
                if (lkValue != Key.None)
                {
                    if (Keyboard.IsKeyDown(lkValue))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
