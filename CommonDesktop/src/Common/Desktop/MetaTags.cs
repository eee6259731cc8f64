/*
 * Downloads a web page and pulls the name and content pairs out of its meta tags. A first regex
 * finds each meta tag in the raw HTML. A second regex splits each tag into attribute name and
 * value pairs, where the value may be double-quoted, single-quoted or unquoted. Download or parse
 * failures are logged and rethrown, so the caller gets no partial list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Common.Desktop
{
    #region class MetaTags

    internal class MetaTags
    {
        #region Process

        /// <summary>
        /// Returns one MetaTagData for each meta tag whose name attribute comes before its content
        /// attribute; a page with no such tags gives an empty list.
        /// </summary>
        internal static List<MetaTagData> Parse(Uri WebPage)
        {
            try
            {
                // With ExplicitCapture, only named groups capture. This pattern matches whole
                // tags, such as a tag ending in "/>", without capturing parts of them.
                Regex regexMetaTag = StandardRegex.Get(@"<meta\s*(?:(?:\b(\w|-)+\b\s*(?:=\s*(?:""[^""]*""|'[^']*'|[^""'<> ]+)\s*)?)*)/?\s*>", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
                List<MetaTagData> data = new List<MetaTagData>();

                WebClient wc = new WebClient();
                string webContent = wc.DownloadString(WebPage.AbsoluteUri);

                foreach (Match matchMetaTag in regexMetaTag.Matches(webContent))
                {
                    // The value group has three alternatives so that name="a", name='a' and name=a
                    // all give the same value, a.
                    Regex regexTagElement = StandardRegex.Get(@"(?<name>\b(\w|-)+\b)\s*=\s*(""(?<value>[^""]*)""|'(?<value>[^']*)'|(?<value>[^""'<> ]+)\s*)+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
                    MetaTagData info = new MetaTagData();

                    foreach (Match matchTagElement in regexTagElement.Matches(matchMetaTag.Value.ToString()))
                    {
                        // Attribute names are compared in lower case, so NAME and Name match too.
                        // Other attributes, such as property or http-equiv, are ignored.
                        if ("name" == matchTagElement.Groups["name"].ToString().ToLower()) info.Name = matchTagElement.Groups["value"].ToString();
                        if ("content" == matchTagElement.Groups["name"].ToString().ToLower())
                        {
                            info.Content = matchTagElement.Groups["value"].ToString();
                            // The entry is added when content is seen, so a tag written as content
                            // first and then name is dropped: Name is still empty at that point.
                            if (!string.IsNullOrEmpty(info.Name)) data.Add(info);
                        }
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }
        #endregion
    }
    #endregion

    #region class MetaTagData

    internal class MetaTagData
    {
        #region Properties

        internal string Name { get; set; }

        internal string Content { get; set; }

        #endregion
    }
    #endregion
}
