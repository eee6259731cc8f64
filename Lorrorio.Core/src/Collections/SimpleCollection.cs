/*
 * Stores keyed items in one dictionary whose keys compare ordinal and case-insensitive, so "Abc"
 * and "ABC" name the same entry. Add is the insertion point that SafeAdd and AddRange go through,
 * so an override of Add applies to them too. Key lookups use the dictionary directly, while
 * positional lookups walk its values. ToString lists each key under a count header.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System;
using Lorrorio.Core.Utility;

namespace Lorrorio.Core.Collections
{
    public class SimpleCollection<T> where T : IKeyedItem
    {
        [DebuggerStepThrough]
        public virtual T Add(T instance)
        {
            mCollection.Add(instance.Key, instance);
            return instance;
        }

        [DebuggerStepThrough]
        public T SafeAdd(T instance)
        {
            if (Exists(instance.Key, out var safeAddItem))
            {
                Remove(safeAddItem);
            }
            return Add(instance);
        }

        [DebuggerStepThrough]
        public void AddRange(SimpleCollection<T> newItems)
        {
            foreach (T item in newItems)
            {
                Add(item);
            }
        }

        [DebuggerStepThrough]
        public void Remove(string key)
        {
            mCollection.Remove(key);
        }

        [DebuggerStepThrough]
        public void Remove(T instance)
        {
            Remove(instance.Key);
        }

        public T this[string key] => mCollection[key];

        /// <summary>
        /// ElementAt walks the values on each call, so indexing is linear in the position.
        /// </summary>
        public T this[int index] => mCollection.Values.ElementAt(index);

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the collection is empty.
        /// </summary>
        public T First => this[0];

        [DebuggerStepThrough]
        public IEnumerator GetEnumerator()
        {
            foreach (var item in mCollection.Values)
            {
                yield return item;
            }
        }

        public int Count => mCollection.Count;

        [DebuggerStepThrough]
        public void Clear()
        {
            mCollection.Clear();
        }

        [DebuggerStepThrough]
        public bool Exists(string key)
        {
            return Exists(key, out var item);
        }

        [DebuggerStepThrough]
        public bool Exists(string key, out T item)
        {
            // A null or empty key reports absent without reaching the dictionary, which would
            // throw on null.
            if (string.IsNullOrEmpty(key))
            {
                item = default(T);
                return false;
            }

            return mCollection.TryGetValue(key, out item);
        }

        [DebuggerStepThrough]
        public T SafeGet(string key)
        {
            Exists(key, out T item);
            return item;
        }

        /// <summary>
        /// Name and value in alternating slots; subclasses can override to add their own pairs.
        /// </summary>
        public virtual object[] MemberState => new object[]
        {
            "Count", mCollection?.Count
        };

        public override string ToString()
        {
            var lsMessage = $"Count={mCollection?.Count} {{{Environment.NewLine}";
            foreach (IKeyedItem lwItem in this)
            {
                Str.AppendText(ref lsMessage, lwItem.Key, "\r\n");
            }
            return lsMessage + $"{ Environment.NewLine}}}";
        }

        public List<T> ToList()
        {
            return mCollection.Values.ToList();
        }

        private readonly Dictionary<string, T> mCollection = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
    }
}
