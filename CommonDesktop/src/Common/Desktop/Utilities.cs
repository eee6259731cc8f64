/*
 * Shared desktop helpers. They hand out the sort and folder images from the resources, build
 * DirectoryInfo objects and company web addresses with logging, and check whether a folder can be
 * listed. DesktopColumnSorter sorts the file list: the date and size columns are compared by their
 * real values rather than as text, and every other column falls back to the base sorter.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI.Controls;

namespace Lorrorio.Common.Desktop
{
    public static class Utilities
    {
        public static Image ImgAscending()
        {
            try
            {
                // The other image getters return their resource directly. Only this one logs a
                // failure to load before rethrowing it.
                return Properties.Resources.Ascending;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }

        public static Image ImgDescending()
        {
            return Properties.Resources.Descending;
        }

        public static Image ImgNoSort()
        {
            return Properties.Resources.None;
        }

        public static Image ImgFolder()
        {
            return Properties.Resources.folder;
        }

        /// <summary>
        /// A SecurityException is logged and turned into null. A null path, invalid characters or
        /// an over-long path are logged and rethrown, so callers must handle both null and
        /// exceptions.
        /// </summary>
        public static DirectoryInfo DesktopFolder(string svDirectoryPath)
        {
            try
            {
                return new DirectoryInfo(svDirectoryPath);
            }
            catch (ArgumentNullException e)
            {
                Log.Exception(e);
                throw;
            }
            catch (SecurityException e)
            {
                Log.Exception(e, "The user doesn't have required permissions for the folder.", svDirectoryPath);
                return null;
            }
            catch (ArgumentException e)
            {
                Log.Exception(e, "path contains invalid characters such as \", <, >, or |.", svDirectoryPath);
                throw;
            }
            catch (PathTooLongException e)
            {
                Log.Exception(e, "The specified path exceed the system-defined maximum length.", svDirectoryPath);
                throw;
            }
        }

        public static string CompanyAbsoltueUri(string folderPathFileName)
        {
            try
            {
                var baseUri = new Uri(Core.Company.Website);
                // Standard relative URI resolution: the name replaces the last segment of the
                // website address unless that address ends with a slash, and a name starting with
                // a slash resolves from the site root.
                var fullUri = new Uri(baseUri, folderPathFileName);
                return fullUri.AbsoluteUri;
            }
            catch (Exception e)
            {
                Log.Exception(e, "folderPathFileName", folderPathFileName);
                throw;
            }
        }

        /// <summary>
        /// Reading the file list proves the folder can be read; the list itself is discarded.
        /// </summary>
        public static ReturnCode IsAccessible(string path)
        {
            // Created outside the try, so an invalid path throws to the caller instead of becoming
            // a return code.
            var directory = new DirectoryInfo(path);

            try
            {
                directory.GetFiles();
                return ReturnCode.Success;
            }
            catch (UnauthorizedAccessException e)
            {
                // The failure code is whatever Log.Exception returns. The folder's full name is
                // logged only for access-denied errors.
                return Log.Exception(e, "FullName", directory.FullName);
            }
            catch (Exception e)
            {
                return Log.Exception(e);
            }
        }
    }

    /// <summary>
    /// Column indexes are fixed to the list layout: column 1 holds dates and column 3 holds sizes
    /// as text such as "12 KB".
    /// </summary>
    internal class DesktopColumnSorter : ListViewColumnSorter
    {
        private const int ColumnNumberDate = 1;
        private const int ColumnNumberFileSize = 3;

        public override int Compare(object x, object y)
        {
            var item1 = (ListViewItem)x;
            var item2 = (ListViewItem)y;

            string value1 = GetText(item1);
            string value2 = GetText(item2);
            int intCompareResult;

            switch (SortColumn)
            {
                case ColumnNumberDate:
                    // Convert.ToDateTime parses with the current culture; cell text it cannot
                    // parse throws and stops the sort.
                    var date1 = Convert.ToDateTime(value1);
                    var date2 = Convert.ToDateTime(value2);
                    intCompareResult = (date1).CompareTo(date2);
                    // GetRelativeValue combines the raw comparison with the current sort Order.
                    return GetRelativeValue(intCompareResult, Order);
                case ColumnNumberFileSize:
                    var size1 = GetActualSize(value1);
                    var size2 = GetActualSize(value2);
                    intCompareResult = (size1).CompareTo(size2);
                    return GetRelativeValue(intCompareResult, Order);
            }
            return base.Compare(item1, item2);
        }

        private string GetText(ListViewItem item)
        {
            // Assumes every item has a subitem at SortColumn.
            return item.SubItems[SortColumn].Text;
        }
                
        //Convert the value back to bytes for the sake of proper size sorting.
        private double GetActualSize(string value)
        {
            try
            {
                int intstartPosition = value.IndexOf(" ");
                // Text with no space makes IndexOf return -1. Substring then throws, and the error
                // is logged and rethrown. Fractional numbers such as "1.5" also fail here.
                int iValue = Convert.ToInt32(value.Substring(0, intstartPosition));
                string sConvertTo = value.Substring(intstartPosition + 1);
                return iFileSize.ConvertToBytes(iValue, iFileSize.LookupConvTo(sConvertTo.ToLower()));
            }
            catch (Exception e)
            {
                Log.Exception(e,"value",value);
                throw;
            }
        }
    }
}
