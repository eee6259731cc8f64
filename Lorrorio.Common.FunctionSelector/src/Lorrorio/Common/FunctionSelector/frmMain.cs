/*
 * Shows a modal picker that lists functions from a local XML file in a category tree beside an
 * embedded browser, and returns the function the user inserts. ShowForm runs zInitialize. That
 * step downloads the XML only when no local copy exists, selects the function elements for the
 * requested add-ins sorted by category and name, and builds the tree. It then wires the handlers
 * and starts a background refresh when the file is older than today. The chosen function name
 * lives in a static user-settings object shared by all instances; it drives the gold highlight,
 * which page the browser may show and what Insert returns. The tree handlers keep category rows
 * unselectable, so arrow keys skip over them and a double-click inserts only on a function row.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;
using Lorrorio.Core;
using Lorrorio.Core.Net;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;

namespace Lorrorio.Common.FunctionSelector
{
    class frmMain : Form
    {
        #region Constructor

        // store the selected function and view in the user settings; centrally control this user setting here.
        private static Core.Settings omFunctionSelector = new Core.Settings("FunctionSelector", "State", true);

        /// <summary>
        /// Builds only the controls; no XML is read and no handlers are attached until ShowForm
        /// runs, so a form that is constructed but never shown does no loading.
        /// </summary>
        public frmMain()
        {
            Log.Trace("InitializeComponent");
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts as Unchecked; only the Insert path sets Success and the Cancel button sets
        /// Failure, so closing the window any other way leaves Unchecked and ShowForm returns null.
        /// </summary>
        private ReturnCode emReturnCode = ReturnCode.Unchecked;
        public ReturnCode ReturnCode
        {
            get
            {
                return emReturnCode;
            }
            set
            {
                emReturnCode = value;
            }
        }

        private string smAddinTitle;
        /// <summary>
        /// Used as the fallback DocumentText of the browser when navigation to a function page
        /// throws; nothing in this class assigns it.
        /// </summary>
        internal string AddinTitle
        {
            get
            {
                return smAddinTitle;
            }
            set
            {
                smAddinTitle = value;
            }
        }

        /// <summary>
        /// Reads and writes straight through to the shared settings store, so the value survives
        /// between openings of the form and is read again on every tree repaint, navigation and
        /// insert.
        /// </summary>
        internal string SelectedFunction
        {
            get
            {
                return (omFunctionSelector.Get("SelectedFunction"));
            }
            set
            {
                omFunctionSelector.Set("SelectedFunction", value);
            }
        }

        /// <summary>
        /// Falls back to iConstants.AllCategoriesTitle when the setting has never been stored.
        /// </summary>
        internal string SelectedView
        {
            get
            {
                return (omFunctionSelector.Get("SelectedView", iConstants.AllCategoriesTitle));
            }
            set
            {
                omFunctionSelector.Set("SelectedView", value);
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Holds the categories and functions built from the XML; each category and function
        /// carries its own TreeNode, and lookups by name, URL and category text all go through it.
        /// </summary>
        private cHierarchicleCollection omCategoryFunctions = new cHierarchicleCollection();
        /// <summary>
        /// Flag set of add-ins passed to ShowForm; each flag present becomes one addin='...' clause
        /// of the XPath filter.
        /// </summary>
        private epdmAddIns emdmAddins;

        /// <summary>
        /// The function handed back by ShowForm; only zzInsertFunction assigns it.
        /// </summary>
        private Function omFunction;

        /// <summary>
        /// Set by zTreeNodeHitCheck when a double-click lands on a function row and cleared when
        /// DoubleClick consumes it, so double-clicking a category row or empty space never inserts.
        /// </summary>
        private bool bmDoubleClickFunctionHitCheck = false;

        /// <summary>
        /// Holds 38 or 40 (the Up and Down arrow key values) from the last KeyDown, otherwise 0;
        /// BeforeSelect reads it to tell a keyboard move onto a category from a mouse click.
        /// </summary>
        private int imKeyPress = 0;

        #endregion
        #region Methods

        /// <summary>
        /// Loads the data, shows the form modally and returns the inserted function, or null when
        /// the user cancels, closes the window or loading fails; failures are reported to the user
        /// here rather than thrown to the caller.
        /// </summary>
        internal Function ShowForm(epdmAddIns evAddins)
        {
            try
            {
                Log.Trace("Addin", evAddins);
                emdmAddins = evAddins;

                Log.Trace("IntializeForm");
                zInitialize();
                // The window opens where it was last left (the DefaultLocation user setting).
                StartPosition = FormStartPosition.Manual;
                Location = Properties.Settings.Default.DefaultLocation;
                // Blocks until the form is hidden or closed; Insert and Cancel both call Hide,
                // which ends the modal loop.
                ShowDialog();
                // The position is saved on every path that reaches this line after the dialog
                // ends, including cancel, so the next opening starts there.
                Properties.Settings.Default.DefaultLocation = Location;
                Properties.Settings.Default.Save();
                if (ReturnCode != ReturnCode.Success)
                    return (null);
                else
                    return (omFunction);
            }
            catch (Exception ex)
            {
                // Exceptions rethrown by the loading helpers end here: the user sees the message
                // and the caller gets null.
                Lorrorio.CoreUI.Messaging.HandleUnexpected("An error occurred with loading the Function Selector.", ex);
                return (null);
            }
        }

        /// <summary>
        /// The order matters: the file must exist before it is parsed, handlers are attached only
        /// after the tree is filled so they never run against a half-built tree, and the refresh
        /// starts last so it can only affect the next opening, not the document already loaded.
        /// </summary>
        private void zInitialize()
        {
            XPathDocument loXDocument = null;
            XPathNodeIterator loXPathNodeIterator = null;

            //*** This is the local copy of the XML file.
            FileInfo loXMLFile = new FileInfo(iConstants.XMLFile);

            try
            {
                Log.Trace("Downloading a copy of the XML file if it doesn't exist.");
                zzGetXMLFile(loXMLFile);

                zzGetXMLDocument(ref loXDocument);
                Log.Trace("Start query of the XML file for the categories and functions.");
                zzQueryDocument(ref loXPathNodeIterator, loXDocument);

                Log.Trace("Building collection of categories and functions.");
                // Hands the sorted function elements to the collection, which is read back below
                // by category index.
                omCategoryFunctions.Initialize(loXPathNodeIterator);

                Log.Trace("Start populating the categories and function nodes into the tree.");
                zzPopulateFunctions();

                Log.Trace("Initialize the form and control properties.");
                zInitializeForm();

                Log.Trace("Add event handlers for form controls.");
                zAddHandlers();

                //*** Asynchronous download routine to check if an updated Functions.xml
                Log.Trace("Updating the XML file if its older in the system folder.");
                // A file already written today is kept as is; an older one is downloaded again in
                // the background, and the new copy is only read the next time the form
                // initializes.
                zzDownloadAsynch(loXMLFile);

                return;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
            finally
            {
                loXDocument = null;
                loXPathNodeIterator = null;
                loXMLFile = null;
            }
        }

        /// <summary>
        /// A blocking download happens only when no local copy exists; a network failure is shown
        /// to the user and rethrown, so ShowForm's catch ends this opening with null.
        /// </summary>
        private void zzGetXMLFile(FileInfo ovXMLFile)
        {
            try
            {
                if (ovXMLFile.Exists)
                {
                    // Do nothing if the file exists. It will be checked asynchronously and updated.
                    return;
                }

                Web.DownloadFile(iConstants.XMLWebpage, iConstants.XMLFile);
            }
            catch (System.Net.WebException ex)
            {
                Lorrorio.CoreUI.Messaging.HandleUnexpected("Unable to download the list of functions.", ex);
                throw;
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "XMLFile", iConstants.XMLFile);
                throw;
            }
        }

        private void zzDownloadAsynch(FileInfo ovXMLFile)
        {
            try
            {
                // Only calendar dates are compared, so a file written at 23:59 yesterday is
                // refreshed at 00:01 today, while one written at 00:01 today is left alone until
                // tomorrow.
                DateTime oTodaysDate = DateTime.Today.Date;
                DateTime oFileLastWriteTimeDate = ovXMLFile.LastWriteTime.Date;

                if (oTodaysDate <= oFileLastWriteTimeDate)
                {
                    Log.Trace("The local XML file is up-to-date: " + ovXMLFile.LastWriteTime.ToString() + " Skipping the download from the web.");
                    return;
                }

                Web.DownloadFileAsynch(iConstants.XMLWebpage, iConstants.XMLFile);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "XMLFile", ovXMLFile);
                throw;
            }
        }

        /// <summary>
        /// Compiles the add-in filter into an XPath expression and selects the matching function
        /// elements; the iterator is returned through the ref parameter and consumed by
        /// omCategoryFunctions.Initialize.
        /// </summary>
        private void zzQueryDocument(ref XPathNodeIterator orXPathNodeIterator
                                            , XPathDocument ovXDocument)
        {
            XPathNavigator loXPathNavigator = null;

            try
            {
                loXPathNavigator = ovXDocument.CreateNavigator();
                string slPathExpression = "";
                zzBuildXPathExpressionFilter(ref slPathExpression);
                XPathExpression loXPathExpression = XPathExpression.Compile(slPathExpression);

                // sort by category and then by the name of the function
                // this will hierarchically sort the categories and sub functions for an organized xml file.
                loXPathExpression.AddSort("category", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Text);
                // The second key breaks ties within one category, so categories come out in
                // ascending text order and the functions inside each category in name order.
                loXPathExpression.AddSort("name", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Text);

                orXPathNodeIterator = loXPathNavigator.Select(loXPathExpression);
                Log.Trace("Completed XML query for the expression filter: " + slPathExpression);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "orXPathNodeIterator", orXPathNodeIterator
                                        , "ovXDocument", ovXDocument);
                throw;
            }
        }

        /// <summary>
        /// Builds one clause for each enum value whose bits are all present in emdmAddins, each
        /// prefixed with 'or ', then strips the first prefix to form the predicate.
        /// </summary>
        private void zzBuildXPathExpressionFilter(ref string srFilter)
        {
            epdmAddIns oEnumAddins = emdmAddins;
            string slXPathFilterExpression = "";

            try
            {
                foreach (epdmAddIns oAddinID in Enum.GetValues(typeof(epdmAddIns)))
                {
                    if ((oEnumAddins & oAddinID) == oAddinID)
                    {
                        slXPathFilterExpression += "or addin='" + oAddinID.ToString() + "' ";
                        Log.Trace(slXPathFilterExpression);
                    }
                }

                // Example: with values A and B requested the loop yields "or addin='A' or
                // addin='B' "; Substring(3) drops the leading "or " and Trim the trailing space,
                // giving /functions/function[addin='A' or addin='B']. If no value matched, the
                // string is empty, Substring(3) throws, and the exception is logged and rethrown.
                srFilter = "/functions/function[" + (slXPathFilterExpression.Substring(3).Trim()) + "]";
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "srFilter", srFilter, "elAddinID", oEnumAddins);
                throw;
            }
        }

        /// <summary>
        /// Parses the whole local file into a read-only XPathDocument; a missing or malformed file
        /// throws here and the exception is rethrown to zInitialize.
        /// </summary>
        private void zzGetXMLDocument(ref XPathDocument xrDocument)
        {
            try
            {
                Log.Trace("Message", "Attempting to Load XML", "XMLFile", iConstants.XMLFile);
                xrDocument = new XPathDocument(iConstants.XMLFile);

            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the categories in collection order, each followed at once by its functions. The
        /// EndUpdate in the finally restores repainting even when a step fails. Returns Unchecked
        /// as soon as one category or its functions cannot be added, leaving the tree partly
        /// filled.
        /// </summary>
        private ReturnCode zzPopulateFunctions()
        {
            trvFunctions.BeginUpdate();

            try
            {
                trvFunctions.Nodes.Clear();
                for (int liCategoryCount = 0, loopTo = omCategoryFunctions.CategoryCount - 1; liCategoryCount <= loopTo; liCategoryCount++)
                {
                    var loCategory = omCategoryFunctions.GetCategory(liCategoryCount);
                    if (zPopulateCategory(loCategory) != ReturnCode.Success)
                        return (ReturnCode.Unchecked);

                    if (zPopulateCategoryFunctions(loCategory) != ReturnCode.Success)
                        return (ReturnCode.Unchecked);
                }

                // Every category is expanded, so all function rows are visible and categories act
                // only as headers.
                trvFunctions.ExpandAll();
                return (ReturnCode.Success);
            }
            catch (Exception ex)
            {
                return (Log.Exception(ex));
            }
            finally
            {
                trvFunctions.EndUpdate();
            }
        }

        /// <summary>
        /// Must run after zPopulateCategory for the same category: it finds the parent through the
        /// category node's Index in the root collection, which only exists once that node has been
        /// added.
        /// </summary>
        private ReturnCode zPopulateCategoryFunctions(cCategory ovCategory)
        {
            try
            {
                for (int liFunctionCount = 0, loopTo = ovCategory.FunctionCount - 1; liFunctionCount <= loopTo; liFunctionCount++)
                {
                    var loFunction = ovCategory.GetFunction(liFunctionCount);
                    trvFunctions.Nodes[ovCategory.CategoryTreeNode.Index].Nodes.Add(loFunction.FunctionNode);
                    Log.Trace("Added Function", "ovCategory", ovCategory, "olFunction", loFunction);
                }

                return (ReturnCode.Success);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "ovCategory", ovCategory);
                return (ReturnCode.Unchecked);
            }
        }

        /// <summary>
        /// Adds the category's own TreeNode at root level; a failure is logged and turned into
        /// Unchecked instead of being thrown.
        /// </summary>
        private ReturnCode zPopulateCategory(cCategory ovCategory)
        {
            try
            {
                trvFunctions.Nodes.Add(ovCategory.CategoryTreeNode);
                Log.Trace("Added Category", ovCategory.Category);
                return (ReturnCode.Success);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "ovCategory", ovCategory);
                return (ReturnCode.Unchecked);
            }
        }

        /// <summary>
        /// Overrides the designer title and tree settings at run time; zInitialize calls it after
        /// the tree is filled.
        /// </summary>
        internal void zInitializeForm()
        {
            try
            {
                Text = "Functions";
                zInitializeTreeView();
                zInitializeWebBrowser();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        private void zInitializeWebBrowser()
        {
            try
            {
                //*** Turning this on enables a nice context menu item which allows the user to open in the default browser.
                webBrowser.IsWebBrowserContextMenuEnabled = true;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        private void zInitializeTreeView()
        {
            try
            {
                trvFunctions.FullRowSelect = true;
                trvFunctions.HotTracking = false;
                // OwnerDrawText makes the tree raise DrawNode for each node, which is how the
                // category banding and the selected-function highlight are painted; HotTracking is
                // switched off here although the designer turns it on.
                trvFunctions.DrawMode = TreeViewDrawMode.OwnerDrawText;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up the stored function name. When that name is not in the list, it falls back to
        /// the first function of the first category and stores that name, so the next opening
        /// starts there. Any exception from the lookups is logged and its ReturnCode returned
        /// instead of thrown.
        /// </summary>
        internal ReturnCode zGetFunction(ref Function orFunction)
        {
            try
            {
                string slCurrentFunctionSelected = SelectedFunction;
                orFunction = omCategoryFunctions.GetFunctionByName(slCurrentFunctionSelected);
                if (orFunction == null)
                {
                    Log.Trace("The previously selected function '" + slCurrentFunctionSelected + "' is not in the list, so defaulting to the first function in the list.");
                    orFunction = omCategoryFunctions.GetCategory(0).GetFunction(0);
                    SelectedFunction = orFunction.Name;
                }

                Log.Trace("slCurrentFunctionSelected", slCurrentFunctionSelected, "orFunction", orFunction);
                return (ReturnCode.Success);
            }
            catch (Exception ex)
            {
                return (Log.Exception(ex));
            }
        }

        internal void zAddHandlers()
        {
            try
            {
                trvFunctions.DrawNode += trvFunctions_DrawNode;
                trvFunctions.AfterSelect += trvFunctions_AfterSelect;
                trvFunctions.BeforeSelect += trvFunctions_BeforeSelect;
                trvFunctions.DoubleClick += trvFunctions_DoubleClick;
                trvFunctions.MouseDown += trvFunctions_MouseDown;
                trvFunctions.KeyDown += trvFunctions_KeyDown;

                Shown += frmMain_Shown;

                webBrowser.Navigating += webBrowser_Navigating;
                webBrowser.Navigated += webBrowser_Navigated;

                // Insert ignores zzInsertFunction's result; on failure the message is shown and
                // the form stays open.
                btnInsert.Click += (sender, e) => zzInsertFunction();
                btnCancel.Click += (sender, e) =>
                {
                    {
                        Log.Trace("User canceled the function selector.");
                        // Failure makes ShowForm return null even though the dialog ended through
                        // a button.
                        ReturnCode = ReturnCode.Failure;
                        Hide();
                    }
                };
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Remembers only the Up and Down arrow key values; any other key resets the value to 0, so
        /// BeforeSelect treats the next selection change as a click.
        /// </summary>
        private void trvFunctions_KeyDown(object sender, KeyEventArgs e)
        {
            imKeyPress = e.KeyValue;

            // Do not save off these keys; and reset the imKeyPress to 0
            if (imKeyPress != 38 & imKeyPress != 40)
                imKeyPress = 0;
        }

        /// <summary>
        /// When the user double clicks on the function name within the treeview, we process the insert function.
        /// </summary>
        private void trvFunctions_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // The flag is set only by the hit test in MouseDown on the second press of the
                // same double-click; it is cleared before inserting, so a later double-click must
                // hit a function row again.
                if (bmDoubleClickFunctionHitCheck)
                {
                    bmDoubleClickFunctionHitCheck = false;
                    zzInsertFunction();
                }
                
            }
            catch (Exception ex)
            {
                Lorrorio.CoreUI.Messaging.HandleUnexpected(ex);
            }
        }

        /// <summary>
        /// Reacts only to the second press of a left double-click; other buttons and single clicks
        /// return at once without touching the flag.
        /// </summary>
        private void trvFunctions_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (!e.Button.Equals(MouseButtons.Left))
                    return;      // Do nothing
                if (e.Clicks != 2)
                    return;      // Only react when 2 clicks have occurred.

                TreeNode loTreeNode = zTreeNodeHitCheck(e.X, e.Y);
                if (loTreeNode != null)
                    loTreeNode.Checked = true;
            }
            catch (Exception ex)
            {
                bmDoubleClickFunctionHitCheck = false;
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Tests only function nodes, the children of root categories, for bounds that contain the
        /// point. On a hit it sets the double-click flag and returns that node, otherwise it
        /// returns null. Category rows are never tested, so a double-click on a category returns
        /// null and leaves the flag as it was.
        /// </summary>
        private TreeNode zTreeNodeHitCheck(int ivXPosition, int ivYPosition)
        {
            TreeNode loHitTreeNode = null;

            try
            {
                foreach (TreeNode loCategoryNode in trvFunctions.Nodes)
                {
                    foreach (TreeNode loFunctionNode in loCategoryNode.Nodes)
                    {
                        Rectangle loBounds = loFunctionNode.Bounds;
                        if (loBounds.Contains(ivXPosition, ivYPosition))
                        {
                            loHitTreeNode = loFunctionNode;
                            bmDoubleClickFunctionHitCheck = true;
                            // Leaves only this category's loop; in each later category the else
                            // branch below then breaks on the first node, because the flag is now
                            // set.
                            break;
                        }
                        else if (bmDoubleClickFunctionHitCheck)
                        {
                            // If we found the correct hit check on the top-level node, continue to break out of the sub nodes.
                            break;
                        }
                    }
                }

                return (loHitTreeNode);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "X", ivXPosition, "Y", ivYPosition);
                throw;
            }
            finally
            {
                // Clearing the local here does not change the result, because the return value was
                // already taken when the return statement ran.
                loHitTreeNode = null;
            }
        }

        /// <summary>
        /// Decides what the embedded browser may load. URLs that match no function load normally. A
        /// function URL without contentonly=1 opens in the system's default browser and is
        /// cancelled here. A URL for a different function than the stored one is cancelled and that
        /// function is selected in the tree instead. Its AfterSelect stores the name and navigates
        /// again, and the repeated request then matches SelectedFunction and passes.
        /// </summary>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                string slURIRequested = e.Url.AbsoluteUri.ToString();
                Function loFunction = omCategoryFunctions.GetFunctionByURL(slURIRequested);
                Log.Trace("Navigating URL", slURIRequested);

                if (loFunction == null)
                {
                    // Not built from development.
                    // Cannot display the found URL in the Functions considering the next
                    // step there is no match, so we cannot choose a function to highlight (navigate to).
                    // This is the case when the user is browsing the web from within the page displayed
                    // or as a result of popups which could be invisible to the user masked as banner ads.
                    MousePointer.BeginTask();
                    return;
                }

                var olWebBrowserURIParser = new iURIQueryParser(e.Url);
                // Only a contentonly value of exactly 1 keeps the page inside the form; any other
                // value sends it to the default browser.
                if (string.Compare(olWebBrowserURIParser.ParameterValue("contentonly"), "1") != 0)
                {
                    OS.Shell(slURIRequested);
                    Log.Action("User navigated to " + slURIRequested + ".");
                    e.Cancel = true;    // we cancel the original string the webBrowser passed along, because we'll be opening it in the default browser.
                }

                // *** The next if statement will set Navigate the url to new function found within the webbrowser component of the addin.
                // *** The SelectedFunction.Equals(olFunction.Name) - is used when the development navigates internally to the page using hashtags ('#')
                if (SelectedFunction.Equals(loFunction.Name) == false)
                {
                    e.Cancel = true;
                    trvFunctions.SelectedNode = loFunction.FunctionNode;
                }

                // Paired with the EndTask call in webBrowser_Navigated, which runs when a
                // navigation completes.
                MousePointer.BeginTask();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            MousePointer.EndTask();
        }

        /// <summary>
        /// Resolves a function name to its Function and navigates to its page; returns Unchecked
        /// for an unknown name or a failed navigation, without throwing.
        /// </summary>
        private ReturnCode zzBrowsePage(string svFunctionName)
        {
            Function loFunction = null;

            try
            {
                loFunction = omCategoryFunctions.GetFunctionByName(svFunctionName);
                if (loFunction == null)
                {
                    return (ReturnCode.Unchecked);
                }

                // Always navigate to the webpage desired and NEVER set the Text property of the webbrowser.
                if (zzNavigateBrowser(loFunction) != ReturnCode.Success)
                {
                    Log.Trace("Failed to navigate browser to webpage", "svFunctionName", svFunctionName, "olFunction", loFunction.ToString());
                    return (ReturnCode.Unchecked);
                }

                return (ReturnCode.Success);
            }
            catch (Exception ex)
            {
                return (Log.Exception(ex));
            }
            finally
            {
                loFunction = null;
            }
        }

        /// <param name="ovFunction">Function yielded from our collection of function objects each representing a excel function</param>
        private ReturnCode zzNavigateBrowser(Function ovFunction)
        {
            // Returns Failure without navigating when the browser is offline; any exception from
            // parsing the address or navigating replaces the page with the AddinTitle text and
            // returns the logged ReturnCode.
            Uri loFunctionWebpage = null;

            try
            {
                if (webBrowser.IsOffline)
                {
                    Log.Trace("Browser is offline.");
                    return (ReturnCode.Failure);
                }

                // The Uri constructor throws UriFormatException for a malformed address and an
                // ArgumentException subtype for a null one; both land in the catches below.
                loFunctionWebpage = new Uri(ovFunction.Webpage);
                if (loFunctionWebpage == null)
                {
                    Log.Trace("Url is null", "Webpage", ovFunction.Webpage);
                    return (ReturnCode.Failure);
                }

                Log.Trace(loFunctionWebpage.AbsolutePath, "ovFunction", ovFunction.Name, "Webpage", ovFunction.Webpage);
                webBrowser.Navigate(loFunctionWebpage);

                Log.Trace(loFunctionWebpage.AbsolutePath, "ovFunction", ovFunction.Name, "Webpage", ovFunction.Webpage);
                return (ReturnCode.Success);
            }
            catch (ObjectDisposedException ex)
            {
                webBrowser.DocumentText = smAddinTitle;
                return (Log.Exception(ex, "ovFunction", ovFunction.Name));
            }
            catch (InvalidOperationException ex)
            {
                webBrowser.DocumentText = smAddinTitle;
                return (Log.Exception(ex, "ovFunction", ovFunction.Name));
            }
            catch (ArgumentException ex)
            {
                webBrowser.DocumentText = smAddinTitle;
                return (Log.Exception(ex, "ovFunction", ovFunction.Name));
            }
            catch (UriFormatException ex)
            {
                webBrowser.DocumentText = smAddinTitle;
                return (Log.Exception(ex, "ovFunction", ovFunction.Name));
            }
            catch (Exception ex)
            {
                webBrowser.DocumentText = smAddinTitle;
                return (Log.Exception(ex, "ovFunction", ovFunction.Name));
            }
            finally
            {
                loFunctionWebpage = null;
            }
        }

        /// <summary>
        /// The node whose trimmed text equals the stored function name gets the selection look,
        /// category rows get the banded look, and other function rows are drawn by default. The
        /// test uses the stored name, not the tree's own selection, so the highlight follows
        /// SelectedFunction.
        /// </summary>
        private void trvFunctions_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            try
            {
                if (e.Node.Text.Trim() == SelectedFunction)
                {
                    zSetNodeSelectedColor(e);
                }
                else
                {
                    zDrawDefaultNodes(e);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "sender", sender, "DrawTreeNodeEventArgs", e);
                throw;
            }
        }

        private void zDrawDefaultNodes(DrawTreeNodeEventArgs e)
        {
            try
            {
                // Function nodes have a parent category; only root-level category nodes are custom
                // painted.
                if (e.Node.Parent != null)
                {
                    Log.Trace("Draw Function Node", e.Node.Text.Trim());
                    e.DrawDefault = true;
                    return;
                }
                else
                {
                    zSetNodeCategoryColor(e);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "DrawTreeNodeEventArgs", e);
                throw;
            }
        }

        private void zSetNodeCategoryColor(DrawTreeNodeEventArgs e)
        {
            try
            {
                Log.Trace("Draw Category Node", e.Node.Text.Trim());
                Color loCategoryNodeYellow = Color.FromArgb(0, 128, 102);
                using (var loBrush = new SolidBrush(loCategoryNodeYellow))
                {
                    // The band starts at x 0 and spans the control's width, so it covers the whole
                    // row rather than just the text bounds, which start at the node's indent.
                    Rectangle loRectangle = new Rectangle(0, e.Bounds.Y, trvFunctions.Width, e.Bounds.Height);

                    e.Graphics.FillRectangle(loBrush, loRectangle);
                    // The text is drawn bold and white over the band's own colour, without
                    // clipping to the node's text bounds.
                    TextRenderer.DrawText(e.Graphics, e.Node.Text, new Font("Microsoft Sans Serif", 8.0f, FontStyle.Bold), e.Bounds, Color.White, loCategoryNodeYellow, TextFormatFlags.NoClipping);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "DrawTreeNodeEventArgs", e);
                throw;
            }
        }

        private void zSetNodeSelectedColor(DrawTreeNodeEventArgs e)
        {
            try
            {
                Log.Trace("Draw Selected Node", e.Node.Text.Trim());
                using (var loBrush = new SolidBrush(Color.Gold))
                {
                    Rectangle loRectangle = new Rectangle(0, e.Bounds.Y, trvFunctions.Width, e.Bounds.Height);
                    e.Graphics.FillRectangle(loBrush, loRectangle);
                }

                // The text keeps the node's own font and colour on top of the gold fill.
                TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont, e.Bounds, e.Node.ForeColor, TextFormatFlags.Default);

                using (var loBorder = new Pen(e.Node.ForeColor))
                {
                    loBorder.DashStyle = DashStyle.Dot;
                    Rectangle loClip = e.Bounds;
                    // Shrinking by one pixel keeps the dotted outline inside the bounds, since
                    // DrawRectangle covers width plus one pixels; for example, bounds of 100 by 16
                    // become 99 by 15 and are drawn over 100 by 16 pixels.
                    loClip.Width -= 1;
                    loClip.Height -= 1;
                    e.Graphics.DrawRectangle(loBorder, loClip);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "DrawTreeNodeEventArgs", e);
                throw;
            }
        }

        /// <summary>
        /// Runs for every selection, including the ones set in code by the arrow helpers,
        /// webBrowser_Navigating and frmMain_Shown.
        /// </summary>
        private void trvFunctions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                string slCurrentFunctionSelected = trvFunctions.SelectedNode.Text;

                // Store our newly selected function string so we can re-apply the selected color hilight next time this form is opened.
                // The name is saved before the page is loaded, as webBrowser_Navigating lets only
                // the selected function's page through. SelectedFunction also drives the highlight
                // and what Insert returns.
                SelectedFunction = slCurrentFunctionSelected;

                zzBrowsePage(slCurrentFunctionSelected);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// Blocks selection of category nodes. A mouse click on one, with no arrow key pending, is
        /// simply cancelled, while Up or Down onto one is redirected to the nearest function beyond
        /// it. Selecting a function node clears the pending key.
        /// </summary>
        private void trvFunctions_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                // if the selected node has children, return to the method, otherwise set the function to the selected node
                bool lbSelectParentNode = omCategoryFunctions.GetCategory(e.Node.Text) != null;

                if (imKeyPress == 0 & lbSelectParentNode)
                {
                    // If the user selects the parent node
                    e.Cancel = true;
                }
                else if (lbSelectParentNode)
                {
                    // Otherwise if the selected node has no children, but they pressed the arrow key while a parent node is currently selected.
                    if (imKeyPress == 38)
                    {
                        // If we get here, we need to skip through the empty parent node which the interpreter tried to select.
                        zzArrowUpThroughCategory(ref e);
                    }

                    if (imKeyPress == 40)
                    {
                        // If we get here, we need to skip through the empty parent node which the interpreter tried to select.
                        zzArrowDownThroughCategory(ref e);
                    }
                }
                else
                {
                    imKeyPress = 0;
                }
                return;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return;
            }
            finally
            {
                // do nothing; use of the trycatchfinally for design consistency.
            }
        }

        /// <summary>
        /// Example: with categories A [a1, a2] and B [b1], Down on a2 makes the tree try B; this
        /// cancels that and selects B's first node, b1. The key is cleared first, so the nested
        /// BeforeSelect for b1 takes the plain function branch.
        /// </summary>
        private void zzArrowDownThroughCategory(ref TreeViewCancelEventArgs e)
        {
            try
            {
                imKeyPress = 0;
                e.Cancel = true;
                trvFunctions.SelectedNode = e.Node.FirstNode;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Example: with categories A [a1, a2] and B [b1], Up on b1 makes the tree try B; this
        /// cancels that and selects A's last node, a2. When B is the first category, PrevNode is
        /// null and the selection stays where it was.
        /// </summary>
        private void zzArrowUpThroughCategory(ref TreeViewCancelEventArgs e)
        {
            try
            {
                imKeyPress = 0;
                e.Cancel = true;

                if (e.Node.PrevNode == null)
                    return;

                trvFunctions.SelectedNode = e.Node.PrevNode.LastNode;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs once the form is first visible. It restores the stored function, or the fallback
        /// from zGetFunction, loads its page and selects its tree node, which also raises
        /// AfterSelect.
        /// </summary>
        private void frmMain_Shown(object sender, EventArgs e)
        {
            Function loFunction = null;
            try
            {
                if (zGetFunction(ref loFunction) != ReturnCode.Success)
                    return;

                zzBrowsePage(loFunction.Name);
                // Keeps the highlighted row shown as selected when focus moves to the browser.
                trvFunctions.HideSelection = false;
                trvFunctions.SelectedNode = loFunction.FunctionNode;
                trvFunctions.Focus();             // set the focus back because the browser component won't stop taking the focus.
                trvFunctions.BackColor = trvFunctions.BackColor;
                return;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return;
            }
            finally
            {
                loFunction = null;
            }
        }

        /// <summary>
        /// Looks the function up by the stored name rather than the tree node, so the function last
        /// selected or restored is the one returned; an unknown name shows a message and keeps the
        /// form open.
        /// </summary>
        private ReturnCode zzInsertFunction()
        {
            Function loFunction = null;

            try
            {
                string loNode = trvFunctions.SelectedNode.Text;
                loFunction = omCategoryFunctions.GetFunctionByName(SelectedFunction);

                if (loFunction == null)
                {
                    Messaging.AuditMessage("Please select a function to insert into Excel.", MessageBoxIcon.Information, MessageBoxButtons.OK);
                    return (ReturnCode.Failure);
                }

                // ReturnCode must be set before Hide, because ShowForm reads it as soon as
                // ShowDialog returns.
                ReturnCode = ReturnCode.Success;
                omFunction = loFunction;
                Hide();

                return (ReturnCode.Success);
            }
            catch (Exception ex)
            {
                return (Log.Exception(ex));
            }
            finally
            {
                loFunction = null;
            }
        }


        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        private TableLayoutPanel tlpMain;
        private Panel pnlBrowser;
        private WebBrowser webBrowser;
        private Panel pnlButtons;
        private Button btnInsert;
        private Button btnCancel;
        private TreeView trvFunctions;

        /// <summary>
        /// Disposes the designer components, then the controls through the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout is a four-column table: 13-pixel side margins, a 200-pixel tree column and a
        /// browser column that takes the remaining width, with the button panel spanning the tree
        /// and browser columns below. Insert is the AcceptButton and Cancel the CancelButton with
        /// DialogResult.Cancel, so Enter inserts and Escape cancels.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.tlpMain = new TableLayoutPanel();
            this.pnlBrowser = new Panel();
            this.webBrowser = new WebBrowser();
            this.pnlButtons = new Panel();
            this.btnInsert = new Button();
            this.btnCancel = new Button();
            this.trvFunctions = new TreeView();
            this.tlpMain.SuspendLayout();
            this.pnlBrowser.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 4;
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 13F));
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 13F));
            this.tlpMain.Controls.Add(this.pnlBrowser, 2, 1);
            this.tlpMain.Controls.Add(this.pnlButtons, 1, 3);
            this.tlpMain.Controls.Add(this.trvFunctions, 1, 1);
            this.tlpMain.Dock = DockStyle.Fill;
            this.tlpMain.Location = new Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 5;
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tlpMain.Size = new Size(792, 592);
            this.tlpMain.TabIndex = 0;
            // 
            // pnlBrowser
            // 
            this.pnlBrowser.BorderStyle = BorderStyle.Fixed3D;
            this.pnlBrowser.Controls.Add(this.webBrowser);
            this.pnlBrowser.Dock = DockStyle.Fill;
            this.pnlBrowser.Location = new Point(219, 12);
            this.pnlBrowser.Margin = new Padding(6, 0, 0, 0);
            this.pnlBrowser.Name = "pnlBrowser";
            this.pnlBrowser.Size = new Size(560, 532);
            this.pnlBrowser.TabIndex = 5;
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.Margin = new Padding(3, 3, 3, 0);
            this.webBrowser.MinimumSize = new Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new Size(556, 528);
            this.webBrowser.TabIndex = 2;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tlpMain.SetColumnSpan(this.pnlButtons, 2);
            this.pnlButtons.Controls.Add(this.btnInsert);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Location = new Point(13, 556);
            this.pnlButtons.Margin = new Padding(0);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new Size(766, 24);
            this.pnlButtons.TabIndex = 6;
            // 
            // btnInsert
            // 
            this.btnInsert.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnInsert.Location = new Point(608, 0);
            this.btnInsert.Margin = new Padding(4, 0, 4, 0);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new Size(75, 24);
            this.btnInsert.TabIndex = 7;
            this.btnInsert.Text = "&Insert";
            this.btnInsert.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(691, 0);
            this.btnCancel.Margin = new Padding(4, 0, 0, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 24);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // trvFunctions
            // 
            this.trvFunctions.Dock = DockStyle.Fill;
            this.trvFunctions.FullRowSelect = true;
            this.trvFunctions.HotTracking = true;
            this.trvFunctions.Location = new Point(13, 12);
            this.trvFunctions.Margin = new Padding(0);
            this.trvFunctions.Name = "trvFunctions";
            this.trvFunctions.ShowLines = false;
            this.trvFunctions.ShowRootLines = false;
            this.trvFunctions.Size = new Size(200, 532);
            this.trvFunctions.TabIndex = 7;
            // 
            // frmMain
            // 
            this.AcceptButton = this.btnInsert;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(792, 592);
            this.Controls.Add(this.tlpMain);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(800, 600);
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "frmMain";
            this.tlpMain.ResumeLayout(false);
            this.pnlBrowser.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
