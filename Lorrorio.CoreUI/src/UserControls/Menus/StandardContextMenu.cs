/*
 * Builds a right-click menu afresh each time it opens. The menu holds subclass items, a Copy
 * selection entry, and then Open and Copy submenus filled with URLs and file paths recognized in
 * the current selection. OnOpening calls InitContextMenuItems, which clears the previous menu
 * items and submenu entries and rebuilds them in a fixed order. Subclasses report the selection
 * through SelectionExists and RecognizeSelection, and they can pass text to AutoRecognizeContents.
 * That method takes a whole well-formed URL, or else pulls embedded paths and URLs out with
 * regular expressions. Each recognized string goes to the Copy submenu, and to the Open submenu
 * only if CanOpen accepts it; file paths also offer their parent folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.Properties;

namespace Lorrorio.CoreUI.UserControls.Menus
{
    public abstract class StandardContextMenu : ContextMenuStrip
    {
        public const string DefaultOpenItemActionMessage = "User is opening an item from the context menu";
        /// <summary>
        /// Decides whether the standard Copy selection item is enabled; it is queried on every
        /// opening.
        /// </summary>
        public abstract bool SelectionExists();

        /// <summary>
        /// Fills the given empty list with candidate strings from the current selection; an empty
        /// list leaves both submenus empty and therefore hidden.
        /// </summary>
        protected abstract void RecognizeSelection (List<string> recognizedItems);
        protected abstract void OnCopyContentClicked(object sender, System.EventArgs e);
        protected abstract void OnCopyContentAndHeadingClicked(object sender, System.EventArgs e);


        /// <summary>
        /// Both submenus are created once and reused; their drop-down items are cleared on every
        /// opening, and each is put on the menu only when it has at least one entry.
        /// </summary>
        private ToolStripMenuItem mOpenSubmenu = new ToolStripMenuItem("&Open", Properties.Resources.Forward);
        private ToolStripMenuItem mCopySubmenu = new ToolStripMenuItem("&Copy", Properties.Resources.Copy);
        
        
        /// <summary>
        /// Targets ending in any of these are never offered in the Open submenu, though they can
        /// still be copied; subclasses may override the list.
        /// </summary>
        protected virtual string[] FileExtensionsToIgnore { get; set; } = new string[] {
                ".dll", ".targets", ".pdb"
        };


        public StandardContextMenu(Control owner)
        {
            Owner = owner;
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            InitContextMenuItems();

            // A cancellation already set when the event arrives is cleared so the menu opens with
            // the freshly built items; handlers attached to Opening can still cancel, since
            // base.OnOpening raises the event afterwards.
            if (e.Cancel)
            {
                e.Cancel = false;
            }

            base.OnOpening(e);
        }

        /// <summary>
        /// Order matters: auto-detection must fill the submenus before AppendSubMenus checks
        /// whether they have entries, custom items added first sit above Copy selection, and
        /// appended custom items end up below the submenus.
        /// </summary>
        protected void InitContextMenuItems()
        {
            Log.Trace();
            if (Items.Count > 0)
            {
                Items.Clear();
            }
            mOpenSubmenu.DropDownItems.Clear();
            mCopySubmenu.DropDownItems.Clear();

            AddCustomItems();
            AddStandardItems();
            AddAutoDetectedItems();
            AppendSubMenus();
            AppendCustomItems();
        }

        protected virtual void AddCustomItems()
        {

        }

        protected virtual void AppendCustomItems()
        {

        }

        private void AddStandardItems()
        {
            // The enabled state is read once per opening, so it reflects the selection at that
            // moment.
            AddMainMenuItem(NewMenuItem(Key.CopySelection, null, OnCopyContentClicked)).Enabled = SelectionExists();
        }

        private void AppendSubMenus()
        {
            // The separator is added only when a submenu will follow it.
            if (AtLeastOneSubmenuExists)
            {
                Items.Add(new ToolStripSeparator());
            }
            AddSubmenu(mOpenSubmenu);
            AddSubmenu(mCopySubmenu);
        }

        private bool AtLeastOneSubmenuExists
        {
            get
            {
                if (mCopySubmenu.DropDownItems.Count > 0)
                {
                    return true;
                }

                if (mOpenSubmenu.DropDownItems.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Adds a submenu only when it has entries; an empty one is removed by text and null is
        /// returned.
        /// </summary>
        private ToolStripItem AddSubmenu(ToolStripMenuItem item)
        {

            if (item.DropDownItems.Count > 0)
            {
                return AddMainMenuItem(item);
            }
            else
            { 
                RemoveMenuItem(item);
                return null;
            }
        }

        /// <summary>
        /// The text doubles as the item Name, which AddDropDownItem looks up with ContainsKey to
        /// spot duplicates.
        /// </summary>
        protected ToolStripMenuItem NewMenuItem(string text, Image image = null, EventHandler handler = null)
        {
            return new ToolStripMenuItem(text, image, handler, name: text);
        }

        protected ToolStripItem AddMainMenuItem(string text, EventHandler handler, Image image = null)
        {
           return AddMainMenuItem(NewMenuItem(text, image, handler));
        }

        protected ToolStripItem AddMainMenuItem(ToolStripItem item)
        {
            Log.Trace(item.Text);

            // Items are deduplicated by their visible text, while items with empty text are always
            // added; the item is returned whether or not it was added.
            if (string.IsNullOrEmpty(item.Text) || !ItemExists(item))
            {
                Items.Add(item);
            }
            return item;
        }


        protected void AddSeperator()
        {
            Items.Add(new ToolStripSeparator());
        }

        private void RemoveMenuItem(ToolStripItem item)
        {
            Log.Trace(item.Text);
            if (ItemExists(item))
            {
                Items.Remove(item);
            }
        }

        private bool ItemExists(ToolStripItem item)
        {
            return Items.OfType<ToolStripItem>().Any(x => x.Text == item.Text);
        }

        /// <summary>
        /// Recognizes <see cref="System.String"/> value as <see cref="System.Uri"/> or file path or still yet any part of a file path which may be parseable. 
        /// </summary>
        protected void AutoRecognizeContents(string text, List<string> items)
        {
            // A string that is, as a whole, a well-formed absolute URI is added unchanged and the
            // embedded search is skipped. Otherwise, e.g. "log at C:\Temp\a.txt", which contains
            // spaces, the file path regex extracts "C:\Temp\a.txt". Any exception is logged and
            // swallowed, leaving whatever was already added.
            try
            {
                Log.Trace("text", text);
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                if (IsRecognized(IsValidUrl, text, items))
                {
                    return;
                }

                RecognizeEmbeddedContents(text, items);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "text", text);
            }
        }


        /// <summary>
        /// Recognizes <see cref="System.String"/> value as <see cref="System.Uri"/> or file path or still yet any part of a file path which may be parseable. 
        /// </summary>
        protected void AutoRecognizeContents(object value, List<string> items)
        {
            // Convert.ToString turns null into an empty string, which the string overload then
            // ignores.
            AutoRecognizeContents(Convert.ToString(value), items);
        }

        private void RecognizeEmbeddedContents(string text, List<string> items)
        {
            // File paths are matched before URLs, and both append to the same list, so a later
            // match equal to an earlier one ignoring case is skipped.
            AddMatchingPatterns("File Paths",   RegexFilePaths, text, items);
            AddMatchingPatterns("URLs", RegexURL, text, items);
        }

        private void AddMatchingPatterns(string description, Regex pattern, string data, List<string> items)
        {
            Log.Trace(description, "pattern", pattern, "data", data);
            foreach (Match match in pattern.Matches(data))
            {
                // Group 1 wraps the whole pattern in both regexes, so this is the full matched
                // text.
                var candidate = match.Groups[1].Value;

                //avoid duplication of returned strings
                if ((items.Any(x => x.ToLower() == candidate.ToLower())).Not())
                {
                    AddRecognizedItem(description, candidate, items);
                }
            }
        }


        private void AddRecognizedItem(string source, string item, List<string> items)
        {
            Log.Trace(item, "source", source);
            items.Add(item);
        }

        private bool IsRecognized(Func<string, bool> test, string text, List<string> items)
        {
            if (!test(text))
            {
                return false;
            }

            // The test's method name, such as IsValidUrl, is passed as the source label for
            // tracing.
            AddRecognizedItem(test.Method.Name, text, items);
            return true;
        }

        private void AddAutoDetectedItems()
        {
            var preItems = new List<string>();
            RecognizeSelection(preItems);
            if (preItems.Count < 1)
            {
                return;
            }
            // Distinct uses case-sensitive string equality, so entries differing only in case both
            // survive this step.
            var items = preItems.Distinct().ToList();
            AddToOpenAndCopyMenus(items);         
        }

        private void AddToOpenAndCopyMenus(List<string> items)
        {
            foreach (var item in items)
            {
                AddToBothSubMenus(item);
                TryAddParentFolder(item);
            }
        }

        /// <summary>
        /// Offers the containing folder of a path that is not itself an existing directory; e.g.
        /// "C:\Temp\a.txt" adds "C:\Temp" to both submenus. Malformed or overlong paths are skipped
        /// silently, and other errors are logged.
        /// </summary>
        private void TryAddParentFolder(string path)
        {
            try
            {
                if (IsValidFilePathFormat(path).Not())
                {
                    return;
                }

                if (Directory.Exists(path))
                {
                 return;
                }

                var parent = Path.GetDirectoryName(path);
                AddToBothSubMenus(parent);
            }
            catch (ArgumentException)
            {
                //ignore - malformed path
            }
            catch (PathTooLongException)
            {
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "path", path);
            }
        }

        /// <summary>
        /// Checks run in order, so an ignored extension wins over existence: "C:\bin\x.dll" is
        /// rejected even if the file exists. Any text starting with "http", case-insensitive, is
        /// accepted without further checks.
        /// </summary>
        protected virtual bool CanOpen(string target)
        {
            if (string.IsNullOrEmpty(target))
            {
                return false;
            }

            if (target.EndsWithAny(FileExtensionsToIgnore)) {
                return false;
            }

            if (File.Exists(target))
            {
                return true;
            }

            if (Directory.Exists(target))
            {
                return true;
            }

            if (target.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        protected void AddToBothSubMenus(string target)
        {
            AddToOpenSubMenu(target);
            AddToCopySubMenu(target);
        }

        protected void AddToBothSubMenus(object target)
        {
            AddToBothSubMenus(Convert.ToString(target));
        }

        protected ToolStripItem AddToOpenSubMenu(string target)
        {
            // The icon is looked up before CanOpen runs, so disk checks and icon extraction happen
            // even for targets that are then skipped.
            return AddToOpenSubMenu(target, MenuItemIcon(target));
        }

        /// <summary>
        /// This overload bypasses CanOpen and uses the caller's click handler.
        /// </summary>
        protected ToolStripItem AddToOpenSubMenu(string target, Image image, System.EventHandler onClick)
        {
            return AddDropDownItem(mOpenSubmenu, target, onClick, image);
        }

        protected ToolStripItem AddToOpenSubMenu(string target, Image icon)
        {
            if (CanOpen(target).Not())
            {
                Log.Trace("Skipping because the target cannot be opened.", "target", target);
                return null;
            }

            return AddDropDownItem(mOpenSubmenu, target, OnOpenClicked, icon);
        }

        /// <summary>
        /// Web targets get the www icon, existing folders the FileOpen icon and existing files
        /// their own extracted icon; anything else gets null, leaving the item without an image.
        /// </summary>
        public static Image MenuItemIcon(string target)
        {
            if (target.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return Properties.Resources.www;
            }
            else 
            { 
                if (Directory.Exists(target))
                {
                    return Properties.Resources.FileOpen;
                }
                else if (File.Exists(target)) //icon extractions takes time (about 10-20mS so only do it if necessary
                {
                    return Lorrorio.Core.Utility.ExtractIcon.GetIcon(IconType.File, target, true)
                                                          .ToBitmap();
                }
            }
            return null;
        }

        protected void AddToCopySubMenu(string value)
        {
            AddDropDownItem(mCopySubmenu, value, OnCopyClicked);
        }

        private ToolStripItem AddDropDownItem(ToolStripMenuItem menu, string text, System.EventHandler handler, Image image = null)
        {
            Log.Trace(text);
            // Null, empty and whitespace-only text never becomes an entry.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var item = NewMenuItem(text, image, handler);
            // The new item is built before this check, so for a duplicate it is simply discarded
            // and null returned.
            if (menu.DropDownItems.ContainsKey(text)) {
                return null;
            }
            menu.DropDownItems.Add(item);
            return item;
        }

        protected virtual void OnCopyClicked(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            // The item's text is the copied value, since drop-down entries are labelled with the
            // recognized string itself.
            CopyToClipboard(item.Text);
        }

        protected virtual void OnOpenClicked(object sender, EventArgs e)
        {
            // The recognized string is the item's text, so that is what gets handed to OS.Shell.
            var path = (sender as ToolStripMenuItem).Text;
            Log.Action(DefaultOpenItemActionMessage, "path", path);
            OS.Shell(path);
        }

        protected void CopyToClipboard(object copyItem)
        {
            // Clipboard.SetText rejects null or empty text with an ArgumentNullException.
            Clipboard.SetText(Convert.ToString(copyItem));
        }

        private Control Owner { get; set; }

        /// <summary>
        /// Shows the menu at the mouse pointer, converting its screen position to the owner's
        /// client coordinates that Show(Control, Point) expects; Owner is set only by the
        /// constructor.
        /// </summary>
        public void Show()
        {
            Show(Owner, Owner.PointToClient(Cursor.Position));
        }

        private bool IsValidUrl(string link)
        {
            if (string.IsNullOrEmpty(link))
            {
                return false;
            }

            return Uri.IsWellFormedUriString(link, UriKind.Absolute);
        }

        private bool IsValidFilePathFormat(string path)
        {
            // Only the format is checked, as judged by UNC.IsLogicalPathFormat or
            // UNC.IsUNCPathFormat, not whether the path exists.
            return UNC.IsLogicalPathFormat(path) || UNC.IsUNCPathFormat(path);
        }

        private static Regex RegexURL
        {
            get
            {
                // Captures http or https followed by a run of the listed URL characters;
                // whitespace ends the match.
                return StandardRegex.Get(@"(https?://[\w~`!@#$%^&\*()\-+={}\[\]|:;<,>\.\?/]*)");
            }
        }

        private static Regex RegexFilePaths
        {
            get
            {
                // Both alternatives start at a drive letter, colon and backslash: the first needs
                // a folder part, a backslash and a name ending in a lower-case extension, and the
                // second takes any run of the allowed path characters.
                return StandardRegex.Get(@"([A-Za-z]{1}\:\\[a-zA-Z\\ \(\)0-9.,]+\\([a-zA-Z.0-9- ~!@#_$%^&\(\)]){1,}[\.][a-z]{1,}|[A-Za-z]{1}\:\\[a-zA-Z\\ \(\)0-9.,\-_@=\[\]^]+)");
            }
        }

        /// <summary>
        /// Menu labels; the ampersand marks the following letter as the keyboard mnemonic.
        /// </summary>
        protected static class Key
        {
            public const string CopySelection = "Copy se&lection";
            public const string SubmenuCopy = "&Copy";
            public const string SubmenuOpen = "&Open";
        }
    }
}
