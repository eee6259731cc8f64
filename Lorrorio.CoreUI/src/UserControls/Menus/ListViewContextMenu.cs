/*
 * Gives a ListView the same context-menu behaviour, copying the selected content through
 * ListViewHelper, optionally headed by a tab-separated line of column titles. Recognition walks
 * every subitem of every selected item. Subitems with zero-width bounds are recognized but get no
 * submenu entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Lorrorio.CoreUI.Controls;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.UserControls.Menus
{
    public class ListViewContextMenu : StandardContextMenu
    {
        protected System.Windows.Forms.ListView mListView;
        
        public ListViewContextMenu(System.Windows.Forms.ListView listview)
            : base(listview)
        {
            Log.Trace();
            mListView = listview;
        }

        protected override void OnCopyContentClicked(object sender, EventArgs e)
        {
            CopyToClipboard(ListViewHelper.GetSelectedContent(mListView));
        }

        protected override void OnCopyContentAndHeadingClicked(object sender, EventArgs e)
        {
            // The header line and the selected content are joined by one Environment.NewLine.
            CopyToClipboard(GetColumnHeaderContent() + Environment.NewLine + ListViewHelper.GetSelectedContent(mListView));
        }

        string GetColumnHeaderContent()
        {
            // Builds "title<TAB>" per column, then trims trailing tabs; columns "Name" and "Size"
            // give "Name\tSize\t", which becomes "Name\tSize". With no columns the result is an
            // empty string.
            String headerText = "";
            for (int j = 0; j < mListView.Columns.Count; j++)
            {
                headerText += mListView.Columns[j].Text + "\t";
            }
            return headerText.TrimEnd(new char[] { '\t' });
        }

        protected override void RecognizeSelection(List<string> recognizedItems)
        {
            foreach (ListViewItem item in mListView.SelectedItems)
            {
                foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                {
                    AddContent(recognizedItems, subItem);
                }
            }
        }

        private void AddContent(List<string> recognizedItems,  ListViewItem.ListViewSubItem subItem)
        {
            AutoRecognizeContents(subItem.Text, recognizedItems);

            // A subitem whose bounds have zero width is treated as not shown.
            if (subItem.Bounds.Width != 0)
            {
                AddToBothSubMenus(subItem.Text);
            }
        }

        public override bool SelectionExists()
        {
            return mListView.SelectedItems.Count > 0;
        }
    }
}
