/*
 * Builds a tree of string key/value nodes, each holding its children in a dictionary keyed by the
 * child's Key. Add creates or attaches children, Exists and the indexer look them up, and
 * enumeration walks the direct children. GetValue resolves a delimited path by calling PathExists,
 * which takes one key per level and recurses into the matching child until the path is used up,
 * then returns the deepest node's Value.
 */
using System;
using System.Collections.Generic;
using Lorrorio.Core.Utility;

namespace Lorrorio.Core.Collections
{
    public class HierarchicalCollection
    {
        protected HierarchicalCollection() { }

        /// <summary>
        /// Keys are case-sensitive and unique; adding a duplicate or null key throws from
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<String, HierarchicalCollection> mChildren = new Dictionary<String, HierarchicalCollection>();

        public String Key { get; protected set; }
        public String Value { get; set; }
        public Int32 Count { get { return mChildren.Count; } }

        public HierarchicalCollection this[String key]
        {
            // Throws KeyNotFoundException for a missing key, so test with Exists first.
            get { return mChildren[key]; }
        }

        public HierarchicalCollection(String key, String value = "")
        {
            this.Key = key;
            this.Value = value;
        }

        public HierarchicalCollection Add(string key, string value = "")
        {
            try
            {
                return Add(new HierarchicalCollection(key, value));
            }
            catch (Exception x)
            {
                Log.Exception(x);
                // Rethrows after logging, so a duplicate key still reaches the caller.
                throw;
            }
        }

        public HierarchicalCollection Add(HierarchicalCollection child)
        {
            mChildren.Add(child.Key, child);
            return child;
        }

        public void Remove(String key)
        {
            mChildren.Remove(key);
        }

        public Boolean Exists(String key)
        {
            // Blank or whitespace keys report false without any lookup.
            return !string.IsNullOrWhiteSpace(key) && mChildren.ContainsKey(key);
        }

        public Boolean Exists(String key, out HierarchicalCollection value)
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                return mChildren.TryGetValue(key, out value);
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Lets foreach walk the direct children only, not the whole subtree.
        /// </summary>
        public IEnumerator<HierarchicalCollection> GetEnumerator()
        {
            foreach (var item in mChildren.Values)
            {
                yield return item;
            }
        }

        public String GetValue(String path, String pathDelimiter = "\\", String defaultValue = null)
        {
            // A path equal to this node's own key returns its Value without descending; otherwise
            // the lookup starts at the children.
            if (this.Key == path)
            {
                return this.Value;
            }
            HierarchicalCollection innerHC;
            String value;
            if (PathExists(path, out innerHC, out value, pathDelimiter))
            {
                return value;
            }
            return defaultValue;
        }
        /// <summary>
        /// Using this because it uses methods qualfied for drill-down like GetValue()
        /// </summary>
        public Boolean PathExists(String path, out HierarchicalCollection innerHC, out String value, String pathDelimiter = "\\")
        {
            // The piece Str.ExtractStrList returns for index 1 becomes this level's key; for "A\B"
            // that is "A".
            var subKey = Str.ExtractStrList(path, 1, pathDelimiter);
            if (!this.Exists(subKey, out innerHC))
            {
                innerHC = null;
                value = null;
                return false;
            }
            // Each level overwrites value, so a full match leaves the deepest node's Value.
            value = innerHC.Value;
            // The remainder drops its leading delimiter. Example: "A\B" gives "B" for the next level.
            var subPath = path.Substring(Math.Min(path.Length, subKey.Length + pathDelimiter.Length));
            if (String.IsNullOrEmpty(subPath))
            {
                // Nothing left to parse.
                return true;
            }
            // There's still more to be done!  Recurse deeper.
            return innerHC.PathExists(subPath, out innerHC, out value, pathDelimiter);
        }
    }
}
