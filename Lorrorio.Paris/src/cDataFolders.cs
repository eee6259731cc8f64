/*
 * Builds the application's list of data folders by reading the shared Cpl.xsr XML file, and lets
 * callers register further folders one at a time. Refresh loads the file, picks out every
 * DataFolderPath element and pairs each with the CompanyName found three levels above it. Each
 * pair then goes through zzAddFolder, which trims trailing backslashes to form the key, skips keys
 * already present and keeps only folders that contain a ts.ctl file. Errors are logged and
 * swallowed at each level, so a bad entry costs only that entry. CreateFolder is the separate path
 * for a single caller-supplied folder.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Collections;

namespace Lorrorio.Paris
{
    /// <summary>
    /// Represents the list of possible data folders that can be added to a cApplication.
    /// </summary>
    public class cDataFolders : SimpleCollection<cDataFolder>
    {
        /// <summary>
        /// COM class name passed to OS.CreateComObject when GetFolderList builds the folder list
        /// object.
        /// </summary>
        private const string cSTODataFolderListClass = "TMBS.AS.DataFolderList";

        /// <summary>
        /// Parent application, set once in the constructor and handed to every cDataFolder when it
        /// is initialized.
        /// </summary>
        cApplication mApplication = null;

        /// <summary>
        /// Initial instantiation.
        /// </summary>
        internal cDataFolders(cApplication app)
            : base()
        {
            // Remember parent
            mApplication = app;

            // Populate list
            Refresh();
        }

        #region Statics

        /// <summary>
        /// Determines if the specified folder is a valid data folder.
        /// </summary>
        /// <param name="folder">The folder to be examined.</param>
        /// <returns>True or false depending on whether the folder is considered a valid data folder.</returns>
        public static bool IsValidDataFolder(string folder)
        {
            return ParisFunctions.IsValidDataFolder(folder);
        }

        #endregion

        /// <summary>
        /// Refresh the list of folders.
        /// </summary>
        public ReturnCode Refresh()
        {
            // Nothing clears the collection first, so folders read now are added to those already
            // held, and zzAddFolder's duplicate check keeps repeated paths out.
            return zzRefreshFromXSR();
        }

        private ReturnCode zzRefreshFromXSR()
        {
            // Created before the try so the finally reports elapsed time on success, on failure
            // and after an exception.
            IntervalTracker it = new IntervalTracker();

            try
            {
                XmlDocument xdoc = zzLoadFolderListXML();
                // The missing or unreadable file has already been logged by zzLoadFolderListXML;
                // Failure is returned and the collection is left as it was.
                if (xdoc == null) return ReturnCode.Failure;

                // The "//" XPath matches DataFolderPath elements at any depth, in document order,
                // so the first occurrence of a path is the one kept.
                XmlNodeList flist = xdoc.SelectNodes("//DataFolderPath");

                // Each node gets its own try block in zzAddFolderFromXml, so a malformed entry is
                // logged and skipped while the loop goes on, and Success is still returned.
                foreach (XmlElement folderNode in flist)
                    zzAddFolderFromXml(folderNode);

                return ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // The code that Log.Exception returns becomes this method's result.
                return Log.Exception(ex);
            }
            finally
            {
                it.TraceTimeElapsed("Load data folders");
            }
        }

        private void zzAddFolderFromXml(XmlElement folderNode)
        {
            // Both start empty so the catch can log whatever was read before the failure, for
            // example a filled path with an empty name when the CompanyName lookup threw.
            string slPath = string.Empty;
            string slName = string.Empty;

            // The company name is a CompanyName child of the path element's great-grandparent; if
            // any ancestor or that child is missing, the null dereference lands in the catch and
            // the folder is not added.
            try
            {
                // Get path
                slPath = folderNode.InnerText;

                // Get name
                slName = folderNode.ParentNode.ParentNode.ParentNode.SelectSingleNode("CompanyName").InnerText;

                // Add the folder
                zzAddFolder(slPath, slName);
            }
            catch (Exception ex)
            {
                Log.Exception(ex
                    , "path"
                    , slPath
                    , "company"
                    , slName 
                    );
            }
        }


        private XmlDocument zzLoadFolderListXML()
        {
            string slSageAppDir = String.Empty;
            string slFileName = String.Empty;
            IntervalTracker it = new IntervalTracker();

            // The file is always Shared\Config\Cpl.xsr under
            // cApplication.ApplicationDataDirectory, read again on every refresh.
            try
            {
                // File name
                slFileName = Files.QualifyPath(@"\Shared\Config\Cpl.xsr", cApplication.ApplicationDataDirectory);

                // File must exist
                if (!System.IO.File.Exists(slFileName))
                {
                    // A missing file is logged as an exception and null is returned, which
                    // zzRefreshFromXSR treats as failure.
                    Log.Exception(new Exception("File " + slFileName + " not found")
                        , "slFileName"
                        , slFileName
                    );
                    return null;
                }

                XmlDocument xdoc = new XmlDocument();
                // With a null resolver the parser does not fetch external resources such as DTDs
                // or entities that the file refers to.
                xdoc.XmlResolver = null;

                xdoc.Load(slFileName);

                return xdoc;
            }

            catch (Exception ex)
            {
                Log.Exception(ex
                    , "slSageAppDir"
                    , slSageAppDir
                    , "slFileName"
                    , slFileName
                    );
                // Parse and IO errors also yield null, so the caller gets one failure signal for
                // every kind of problem.
                return null;
            }
            finally
            {
                it.TraceTimeElapsed("Load data folder XML");
            }
        }

        private ReturnCode zzRefreshPost95()
        {
            ReturnCode erc = ReturnCode.Success;
            int index = -1;

            try
            {
                Log.Trace("Start");

                dynamic folders = GetFolderList();
                if (folders == null) return erc;

                for (index = 0; index < folders.Count; index++)
                {
                    //
                    // Add current folder
                    //
                    zzAddFolder(folders.GetItem(index).Path, folders.GetItem(index).CompanyName);
                }

            }
            catch (Exception ex)
            {
                erc = Log.Exception(ex
                    , "index", index
                    );
            }

            finally
            {
                Log.Trace(String.Format("End({0})", erc));
            }

            return erc;
        }

        /// <summary>
        /// Add data folder to collection.
        /// </summary>
        private void zzAddFolder(string folderPath, string companyName)
        {
            try
            {
                Log.Trace(
                      "folderPath", folderPath
                    , "companyName", companyName
                    );

                //
                // Normalize key
                //
                string key = NormalizeKey(folderPath);

                //
                // Get as it can, but eliminate duplicates
                //
                if (this.Exists(key))
                {
                    // Duplicates are checked on the normalized key, so "C:\Data\" and "C:\Data"
                    // both become "C:\Data" and the second one is skipped.
                    Log.Trace("Skipped duplicate");
                    return;
                }

                //
                // Must be accessible
                //
                if (!System.IO.File.Exists(Files.QualifyPath("ts.ctl", folderPath)))
                {
                    // A folder counts only when it holds a ts.ctl file; folders that are
                    // unreachable or lack the file are dropped with only a trace.
                    Log.Trace("Path not accessible");
                    return;
                }

                cDataFolder folder = new cDataFolder();
                // Path holds the trimmed key while InitializeEx gets the path as read, so the two
                // can differ by a trailing backslash.
                folder.Path = key;
                folder.InitializeEx(mApplication, folderPath, companyName);
                this.Add(folder);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown; the caller cannot tell that a folder was
                // dropped.
                Log.Exception(ex
                    , "folderPath", folderPath
                    , "companyName", companyName
                    );
            }
        }

        /// <summary>
        /// Return the COM object.
        /// </summary>
        private dynamic GetFolderList()
        {
            IntervalTracker it = new IntervalTracker();

            try
            {
                //
                // Get COM object
                //
                dynamic folders = OS.CreateComObject(cSTODataFolderListClass, false);
                folders.SuppressUI(true);
                folders.LoadWithoutAccessibilityCheck();

                return folders;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return null;
            }
            finally
            {
                it.TraceTimeElapsed("Load data folders");
            }
        }

        /// <summary>
        /// Add a data folder to the cache if it isn't already there.
        /// </summary>
        public cDataFolder CreateFolder(string folderPath)
        {
            string slReason = String.Empty;

            //
            // Must be valid path
            //
            if (!ParisFunctions.IsValidDataFolder(folderPath, ref slReason))
            {
                Log.Trace(
                    "folderPath", folderPath,
                    "Description", "There is not a valid ts.ctl file in the specified folder.");
                // A null return tells the caller the path failed validation; nothing is added.
                return null;
            }

            //
            // Is there already such an folder?
            //
            cDataFolder folder;

            // The lookup uses folderPath as given, without NormalizeKey, so an existing folder is
            // returned only on an exact key match. Otherwise a new folder is made with Initialize,
            // which takes no company name, and added.
            if (!this.Exists(folderPath, out folder))
            {
                //
                // Instantiate
                //
                folder = new cDataFolder();
                folder.Path = folderPath;
                folder.Initialize(mApplication, folderPath);
                this.Add(folder);
            }

            //
            // Return folder
            //
            return folder;
        }

        #region Private procedures

        /// <summary>
        /// Normalize key for folder paths.
        /// </summary>
        private string NormalizeKey(string key)
        {
            // Removes every trailing backslash: "D:\Co\\" becomes "D:\Co" and a bare root "C:\"
            // becomes "C:". An empty string stays empty.
            return key.TrimEnd(new char[] {'\\'});
        }

        #endregion
    }
}
