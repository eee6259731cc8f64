/*
 * Groups the Function entries that share one category name and carries the tree node that
 * represents that category. cHierarchicleCollection creates one instance per distinct category and
 * calls AddFunction for each entry it reads. Lookups by name or web page scan the list in
 * insertion order and return the first match, or null. The category name must be assigned before
 * the tree node, because the node setter copies the name into the node's Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.XPath;
using Lorrorio.Core;

namespace Lorrorio.Common.FunctionSelector
{
    internal class cCategory
    {
        private string smCategory = null;
        private List<Function> omFunctions = new List<Function>();
        private TreeNode          omTreeNode = new TreeNode();

        internal cCategory() { }
        ~cCategory()
        {
            smCategory = null;
            omFunctions = null;
            omTreeNode = null;
        }
        internal string Category
        {
            get
            {
                return smCategory;
            }
            set { smCategory = value; }
        }

        internal TreeNode CategoryTreeNode
        {
            get
            {
                return omTreeNode;
            }
            set
            {
                // Setting a null node makes the NodeFont assignment throw. The exception is
                // logged, and the field is left null.
                try
                {
                    omTreeNode = value;
                    omTreeNode.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Bold);
                    omTreeNode.BackColor = System.Drawing.Color.FromArgb(0x00, 0x80, 0x66);
                    omTreeNode.ForeColor = System.Drawing.Color.White;
                    // Tag takes the Category value current at this moment, and a later change to
                    // Category does not update it.
                    omTreeNode.Tag = Category;
                }
                catch (ArgumentException exception)
                {
                    Log.Exception(exception);
                }
                catch (Exception exception)
                {
                    Log.Exception(exception);
                }
            }
        }

        internal int FunctionCount
        {
            get
            {
                return omFunctions.Count;
            }
        }
        /// <summary>
        /// There is no bounds check: an Index outside 0..FunctionCount-1 throws
        /// ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        internal Function GetFunction(int Index)
        {
            return omFunctions[Index];
        }

        internal Function GetFunctionByName(string svName)
        {
            try
            {
                // Compares ordinally against the stored, already decoded names, so passing
                // "a&amp;b" does not find a function stored as "a&b". When names are duplicated,
                // the first one added wins.
                return omFunctions.Find(delegate(Function f) { return f.Name == svName; });
            }
            catch (ArgumentNullException exception)
            {
                Log.Exception(exception, "svName", svName);
                return null;
            }
            catch (Exception exception)
            {
                Log.Exception(exception, "svName", svName);
                return null;
            }
        }
        internal Function GetFunctionByURL(string svURL)
        {
            try
            {
                // Matches the decoded web page exactly and returns null when no entry matches.
                return omFunctions.Find(delegate(Function f) { return f.Webpage == svURL; });
            }
            catch (Exception exception)
            {
                Log.Exception(exception, "svURL", svURL);
                return null;
            }
        }

        internal ReturnCode AddFunction(
            string svName, 
            string svAddin, 
            string svSyntax, 
            string svWebpage,
            bool bvShowInsertFunction,
            string svAddinVersion)
        {
            try
            {
                // Category is copied from this category's name. Duplicate names are not checked.
                // Each Function gets its own new tree node labelled with the raw, undecoded
                // svName.
                Function o = new Function
                {
                    Addin = svAddin,
                    Name = svName,
                    Category = Category,
                    Syntax = svSyntax,
                    Webpage = svWebpage,
                    FunctionNode = new TreeNode(svName),
                    ShowExcelFunctionWizard = bvShowInsertFunction,
                    AddinVersion = svAddinVersion
                };
                omFunctions.Add(o);
                Log.Trace(
                    "Added function to list",
                    "svName", svName,
                    "svAddin", svAddin,
                    "svSyntax", svSyntax,
                    "svWebpage", svWebpage,
                    "bvShowInsertFunction", bvShowInsertFunction);
                return ReturnCode.Success;
            }
            catch (Exception exception)
            {
                // Returns the logged code instead of throwing, so callers must check the result.
                return Log.Exception(exception,
                    "svName", svName,
                    "svAddin", svAddin,
                    "svSyntax", svSyntax,
                    "svWebpage", svWebpage,
                    "bvShowInsertFunction", bvShowInsertFunction);

            }
        }

        public override string ToString()
        {
            return Category;
        }
    }
}
