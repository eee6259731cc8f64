/*
 * Extends a data grid view with logging and keyboard shortcuts: it binds a DataTable or any
 * enumerable as its data source, drops mouse button messages that land outside every grid element,
 * copies the selection to the clipboard on Ctrl+C, and moves to the first or last row on Home or
 * End. Exceptions from message handling and key handling are logged instead of being allowed to
 * propagate.
 */
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.CoreUI.Controls;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.UserControls
{

    public class StandardDataGridView : DataGridView
    {

        public StandardDataGridView() {
            DoubleBuffered = Ctl.DoubleBuffer;            
            KeyDown += StandardDataGridView_KeyDown;
        }

        public void Initialize(DataTable dataTable) {
            SetDataSource(dataTable);
        }

        public void Initialize(IEnumerable enumerable) {
            SetDataSource(enumerable);
        }

        private void SetDataSource(object dataSource) {
            DataSource = dataSource;
        }                

        public void CopyEntireGrid() { DataGridViewHelper.CopyEntireGrid(this); }

        [System.Diagnostics.DebuggerStepThrough]
        protected override void WndProc(ref Message message) {

            try {
                // A right button up passes through even outside grid elements; other button
                // messages are checked for a hit first.
                if (MousePointer.IsButtonMessage(message.Msg) && !MousePointer.IsRightButtonUp(message.Msg)) {
                    // LParam packs the client coordinates: low 16 bits are X, high 16 bits are Y,
                    // e.g. 0x00300020 gives X 32, Y 48, each a signed value.
                    var position = new Point(unchecked((short)message.LParam.ToInt64()), unchecked((short)(message.LParam.ToInt64() >> 16)));
                    var hitTest = HitTest(position.X, position.Y);
                    // Returning without calling base.WndProc drops the message, so a click on
                    // empty grid space gets no base handling.
                    if (hitTest.Type == DataGridViewHitTestType.None)
                        return;
                }
                base.WndProc(ref message);
            }
            catch (System.NullReferenceException ex) {
                Log.Exception(ex);
            }
            catch (System.Exception ex) {
                Log.Exception(ex);
            }

        }

        void StandardDataGridView_KeyDown(object sender, KeyEventArgs e) {

            try {

                // Copying runs first so that Ctrl+C is handled before the Ctrl check below stops
                // every other shortcut.
                CopyContent(e);

                // Other key handlers should't do anything while CTRL is pressed
                if (e.Control)
                    return;

                if (e.KeyCode == Keys.Home) {
                    // Home and End are marked handled so the grid's own handling of these keys
                    // does not also run.
                    DataGridViewHelper.SelectFirstRow(this);
                    e.Handled = true;
                    return;
                }

                if (e.KeyCode == Keys.End) {
                    DataGridViewHelper.SelectLastRow(this);
                    e.Handled = true;
                    return;
                }

            } catch (System.Exception ex) {
                Log.Exception(ex, "KeyCode", e.KeyCode);
            }
        }

        private void CopyContent(KeyEventArgs e) {

            if (!e.Control)
                return;

            if (e.KeyCode != Keys.C)
                return;

            DataGridViewHelper.CopyToClipboard(DataGridViewHelper.GetSelectedContentWithoutHeading(this));
            e.Handled = true;
        }

    }
}
