/*
 * Holds one function entry read from XML: its add-in, category, name, syntax, web page, minimum
 * add-in version, tree node and a wizard flag. It exposes these read-only through IFunction. Each
 * string setter first passes the incoming value through zzRemoveEscapedXMLCharacters, which turns
 * the five predefined XML entity references back into characters, and stores the result only when
 * that call returns Success. cCategory.AddFunction fills in the internal setters. Callers that
 * hold only IFunction see Formula as Syntax and MinVersion as AddinVersion.
 */
using Lorrorio.Core;
using System;
using System.Windows.Forms;

namespace Lorrorio.Common.FunctionSelector
{
    internal class Function : IFunction
    {
        private bool bmShowExcelFunctionWizard = false;
        private string smAddin = null;
        private string smCategory = null;
        private string smName = null;
        private TreeNode omNode = null;
        private string smSyntax = null;
        private string smWebpage = null;
        private string smAddinVersion = null;

        public Function() { }
        ~Function()
        {
            bmShowExcelFunctionWizard = false;
            smAddin = null;
            smCategory = null;
            smName = null;
            omNode = null;
            smSyntax = null;
            smWebpage = null;
            smAddinVersion = null;
        }

        string IFunction.AddInProduct
        {
            get
            {
                return smAddin;
            }
        }

        string IFunction.Name
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// MinVersion and Formula are the interface names for AddinVersion and Syntax, so they
        /// return the same decoded strings.
        /// </summary>
        string IFunction.MinVersion
        {
            get
            {
                return this.AddinVersion;
            }
        }

        string IFunction.Formula
        {
            get
            {
                return this.Syntax;
            }
        }

        bool IFunction.ShowExcelFunctionWizard
        {
            get
            {
                return this.ShowExcelFunctionWizard;
            }
        }

        internal string Addin
        {
            get
            {
                return smAddin;
            }
            set
            {
                // If decoding does not return Success, the setter returns early and the field
                // keeps its earlier value, which is null on a new object.
                if (zzRemoveEscapedXMLCharacters(ref value) != ReturnCode.Success)
                {
                    return;
                }
                smAddin = value;
            }
        }
        
        internal string AddinVersion
        {
            get
            {
                return smAddinVersion;
            }
            set
            {
                if (zzRemoveEscapedXMLCharacters(ref value) != ReturnCode.Success)
                {
                    return;
                }
                smAddinVersion = value;
            }
        }
        
        internal string Category
        {
            get
            {
                return smCategory;
            }
            set
            {
                if (zzRemoveEscapedXMLCharacters(ref value) != ReturnCode.Success)
                {
                    return;
                }
                smCategory = value;
            }
        }
        
        internal TreeNode FunctionNode
        {
            get
            {
                return omNode;
            }
            set
            {
                omNode = value;
                omNode.Tag = value;
            }
        }
        
        internal string Name
        {
            get
            {
                return smName;
            }
            set
            {
                if (zzRemoveEscapedXMLCharacters(ref value) != ReturnCode.Success)
                {
                    return;
                }
                smName = value;
            }
        }
        
        internal bool ShowExcelFunctionWizard
        {
            get
            {
                return bmShowExcelFunctionWizard;
            }
            set
            {
                bmShowExcelFunctionWizard = value;
            }
        }
        
        internal string Syntax
        {
            get
            {
                return smSyntax;
            }
            set
            {
                if (zzRemoveEscapedXMLCharacters(ref value) != ReturnCode.Success)
                {
                    return;
                }
                smSyntax = value;
            }
        }
        
        internal string Webpage
        {
            get
            {
                return smWebpage;
            }
            set
            {
                if (zzRemoveEscapedXMLCharacters(ref value) != ReturnCode.Success)
                {
                    return;
                }
                smWebpage = value;
            }
        }
        /// <summary>
        /// Returns the decoded name, or null if Name was never stored.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Decodes a single pass of the XML entities. &amp;amp; is replaced last so that an escaped
        /// entity is unescaped only once: "a &amp;amp;lt; b" passes the &amp;lt; step unchanged and
        /// ends as "a &amp;lt; b", not "a &lt; b".
        /// </summary>
        private ReturnCode zzRemoveEscapedXMLCharacters(ref string value)
        {
            Exception exception = null;
            try
            {
                value = value.Replace("&quot;", "\"");
                value = value.Replace("&apos;", "'");
                value = value.Replace("&lt;", "<");
                value = value.Replace("&gt;", ">");
                value = value.Replace("&amp;", "&");
                return ReturnCode.Success;
            }
            catch (ArgumentNullException ex1)
            {
                exception = ex1;
            }
            catch (ArgumentException ex2)
            {
                exception = ex2;
            }
            catch (Exception ex3)
            {
                exception = ex3;
            }
            // Reached only when a Replace call threw. A null value throws NullReferenceException,
            // which lands in the general catch, and the method then returns whatever code
            // Log.Exception gives back.
            return Log.Exception(exception, "value", value);
        }
    }

}
