namespace Lorrorio.Paris
{
    /// <summary>  A class providing Command-line interpreter services. </summary>
    internal class iCommand
    {
        /// <summary>  To select a terminal element from a delimiter-list-encoded
        /// string. As with String.SubString, the 1st term is considered
        /// to start at position 1, not 0! </summary>
        internal static string ExtractStrSubset(string list, int ordinalPosition, int count = 1, string delimiter = ",", string encloser = "\"")
        {
            // compare to basUtility_Pending.ExtractStrSubset
            string elem = "";
            // Returns an empty string when the position or count is below one; otherwise the text
            // of terms ordinalPosition through ordinalPosition+count-1, with the delimiters
            // between them kept.
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            if (ordinalPosition < 1 || count < 1)
            {
                return "";
            }

            // start is the 1-based number of the term being scanned; it only advances on
            // delimiters outside an enclosed section.
            int start = 1;
            bool insideencloser = false;

            int llen = list.Length-1;
            for (int z= 0; z <= llen; z++)
            {
                elem = list.Substring(z, 1);
                if (elem == delimiter)
                {
                    if (!insideencloser)
                    {
                        start++;
                        // For example, with position 2 and count 2 on "a,b,c,d" the result is
                        // "b,c": the delimiter before "b" is dropped, the one before "c" is kept,
                        // and the one before "d" ends the scan.
                        if (start >= ordinalPosition)
                        {
                            if (start > ordinalPosition + count - 1)
                            {
                                break;
                            }
                            else if (start > ordinalPosition)
                            {
                                ret.Append(elem);
                            }
                        }
                    }
                    else
                    {
                        // A delimiter inside enclosers is part of the term and is copied for every
                        // requested term.
                        if (start >= ordinalPosition && start < ordinalPosition + count)
                        {
                            ret.Append(elem);
                        }
                    }
                }
                else if (elem == encloser)
                {
                    // A doubled encloser is an escaped literal; it is copied as a pair and does
                    // not toggle the enclosed state.
                    if (z < llen && list.Substring(z+1, 1) == encloser)
                    {
                        if (start >= ordinalPosition && start < ordinalPosition + count)
                        {
                            ret.Append(encloser + encloser);
                        }
                        z++; // skip doubled quote
                    }
                    else
                    {
                        // Encloser characters are kept in the output rather than stripped.
                        insideencloser = !insideencloser;

                        // never skip lone quote
                        if (start >= ordinalPosition && start < ordinalPosition + count)
                        {
                            ret.Append(encloser);
                        }
                    }
                }
                else
                {
                    if (start >= ordinalPosition && start < ordinalPosition + count)
                    {
                        ret.Append(elem);
                    }
                }
            }
            return ret.ToString();
        }
    }
}
