using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Lorrorio.Core.Utility
{
    public static class StandardRegex
    {
        /// <summary>
        /// A collection of known RegEx items
        /// </summary>
        /// <remarks>
        /// We provide a property that can be accessed in such a way to return RegEx item by its key 
        /// when a lot of REgex are needed in a collection to avoid multiple instantiations
        /// </remarks>
        static Dictionary<string, Regex> mCollection = new Dictionary<string, Regex>();

        public static Regex Get(string pattern)
        {
            // Most cases of regex are case insensitive
            return Get(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        public static Regex Get(string pattern, RegexOptions options)
        {
            // The cache is keyed by options and pattern, so each options set gets its own regex.
            string key = (int)options + ":" + pattern;
            if (mCollection.ContainsKey(key))
            {
                return mCollection[key];
            }

            return Add(pattern, options);
        }
        static private Regex Add(string pattern, RegexOptions options)
        {
            Regex rex = new Regex(pattern, options);
            // The dictionary is not locked; two threads adding the same new pattern at once can
            // make Add throw a duplicate-key exception.
            mCollection.Add((int)options + ":" + pattern, rex);
            return rex;
        }
    }
}
