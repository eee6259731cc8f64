/*
 * Exercises the wizard base class and its NavSteps step list directly, with no host. The first
 * test shows a TestWizard over three steps and clicks its buttons. It checks which step is
 * current, which buttons are enabled, and that Next keeps a step that refuses to be left. The
 * second test builds a step whose children come from a nested NavSteps. It checks that only leaf
 * steps are counted and visited, how selection and ordering read across the nesting, and how often
 * BeforeNavigate fires.
 */
using System.Linq;
using System.Windows.Forms;
using Lorrorio.CoreUI.Wizards;
using Xunit;

namespace Lorrorio.Tests
{
    public class WizardTests
    {
        // A client wizard whose current step can refuse to be left.
        private class TestWizard : Wizard
        {
            /// <summary>
            /// Returned by CurrentStepIsValid; setting it false makes Next keep the current step.
            /// </summary>
            public bool StepIsValid = true;
            protected override bool CurrentStepIsValid() { return StepIsValid; }
        }

        /// <summary>
        /// Single fails when the name matches no control or several.
        /// </summary>
        private static Button Button(Control form, string name)
        {
            return (Button)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void Wizard_NextBackFinishMoveThroughTheSteps_AndAStepCanCancel()
        {
            var steps = new NavSteps("Test");
            var one = steps.Add("One", "First step", true, new Label());
            var two = steps.Add("Two", "Second step", true, new Label());
            var three = steps.Add("Three", "Last step", true, new Label());
            // Lets Finish close the wizard with OK on the last step.
            steps.CanFinish = true;
            using (var wizard = new TestWizard { Steps = steps })
            {
                // Set before Show, so the first step is displayed when the form appears.
                steps.Current = one;
                wizard.Show();
                // Processes pending messages so the shown state is in place before it is read.
                Application.DoEvents();
                Assert.False(Button(wizard, "cmdBack").Enabled);
                Assert.True(one.ClientUI.Visible);

                Button(wizard, "cmdNext").PerformClick();
                Assert.Same(two, steps.Current);
                Assert.True(two.ClientUI.Visible && Button(wizard, "cmdBack").Enabled);

                wizard.StepIsValid = false;
                Button(wizard, "cmdNext").PerformClick();
                Assert.Same(two, steps.Current);
                wizard.StepIsValid = true;

                // With CanNavigate false, Next is disabled even though the step is valid.
                two.CanNavigate = false;
                Assert.False(Button(wizard, "cmdNext").Enabled);
                two.CanNavigate = true;

                Button(wizard, "cmdBack").PerformClick();
                Assert.Same(one, steps.Current);
                Button(wizard, "cmdNext").PerformClick();
                Button(wizard, "cmdNext").PerformClick();
                Assert.Same(three, steps.Current);
                // Next is disabled on the last step while Back stays enabled.
                Assert.False(Button(wizard, "cmdNext").Enabled);
                Assert.True(Button(wizard, "cmdBack").Enabled);

                Button(wizard, "cmdFinish").PerformClick();
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
                Assert.False(wizard.Visible);
            }
        }

        [Fact]
        public void NavSteps_NestedStepsAreVisitedLeafByLeaf()
        {
            var inner = new NavSteps("B");
            var steps = new NavSteps("Root");
            var a = steps.Add("A", "", true, new Label());
            // B has no UI of its own; its steps come from inner.
            var b = steps.Add("B", "", true, null, inner);
            var b1 = inner.Add("B1", "", true, new Label());
            var b2 = inner.Add("B2", "", true, new Label());
            var c = steps.Add("C", "", true, new Label());
            var before = 0;
            steps.BeforeNavigate += (s, e) => before++;

            // Only leaves are counted: A, B1, B2 and C, four in all.
            Assert.Equal(4, steps.Count);
            // Selecting the container lands on its first leaf, B1.
            steps.Current = b;
            Assert.Same(b1, steps.Current);
            Assert.True(b.IsAnySelected && !a.IsAnySelected);
            Assert.True(NavSteps.IsAfter(c, b2) && NavSteps.IsAfter(b1, a) && !NavSteps.IsAfter(a, b2));

            // The first move goes from B1 to B2, the second leaves the nested list for C.
            steps.MoveNext();
            steps.MoveNext();
            Assert.Same(c, steps.Current);
            Assert.False(steps.CanGoNext);
            steps.MovePrevious();
            Assert.Same(b2, steps.Current);
            Assert.Same(b2, inner.LocalCurrent);
            Assert.Same(a, b1.Previous);
            // Four navigations so far: setting Current, two MoveNext calls and one MovePrevious.
            Assert.Equal(4, before);
        }
    }
}
