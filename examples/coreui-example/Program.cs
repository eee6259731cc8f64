/*
 * Initializes the CoreUI application, builds a three-step list and shows it in a modal wizard,
 * then prints the dialog result. The order matters: the Application settings come before any
 * window exists, the steps are attached before the first one is made current, and the welcome
 * notification is only created once the wizard is on screen.
 */
using System;
using System.Windows.Forms;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Notifications;
using Lorrorio.CoreUI.Wizards;

namespace CoreUIExample
{
    /// <summary>
    /// Host example for Lorrorio.CoreUI: a Wizard with three steps; once it is shown, a
    /// notification with "don't show again" (its answer kept in the settings) opens over it.
    /// </summary>
    static class Program
    {
        class WelcomeMessage : NotificationMessage
        {
            public WelcomeMessage(IWin32Window owner) :
                base(owner, "Welcome to the CoreUI example. Use Next, Back and Finish to move through the steps.",
                     new RegistryPersistedNotificationSettings("CoreUIExample", "Welcome"))
            { }
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This setting must be applied before the first window is created, so it comes ahead
            // of AppUI.Initialize and the wizard.
            Application.SetCompatibleTextRenderingDefault(false);
            AppUI.Initialize("Event 1", "CoreUI Example", "CoreUI Example");

            var steps = new NavSteps("Example");
            steps.Add("Welcome", "The first step: nothing to fill in yet.", true, new Label { Text = "Step 1 of 3" });
            steps.Add("Details", "The second step: enter the details.", true, new TextBox { Multiline = true });
            steps.Add("Done", "The last step: Finish closes the wizard.", true, new Label { Text = "Step 3 of 3" });
            steps.CanFinish = true;

            using (var wizard = new Wizard { Steps = steps, Text = "CoreUI Example" })
            {
                // Current is set only after Steps is assigned, so the wizard already holds the
                // list when the first step is selected.
                steps.Current = steps.First;
                // Showing the notification from the Shown event rather than before ShowDialog
                // means its owner window is already visible.
                wizard.Shown += (s, e) => new WelcomeMessage(wizard).Show();
                // ShowDialog blocks until the wizard closes; its DialogResult is printed, and the
                // using block then disposes the form.
                Console.WriteLine(wizard.ShowDialog());
            }
        }
    }
}
