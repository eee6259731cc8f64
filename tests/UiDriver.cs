using System;
using System.Linq;
using System.Windows.Forms;

namespace Lorrorio.Tests
{
    /// <summary>
    /// Answers the modal windows a test opens: a WinForms timer, running inside the modal loop,
    /// hands the first newly shown form of the wanted kind to the action, once.
    /// </summary>
    public sealed class UiDriver : IDisposable
    {
        readonly Timer mTimer = new Timer { Interval = 50 };
        readonly Form[] mBefore = Application.OpenForms.Cast<Form>().ToArray();

        public UiDriver(Func<Form, bool> isWanted, Action<Form> action)
        {
            mTimer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !mBefore.Contains(f) && f.Visible && isWanted(f));
                if (form == null) return;
                mTimer.Stop();
                action(form);
            };
            mTimer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }

        public void Dispose() { mTimer.Dispose(); }
    }
}
