/*
 * Extends the standard context menu for a DataGridView by adding "copy entire grid" and "copy with
 * headings" items and routing every copy action through DataGridViewHelper. The grid given to the
 * constructor is kept in mDataGridView, and all handlers read from it. RecognizeSelection passes
 * each selected cell to RecognizeCell. That method ignores null and non-string values, runs
 * auto-recognition on the rest, and adds only visible cells to the submenus. SelectionExists
 * depends on the grid's selection mode.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lorrorio.CoreUI.Controls;
using System.Diagnostics;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.UserControls.Menus
{
    public class DataGridViewContextMenu : StandardContextMenu
    {
        protected DataGridView mDataGridView;

        /// <summary>
        /// NoInlining keeps this constructor as its own stack frame, so GetCallingAssembly reports
        /// the code that created the menu.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataGridViewContextMenu(DataGridView grid)
            : base(grid)
        {
            StackFrameInfo stackInfo = new StackFrameInfo(Assembly.GetCallingAssembly().GetName());
            Log.Trace("State describes the source ->", stackInfo.Frame.MemberState);
            
            mDataGridView = grid;
        }

        protected override void AddCustomItems()
        {
            AddMainMenuItem("Copy entire grid", OnCopyEntireGrid, null);
            AddMainMenuItem("Copy selection with headings", OnCopyContentAndHeadingClicked, null);
        }

        protected virtual void OnCopyEntireGrid(object sender, EventArgs e)
        {
            DataGridViewHelper.CopyEntireGrid(mDataGridView);
        }

        protected override void OnCopyContentClicked(object sender, EventArgs e)
        {
            String content = DataGridViewHelper.GetSelectedContentWithoutHeading(mDataGridView);
            CopyToClipboard(content);
        }

        protected override void OnCopyContentAndHeadingClicked(object sender, EventArgs e)
        {
            String content = DataGridViewHelper.GetSelectedContentWithHeading(mDataGridView);
            CopyToClipboard(content);
        }

        protected override void RecognizeSelection(List<string> recognizedItems)
        {
            foreach (DataGridViewCell cell in this.mDataGridView.SelectedCells)
            {
                RecognizeCell(cell, recognizedItems);
            }
        }

        private void RecognizeCell(DataGridViewCell cell, List<string> recognizedItems)
        {
            object value = cell.Value;
            Log.Trace(value);

            if (value == null)
            {
                return;
            }
            
            // The check is on the exact type, so a cell holding the int 42 or a DateTime is
            // skipped even though it displays as text.
            if (value.GetType() != typeof(string))
            {
                return;
            }

            AutoRecognizeContents(value, recognizedItems);

            // Hidden cells still go through recognition but never get their own submenu entries.
            if (cell.Visible)
            {
                AddToBothSubMenus(value);
            }
        }

        public override bool SelectionExists()
        {
            // Only CellSelect and FullRowSelect can report a selection; header or column selection
            // modes always give false, even with cells selected.
            switch (mDataGridView.SelectionMode)
            {
                case DataGridViewSelectionMode.CellSelect:
                    return mDataGridView.SelectedCells.Count > 0;
                case DataGridViewSelectionMode.FullRowSelect:
                    return mDataGridView.SelectedRows.Count > 0;
                default:
                    return false;
            }
        }
    }
}
