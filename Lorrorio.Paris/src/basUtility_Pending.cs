/*
 * Copies a chosen run of terms out of a delimited string by scanning it one character at a time
 * and counting terms at each delimiter that lies outside enclosers. Enclosers and doubled
 * enclosers are copied as they stand, not removed.
 */
using Microsoft.VisualBasic;

namespace Lorrorio.Paris
{
    internal static class basUtility_Pending
    {
        /// <summary>  To select a terminal element from a delimiter-list-encoded string.
        /// As with String.SubString, the 1st term is considered to start at
        /// position 1
        /// , not 0! </summary>
        internal static string ExtractStrSubset(string svList, int iviFirstString, int ivStringCount = 1, string svDelimiter = ",", string svEncloser = "\"")
        {
            // compare to iCommand.ExtractStrSubset
            string elem = "";
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            // A first term or a count below 1 gives an empty result at once.
            if (iviFirstString < 1 || ivStringCount < 1)
            {
                return "";
            }

            int start = 1;
            bool insideencloser = false;

            // Strings.Len gives 0 for a null list, so a null list returns an empty string without
            // being read.
            for (int j = 1; j <= Strings.Len(svList); j++)
            {
                elem = svList.Substring(j - 1, System.Math.Min(1, svList.Length - (j - 1)));
                if (elem == svDelimiter)
                {
                    if (!insideencloser)
                    {
                        start++;
                        // Example: with list "a,b,c", first 2 and count 2, the first comma makes
                        // start 2 and is dropped, and the second comma makes start 3 and is kept,
                        // so the result is "b,c". A further delimiter would pass the last
                        // requested term and end the scan.
                        if (start >= iviFirstString)
                        {
                            if (start > iviFirstString + ivStringCount - 1)
                            {
                                break;
                            }
                            else if (start > iviFirstString)
                            {
                                ret.Append(elem);
                            }
                        }
                    }
                    else
                    {
                        if (start >= iviFirstString && start < iviFirstString + ivStringCount)
                        {
                            ret.Append(elem);
                        }
                    }
                }
                else if (elem == svEncloser)
                {
                    // At the last character the lookahead is empty, so an encloser there counts as
                    // a lone one.
                    if (svList.Substring(j, System.Math.Min(1, svList.Length - j)) == svEncloser)
                    {
                        if (start >= iviFirstString && start < iviFirstString + ivStringCount)
                        {
                            ret.Append(svEncloser + svEncloser);
                        }
                        j++; // skip doubled quote
                    }
                    else
                    {
                        // This toggle is what stops delimiters inside enclosers from ending a
                        // term.
                        insideencloser = !insideencloser;

                        // never skip lone quote
                        if (start >= iviFirstString && start < iviFirstString + ivStringCount)
                        {
                            ret.Append(svEncloser);
                        }
                    }
                }
                else
                {
                    if (start >= iviFirstString && start < iviFirstString + ivStringCount)
                    {
                        ret.Append(elem);
                    }
                }
            }
            return ret.ToString();
        }
    }
}
