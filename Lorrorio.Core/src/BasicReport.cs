/*
 * Renders a tree of key/value nodes as one HTML page. ToHTML writes the head, then a body made of
 * an optional logo image and the output of zzCnvHC2HTMLRecursive starting at this node with
 * heading level 1. Nodes with children become headings whose level grows with depth, and leaf
 * nodes become one-row, two-column tables. cHierarchicalCollection holds the tree: each node keeps
 * its children in a list that is created on first use, and its accessors log exceptions and return
 * null or 0 instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lorrorio.Core
{
    public class BasicReport : cHierarchicalCollection
    {
        public string ToHTML(string title, string style, string logo)
        {
            string HTMLPage = "<HTML><HEAD>" + Environment.NewLine;
            // An Expires date in the past makes browsers treat the page as already stale, so they
            // fetch it again instead of showing a cached copy.
            HTMLPage += "<META HTTP-EQUIV=\"Expires\" CONTENT=\"Tue, 04 Dec 1993 21:29:02 GMT\">" + Environment.NewLine;

            if (title != "")
                HTMLPage += "<title>" + title + "</title>" + Environment.NewLine;

            // Only an empty string selects the default style; a null style appends nothing to the
            // page, because concatenating null adds no text.
            if (style == "")
                style = zzHTMLStyle();
            HTMLPage += style + Environment.NewLine;

            HTMLPage += "</head><body>" + zzLogoHTML(logo) + zzCnvHC2HTMLRecursive(this, 1) + "</body></html>";

            // Every leaf table ends with a newline, so two adjacent leaves produce "</table>" +
            // newline + "<table>". Replacing that pair merges them into one table. For example,
            // leaves A and B under one heading become a single table with two rows. A heading
            // between two leaves keeps their tables separate.
            HTMLPage = HTMLPage.Replace("</table>" + Environment.NewLine + "<table>", Environment.NewLine);

            return HTMLPage;
        }

        private string zzCnvHC2HTMLRecursive(cHierarchicalCollection report, int headingLevel)
        {
            // A node with no children is a leaf, including an empty root, which then renders as a
            // single row showing its own Key and Value.
            if (report.Count == 0)
	            return "<table><tr><td valign=top width=150><b>" + report.Key + "&nbsp;&nbsp;</b></td><td valign=top>" + report.Value + "</td></tr></table>" + Environment.NewLine;
	
            string OutputString;
            // A heading shows the node's Value, or its Key when Value is null or empty, so nodes
            // added with only a key still get a caption.
            string displayValue = string.IsNullOrEmpty(report.Value) ? report.Key : report.Value;

            // Heading levels have no upper limit: a node four levels below the root gets h5, and
            // deeper nodes get h6 and beyond, while the default style only sizes H1 to H5.
            OutputString = "<h" + headingLevel + ">" + displayValue + "</h" + headingLevel + ">";

            // foreach works through the public non-generic GetEnumerator, and each element is cast
            // to cHierarchicalCollection.
            foreach(cHierarchicalCollection i in report)
	            OutputString += zzCnvHC2HTMLRecursive(i,headingLevel+1);

            return OutputString;
        }

        private string zzLogoHTML(string logoFile)
        {
            if (string.IsNullOrEmpty(logoFile))
                return "";

            if (logoFile.Substring(0,4).ToUpper() != "HTTP" && !System.IO.File.Exists(logoFile))
                return "";

            string srcPrefix = logoFile.Substring(0,4).ToUpper() == "HTTP" ? "" : "file:///";
            return "<img src=\"" + srcPrefix + logoFile + "\">" + Environment.NewLine;
        }

        private string zzHTMLStyle()
        {
            string HTMLStyle = "<style>" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "H1 { font-family: sans-serif; font-size: 14pt }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "H2 { font-family: sans-serif; font-size: 12pt }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "H3 { font-family: sans-serif; font-size: 10pt; font-bold: 1 }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "H4 { font-family: sans-serif; font-size: 8pt; font-bold: 1 }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "H5 { font-family: sans-serif; font-size: 8pt; font-bold: 1 }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "BODY { font-family: sans-serif; font-size: 8pt }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "TABLE { margin-left: 20 }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "TD { font-family: sans-serif; font-size: 8pt }" + Environment.NewLine;
            HTMLStyle = HTMLStyle + "</style>" ;

            return HTMLStyle;
        }
    }

    /// <summary>
    /// A node with a Key, a Value and an ordered list of child nodes. Children may share a key, and
    /// key lookups return only the first match.
    /// </summary>
    public class cHierarchicalCollection
    {
        /// <summary>
        /// Stays null until zzCollection first runs. Even reading Count creates the list.
        /// </summary>
        private List<cHierarchicalCollection> mChildren;

        public cHierarchicalCollection() { }
        public cHierarchicalCollection(string Key, string Value)
        {
            this.Key = Key;
            this.Value = Value;
        }

        public string Key { get; set; }
        public string Value { get; set; }

        public int Count
        {
            get
            {
                try { return zzCollection().Count; }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// An out-of-range index throws inside the getter; the exception is logged and null is
        /// returned. Exists(int) relies on this.
        /// </summary>
        public cHierarchicalCollection this[int Index]
        {
            get
            {
                try { return zzCollection()[Index]; }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Compares keys with ordinal string equality, so lookup is case-sensitive, and returns
        /// null when no child matches.
        /// </summary>
        public cHierarchicalCollection this[string Key]
        {
            get
            {
                try
                {
                    return zzCollection().Where(item => Convert.ToString(item.Key) == Key).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the new child so callers can nest further levels on it, or returns null when
        /// Item is null or Key is blank. Item defaults to "", which gives heading nodes that
        /// display their key.
        /// </summary>
        public cHierarchicalCollection Add(string Key, string Item="")
        {
            try
            {
                if (Item == null) return null;
                if (string.IsNullOrWhiteSpace(Convert.ToString(Key))) return null;
                cHierarchicalCollection newHierarchicalCollection = new cHierarchicalCollection(Key, Item);
                zzCollection().Add(newHierarchicalCollection);
                return newHierarchicalCollection;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Appends the given node itself to the children, so later changes to that node show up in
        /// this tree.
        /// </summary>
        protected cHierarchicalCollection Add(cHierarchicalCollection subItem)
        {
            try
            {
                if (subItem == null) return null;
                zzCollection().Add(subItem);
                return subItem;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Removes only the first child with a matching key; any later duplicates stay in the list.
        /// </summary>
        public void Remove(string Key)
        {
            cHierarchicalCollection item = zzCollection().Where(Item => Convert.ToString(Item.Key) == Key).FirstOrDefault();
            if (item != null)
                zzCollection().Remove(item);
        }

        public bool Exists(string key)
        {
            cHierarchicalCollection values;
            return Exists(key, out values);
        }

        public bool Exists(string key, out cHierarchicalCollection value)
        {
            value = this[key];
            return value != null;
        }

        public bool Exists(int index)
        {
            return this[index] != null;
        }

        /// <summary>
        /// Enumerates the live child list, so adding or removing children during a foreach makes
        /// the enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return zzCollection().GetEnumerator();
        }

        private List<cHierarchicalCollection> zzCollection()
        {
            try
            {
                if (mChildren == null)
                    mChildren = new List<cHierarchicalCollection>();
                return mChildren;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return null;
            }
        }
    }
}
