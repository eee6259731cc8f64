/*
 * Builds and searches a two-level index of function entries: categories, each holding its
 * functions. Initialize walks the XML category elements, finds or creates the cCategory named in
 * each one and adds the entry to it, so categories keep the order in which they first appear.
 * GetFunctionByName and GetFunctionByURL then scan the categories in that order and return the
 * first match, or null. Calling Initialize again appends to what is already there.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml.XPath;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Common.FunctionSelector
{
    internal class cHierarchicleCollection
    {
        private List<cCategory> omCategories = new List<cCategory>();

        internal cHierarchicleCollection() { }
        ~cHierarchicleCollection()
        {
            omCategories = null;
        }

        internal int CategoryCount
        {
            get
            {
                return omCategories.Count;
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for an Index outside 0..CategoryCount-1. The string
        /// overload instead returns null when no category matches.
        /// </summary>
        internal cCategory GetCategory(int Index)
        {
            return omCategories[Index];
        }

        internal cCategory GetCategory(string Name)
        {
            try { 
                return omCategories.Find(delegate(cCategory c) { return c.Category == Name; });
            }
            catch (ArgumentException exception)
            {
                Log.Exception(exception, "Name", Name);
                return null;
            }
            catch (Exception exception)
            {
                Log.Exception(exception, "Name", Name);
                return null;
            }
        }

        /// <summary>
        /// Each element is read by position, so its children must appear in this order: add-in,
        /// category, name, syntax, web page, show-insert-function flag, add-in version. The result
        /// of MoveToNext is not checked, so if a child is missing the navigator stays where it is
        /// and the previous child's value is read again.
        /// </summary>
        internal void Initialize(XPathNodeIterator ovCategoryElements)
        {
            cCategory o = new cCategory();
            try {
                while (ovCategoryElements.MoveNext())
                {
                    ovCategoryElements.Current.MoveToFirstChild();
                    string svAddin = ovCategoryElements.Current.Value.ToString();
                    ovCategoryElements.Current.MoveToNext();
                    string svCategory = ovCategoryElements.Current.Value.ToString();
                    // Replaces o with the found or new category for this element, so the empty
                    // cCategory created above is never added to the list.
                    zCategoryInList(ref o, svCategory);
                    ovCategoryElements.Current.MoveToNext();
                    string svName = ovCategoryElements.Current.Value.ToString();
                    ovCategoryElements.Current.MoveToNext();
                    string svSyntax = ovCategoryElements.Current.Value.ToString();
                    ovCategoryElements.Current.MoveToNext();
                    string svWebpage = ovCategoryElements.Current.Value.ToString();
                    ovCategoryElements.Current.MoveToNext();
                    // The flag goes through Cast.ToBool instead of the string conversion used for
                    // the other children.
                    bool bvShowInsertFunction = Cast.ToBool(ovCategoryElements.Current.Value);
                    ovCategoryElements.Current.MoveToNext();
                    string svAddinVersion = ovCategoryElements.Current.Value.ToString();
                    o.AddFunction(svName, svAddin, svSyntax, svWebpage, bvShowInsertFunction, svAddinVersion);
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and rethrown, so entries added before the failing element
                // remain in the collection.
                Log.Exception(exception);
                throw;
            }
            finally
            {
                o = null;
            }
        }

        internal Function GetFunctionByName(string Name)
        {
            Function olFunction = null;
            try {
                // Stops at the first category that holds the name, so a name present in two
                // categories resolves to the earlier category.
                foreach (cCategory oCategory in zzYieldCategory(omCategories))
                {
                    olFunction = oCategory.GetFunctionByName(Name);
                    if (olFunction != null)
                    {
                        break;
                    }
                }
                return olFunction;
            
            }
            catch (Exception exception)
            {
                Log.Exception(exception,"olFunction", olFunction);
                return null;
            
            }
            finally
            {
                // The return value is already taken when finally runs, so clearing the local does
                // not change what the caller receives.
                olFunction = null;
            }
        
        }

        internal Function GetFunctionByURL(string URL)
        {
            Function olFunction = null;
            try
            {
                foreach (cCategory oCategory in zzYieldCategory(omCategories))
                {
                    olFunction = oCategory.GetFunctionByURL(URL);
                    if (olFunction != null)
                    {
                        break;
                    }
                }
                return olFunction;

            }
            catch (Exception exception)
            {
                Log.Exception(exception, "olFunction", olFunction);
                return null;

            }
            finally
            {
                olFunction = null;
            }

        }

        private void zCategoryInList(ref cCategory orCategory, string svName)
        {

            try
            {
                // Matches the name exactly. If none matches, a new category is created with
                // Category set before CategoryTreeNode, which the node setter needs.
                orCategory = omCategories.Find(delegate(cCategory c) { return c.Category == svName; });
                if (orCategory == null)
                {
                    orCategory = new cCategory
                    {
                        Category = svName,
                        CategoryTreeNode = new TreeNode(svName)
                    };
                    omCategories.Add(orCategory);
                }
            
            }
            catch (ArgumentException exception)
            {
                Log.Exception(exception, "svName", svName, "orCategory", orCategory);
                throw;
            
            }
            catch (Exception exception)
            {
                Log.Exception(exception, "svName", svName, "orCategory", orCategory);
                throw;

            }
        }
        
        /// <summary>
        /// Yields the list lazily as untyped objects, and the callers' foreach casts each one back
        /// to cCategory. Changing omCategories during such a loop makes the list enumerator throw
        /// InvalidOperationException.
        /// </summary>
        private static System.Collections.IEnumerable zzYieldCategory(List<cCategory> Categories) 
        {
            foreach (cCategory o in Categories)
            {
                yield return o;
            }
        }
    }
}
