/*
 * Makes an XmlDocument in one of two ways. It either parses XML text, where LoadXml throws
 * XmlException on malformed input, or builds a new document with a UTF-8 declaration and one root
 * element. The second way replaces whatever the ref parameters held.
 */
using System.Xml;

namespace Lorrorio.Core.Utility
{
    public static class XmlHelper
    {
        public static XmlDocument CreateDocument(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        /// <summary>
        /// A new document holding only the root element.
        /// </summary>
        public static void CreateDocument(string rootName, ref XmlDocument document, ref XmlElement root)
        {
            document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            root = document.CreateElement(rootName);
            document.AppendChild(root);
        }
    }
}
