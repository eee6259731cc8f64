/*
 * Renders a HierarchicalCollection tree as an HTML page. CnvToHTML writes a head with an optional
 * title and a style block, using the default from InitHtmlStyle when none is given, then adds an
 * optional logo and the body from CnvHC2HTMLRecursive. Inner nodes become headings whose level
 * grows with depth, and leaves become either a line or a key/value table row. The ToHTML overloads
 * render the report itself with its key as title, in table mode.
 */
using System;
using System.IO;

using Lorrorio.Core.Collections;

namespace Lorrorio.Core.Reporting {
  public class BasicReport : HierarchicalCollection {
    // style
    private string mHtmlStyle = string.Empty;

    #region Constructors
    protected BasicReport() : base() { }
    public BasicReport(string key, string value = "") : base(key, value) { }
    #endregion

    #region Methods
    public string ToHTML() {
      return CnvToHTML(this, Key, HtmlStyle, null, true);
    }
    public string ToHTML(string pathToLogo) {
      return CnvToHTML(this, Key, HtmlStyle, pathToLogo, true);
    }
    public static string CnvToHTML(HierarchicalCollection HC, string title = "", string style = "",
      string pathToLogo = "", bool useTablesForLeafs = false) {
      string HTML = "<HTML><HEAD>" + Environment.NewLine;
      HTML += "<META HTTP-EQUIV=\"Expires\" CONTENT=\"Tue, 04 Dec 1993 21:29:02 GMT\">" + Environment.NewLine;
      if (!string.IsNullOrEmpty(title))
        HTML += "<title>" + title + "</title>" + Environment.NewLine;
      if (string.IsNullOrEmpty(style))
        style = InitHtmlStyle();
      HTML += style + Environment.NewLine;
      HTML += "</head><body>" + LogoHTML(pathToLogo) + CnvHC2HTMLRecursive(HC, 1, useTablesForLeafs) + "</body></html>";
      if (useTablesForLeafs)
        HTML = HTML.Replace("</table>" + Environment.NewLine + "<table>", Environment.NewLine);

      return HTML;
    }
    public static string CnvHC2HTMLRecursive(HierarchicalCollection HC, int headingLevel, bool useTablesForLeafs) {
      // A node with no children is a leaf: line mode writes only its value, while table mode puts
      // its bold key in a fixed-width cell beside the value.
      if (HC.Count == 0)
        if (!useTablesForLeafs)
          return TerminateHCLine4HTML(Convert.ToString(HC.Value));
        else
          return "<table><tr><td valign=top width=150><b>" + HC.Key + "&nbsp;&nbsp;</b></td><td valign=top>" + HC.Value + "</td></tr></table>" + Environment.NewLine;

      // Headings show the value and fall back to the key when it is empty; a node at level 2
      // becomes an h2, and its children get level 3.
      string nodeText = string.IsNullOrEmpty(HC.Value) ? HC.Key : HC.Value;
      string HTML = "<h" + headingLevel + ">" + nodeText + "</h" + headingLevel + ">";
      foreach (HierarchicalCollection child in HC)
        HTML += CnvHC2HTMLRecursive(child, headingLevel + 1, useTablesForLeafs);
      return HTML;
    }
    #endregion

    #region Helpers
    static string TerminateHCLine4HTML(string Text) {
      // Text already ending in a tag is kept as is; anything else, including empty text, gets a
      // line break.
      return !string.IsNullOrEmpty(Text) && Text.Substring(Text.Length - 1) == ">" ? Text : Text + "<BR>";
    }
    static string LogoHTML(string pathToLogo) {
      if (string.IsNullOrEmpty(pathToLogo))
        return string.Empty;
      if (pathToLogo.Substring(0, 4).ToUpper() != "HTTP" && !File.Exists(pathToLogo))
        return string.Empty;
      return "<img src=\"" + (pathToLogo.Substring(0, 4).ToUpper() == "HTTP" ? "" : "file:///") + pathToLogo + "\">" + Environment.NewLine;
    }
    #endregion

    #region Properties
    #region Style
    private string HtmlStyle {
      get {
        // Loads the default style on first read, or again whenever it has been set empty.
        if (string.IsNullOrEmpty(mHtmlStyle))
          mHtmlStyle = InitHtmlStyle();
        return mHtmlStyle;
      }
      set { mHtmlStyle = value; }
    }
    #endregion
    #endregion

    #region Helper methods
    private static string InitHtmlStyle() {
      return "<style>" + Environment.NewLine +
        "H1 { font-family: sans-serif; font-size: 14pt }" + Environment.NewLine +
        "H2 { font-family: sans-serif; font-size: 12pt }" + Environment.NewLine +
        "H3 { font-family: sans-serif; font-size: 10pt; font-bold: 1 }" + Environment.NewLine +
        "H4 { font-family: sans-serif; font-size: 8pt; font-bold: 1 }" + Environment.NewLine +
        "H5 { font-family: sans-serif; font-size: 8pt; font-bold: 1 }" + Environment.NewLine +
        "BODY { font-family: sans-serif; font-size: 8pt }" + Environment.NewLine +
        "TABLE { margin-left: 20 }" + Environment.NewLine +
        "TD { font-family: sans-serif; font-size: 8pt }" + Environment.NewLine +
        "</style>";
    }
    #endregion

    #region Static methods
    public static string HighlightAsRed(string text) {
      return "<FONT COLOR=\"RED\">" + text + "</FONT>";
    }
    #endregion
  }
}
