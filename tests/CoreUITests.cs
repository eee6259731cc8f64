/*
 * Tests the CoreUI layer through its real dialogs and controls: the unexpected-error box and its
 * log line, a notice whose "don't show again" answer is kept, a question closed without an answer,
 * the text prompt, the file picker's change event, list view column sorting and the drop-down
 * list. Each dialog test wraps the call in a using block with a UiDriver. The driver's first
 * lambda chooses the form to act on and its second lambda acts on it, so no one has to click. Log
 * markers and settings ids carry a new Guid, so entries left by earlier runs in the shared log or
 * stored settings never match.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.Notifications;
using Lorrorio.CoreUI.UserControls;
using Xunit;

namespace Lorrorio.Tests
{
    public class CoreUITests
    {
        class DemoNotice : NotificationMessage
        {
            /// <summary>
            /// The settings are built from "Tests" and the given id, so two notices made with the
            /// same id share their stored answer, which the don't-show-again test relies on.
            /// </summary>
            public DemoNotice(string id, IWin32Window owner = null) : base(owner, "Reports are refreshed nightly.", new RegistryPersistedNotificationSettings("Tests", id)) { }
        }

        class DemoQuestion : NotificationMessage
        {
            /// <summary>
            /// The settings id gets a new Guid on every construction, so it never matches an id
            /// used before.
            /// </summary>
            public DemoQuestion(IWin32Window owner) : base(owner, "Replace the report?", new RegistryPersistedNotificationSettings("Tests", "Question" + Guid.NewGuid().ToString("N")), MessageBoxIcon.Question) { }
        }

        static string zzReadLog()
        {
            // The read waits 1.5 s first, so a line that lands in the log shortly after the tested
            // call returns is still found.
            Thread.Sleep(1500);
            // FileShare.ReadWrite lets the file open while another handle still has it open for
            // writing; a narrower share mode would make the open fail.
            using (var stream = new FileStream(Log.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }

        static string zzTextsOf(Form form)
        {
            // Reflection collects string fields of the form's type, public or not, so a message
            // held in a field counts even when no control shows it.
            var fields = form.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            // Null fields join as empty text, so the result always starts with the form's caption.
            return form.Text + " " + string.Join(" ", fields.Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form)));
        }

        [Fact]
        public void UnexpectedError_ShowsItsBoxAndIsLogged()
        {
            // The Guid makes the marker unique, so Single below finds exactly one line even though
            // the log file keeps lines from earlier runs.
            var marker = "Disk unplugged " + Guid.NewGuid();
            string shown = null;
            ReturnCode result;
            // The predicate f => true accepts whatever form is shown first, whatever its type; its
            // texts are saved and the form is closed.
            using (new UiDriver(f => true, f => { shown = zzTextsOf(f); f.Close(); }))
                result = Messaging.HandleUnexpected(new IOException(marker), "file", "a.xlsx");
            Assert.Equal(ReturnCode.Fail, result);
            Assert.Contains(marker, shown);
            var line = zzReadLog().Split('\n').Single(l => l.Contains(marker));
            Assert.Contains("Exception", line);
            Assert.Contains("file=", line);
        }

        [Fact]
        public void Notification_DontShowAgain_KeepsTheAnswer()
        {
            var id = "Notice" + Guid.NewGuid().ToString("N");
            int shown = 0;
            using (var owner = new Form())
            {
                // The owner is shown so the notice has a visible window to sit over; its Enabled
                // state is checked once the notice is gone.
                owner.Show();
                // The handler ticks the suppress box before clicking OK, so the answer OK is
                // stored under this id; shown counts the boxes handled.
                using (new UiDriver(f => f.GetType().Name == "NotificationBox", f =>
                {
                    shown++;
                    UiDriver.Find<CheckBox>(f, "chkSuppressMessage").Checked = true;
                    UiDriver.Find<Button>(f, "cmdOK").PerformClick();
                }))
                    Assert.Equal(DialogResult.OK, new DemoNotice(id, owner).Show());
                // The window it was shown over can be used again.
                Assert.True(owner.Enabled);
            }
            Assert.Equal(1, shown);
            // A second notice with the same id reports IsEnabled false. With no UiDriver around
            // this Show, the expected OK comes from the stored answer.
            var again = new DemoNotice(id);
            Assert.False(again.IsEnabled);
            Assert.Equal(DialogResult.OK, again.Show());
        }

        [Fact]
        public void Question_ClosedByItsTitleBar_IsANo_AndFreesItsOwner()
        {
            using (var owner = new Form())
            {
                owner.Show();
                // Closing the form directly stands for the title bar's close button, and for a
                // question this must come back as No.
                using (new UiDriver(f => f.GetType().Name == "NotificationBox", f => f.Close()))
                    Assert.Equal(DialogResult.No, new DemoQuestion(owner).Show());
                Assert.True(owner.Enabled);
            }
        }

        [Fact]
        public void PromptForText_ReturnsWhatWasEntered_AndNothingOnCancel()
        {
            var text = "old";
            // AcceptButton gives Success and writes the typed text back through ref; the
            // CancelButton run below gives Cancel and leaves text at "Q3 budget", not "ignored".
            using (new UiDriver(f => f is CoreUI.Forms.InputBox, f => { f.Controls.OfType<TextBox>().Single().Text = "Q3 budget"; f.AcceptButton.PerformClick(); }))
                Assert.Equal(ReturnCode.Success, Input.PromptForText(ref text));
            Assert.Equal("Q3 budget", text);
            using (new UiDriver(f => f is CoreUI.Forms.InputBox, f => { f.Controls.OfType<TextBox>().Single().Text = "ignored"; f.CancelButton.PerformClick(); }))
                Assert.Equal(ReturnCode.Cancel, Input.PromptForText(ref text));
            Assert.Equal("Q3 budget", text);
        }

        [Fact]
        public void FileBrowserTextBox_ReportsAChangedEntryWhenLeft()
        {
            // GetTempFileName creates an empty file, so the path names a file that exists; it is
            // deleted after the form is disposed.
            var file = Path.GetTempFileName();
            using (var form = new Form())
            {
                var picker = new FileBrowserTextBox();
                var other = new TextBox();
                form.Controls.AddRange(new Control[] { picker, other });
                form.Show();
                int changed = 0;
                picker.FileChanged += (s, e) => changed++;
                picker.Focus();
                picker.Text = file;
                other.Focus();
                // DoEvents lets the focus change be handled before the count is checked.
                Application.DoEvents();
                Assert.Equal(1, changed);
                Assert.Equal(file, picker.Text);
                // Leaving the picker a second time without editing must not raise FileChanged, so
                // changed stays at 1.
                picker.Focus();
                other.Focus();
                Application.DoEvents();
                Assert.Equal(1, changed);
            }
            File.Delete(file);
        }

        [Fact]
        public void ColumnSorter_SortsNumbersAsNumbersAndTextIgnoringCase()
        {
            // Compared as text, column 1 would sort as "10", "100", "9"; compared as numbers it
            // gives 9, 10, 100, and the reverse for Descending.
            var items = new[] { new[] { "b", "10" }, new[] { "A", "9" }, new[] { "c", "100" } }.Select(r => new ListViewItem(r)).ToList();
            items.Sort(new ListViewColumnSorter(1, SortOrder.Ascending).Compare);
            Assert.Equal(new[] { "9", "10", "100" }, items.Select(i => i.SubItems[1].Text));
            items.Sort(new ListViewColumnSorter(1, SortOrder.Descending).Compare);
            Assert.Equal(new[] { "100", "10", "9" }, items.Select(i => i.SubItems[1].Text));
            items.Sort(new ListViewColumnSorter(0, SortOrder.Ascending).Compare);
            Assert.Equal(new[] { "A", "b", "c" }, items.Select(i => i.Text));
        }

        [Fact]
        public void DropDownList_KeylessItemsSortAndRemoveByPosition()
        {
            var list = new ucDropDownList();
            list.AddItem("Cherry");
            list.AddItem("Apple");
            // Banana alone gets the key "b". After Sort the key is found at index 1, and
            // RemoveItem(0) then drops Apple by position, moving "b" to index 0.
            list.AddItem("Banana", "b");
            list.Sort();
            Assert.Equal(new[] { "Apple", "Banana", "Cherry" }, Enumerable.Range(0, 3).Select(i => list[i].Caption));
            Assert.Equal(1, list["b"].Index);
            list.RemoveItem(0);
            Assert.Equal(new[] { "Banana", "Cherry" }, Enumerable.Range(0, 2).Select(i => list[i].Caption));
            Assert.Equal(0, list["b"].Index);
        }
    }
}
