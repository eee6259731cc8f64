/*
 * Keeps items in a key-to-item dictionary for lookup and also in a doubly linked chain, through
 * each item's Previous and Next, for order. mFirst and mLast mark the chain ends. Every add,
 * insert and remove rewires neighbor links and these ends and updates the dictionary; adds and
 * inserts also set Parent so items can ask this collection about order. Batch overloads splice
 * another LinkedDictionary's whole chain, from its First to its Last, in one step and then index
 * its items. Count, lookup and enumeration use the dictionary, not the links.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lorrorio.Core.Collections
{
    public class LinkedDictionary<T> : ILinkedDictionary where T : ILinkedDictionaryItem, new()
    {
        /// <summary>
        /// Keys compare with the default ordinal, case-sensitive string comparer, unlike
        /// SimpleCollection's case-insensitive one.
        /// </summary>
        private readonly Dictionary<string, T> mItems = new Dictionary<string, T>();

        /// <summary>
        /// Ends of the chain, both null while the collection is empty; mFirst.Previous and
        /// mLast.Next stay null.
        /// </summary>
        private T mFirst;
        private T mLast;
        private T mCurrent;

        /// <summary>
        /// Appends at the tail: the old mLast gets instance as Next and instance gets it as
        /// Previous, so A-B plus C gives B.Next=C, C.Previous=B, mLast=C. The key must be new, or
        /// Dictionary.Add throws ArgumentException.
        /// </summary>
        public void Add(T instance)
        {
            if (instance == null) { throw new ArgumentNullException();}
            // On an empty collection the item is also the head.
            if (Count < 1)
            {
                mFirst = instance;
                mCurrent = instance;
            }
            instance.Previous = mLast;
            if (mLast != null)
            {
                mLast.Next = instance;
            }
            mLast = instance;
            instance.Next = null;
            instance.Parent = this;
            mItems.Add(instance.Key, instance);

        }

        /// <summary>
        /// Splices another collection's chain onto the tail: with A-B here and X-Y given, B.Next=X,
        /// X.Previous=B and mLast=Y, giving A-B-X-Y. The given items are shared, not copied, and
        /// their Parent now points here.
        /// </summary>
        public void Add(LinkedDictionary<T> instances)
        {
            if (instances == null) { throw new ArgumentNullException();}
            // Returns early on an empty batch, where First and Last would be null.
            if (instances.Count == 0)
            {
                return;
            }
            if (Count < 1)
            {
                mFirst = mCurrent = instances.First;
            }


            instances.First.Previous = mLast;
            if (mLast != null)
            {
                mLast.Next = instances.First;
            }
            mLast = instances.Last;
            instances.Last.Next = null;
            foreach (var instance in instances)
            {
                instance.Parent = this;
                mItems.Add(instance.Key, instance);
            }
        }

        /// <summary>
        /// Unlinks by joining the item's neighbors to each other: removing B from A-B-C gives
        /// A.Next=C and C.Previous=A. Removing the only item leaves both ends null. Throws
        /// InvalidOperationException when the key is absent.
        /// </summary>
        public void Remove(T instance)
        {
            if (instance == null) { throw new ArgumentNullException();}
            if (!Exists(instance.Key))
            {
                throw new InvalidOperationException($"Item key '{instance.Key}' not found in the collection");
            }

            var after = (T)instance.Next;
            var before = (T)instance.Previous;
            if (after == null) // This is the last item
            {
                mLast = before;
            }
            else
            {
                after.Previous = before;
            }

            if (before == null) // This is the first item
            {
                mFirst = after;
            }
            else
            {
                before.Next = after;
            }

            mItems.Remove(instance.Key);
        }

        /// <summary>
        /// Links instance between after and its old Next: inserting B after A in A-C sets B.Next=C,
        /// C.Previous=B, A.Next=B, B.Previous=A. When after is the tail, instance becomes mLast.
        /// </summary>
        public void InsertAfter(T instance, T after)
        {
            if (instance == null) { throw new ArgumentNullException();}
            if (after == null) { throw new ArgumentNullException();}
            if (!Exists(after.Key))
            {
                throw new InvalidOperationException($"Item key '{after.Key}' not found in the collection");
            }

            var afterNext = (T)after.Next;
            instance.Next = afterNext;
            if (afterNext != null)
            {
                afterNext.Previous = instance;
            }
            else
            {
                mLast = instance;
            }
            after.Next = instance;
            instance.Previous = after;
            instance.Parent = this;
            mItems.Add(instance.Key, instance);
        }

        /// <summary>
        /// Same splice as the single-item overload, using the given chain's First and Last as the
        /// two ends: X-Y after A in A-C gives A-X-Y-C.
        /// </summary>
        public void InsertAfter(LinkedDictionary<T> instances, T after)
        {
            if (instances == null) { throw new ArgumentNullException();}
            if (after == null) { throw new ArgumentNullException();}
            if (!Exists(after.Key))
            {
                throw new InvalidOperationException($"Item key '{after.Key}' not found in the collection");
            }
            // The anchor check above runs even when the batch is empty.
            if (instances.Count == 0)
            {
                return;
            }

            var afterNext = (T)after.Next;
            instances.Last.Next = afterNext;
            if (afterNext != null)
            {
                afterNext.Previous = instances.Last;
            }
            else
            {
                mLast = instances.Last;
            }
            after.Next = instances.First;
            instances.First.Previous = after;
            foreach (var instance in instances)
            {
                mItems.Add(instance.Key, instance);
                instance.Parent = this;
            }
        }
     
        /// <summary>
        /// Mirror of InsertAfter: instance goes between before and its old Previous, and becomes
        /// mFirst when before is the head.
        /// </summary>
        public void InsertBefore(T instance, T before)
        {
            if (instance == null) { throw new ArgumentNullException();}
            if (before == null) { throw new ArgumentNullException();}
            if (!Exists(before.Key))
            {
                throw new InvalidOperationException($"Item key '{before.Key}' not found in the collection");
            }

            var beforePrevious = (T)before.Previous;
            instance.Previous = beforePrevious;
            if (beforePrevious != null)
            {
                beforePrevious.Next = instance;
            }
            else
            {
                mFirst = instance;
            }
            before.Previous = instance;
            instance.Next = before;
            instance.Parent = this;
            mItems.Add(instance.Key, instance);
        }

        /// <summary>
        /// Splices the given chain ahead of before: X-Y before C in A-C gives A-X-Y-C.
        /// </summary>
        public void InsertBefore(LinkedDictionary<T> instances, T before)
        {
            if (instances == null) { throw new ArgumentNullException();}
            if (before == null) { throw new ArgumentNullException();}
            if (!Exists(before.Key))
            {
                throw new InvalidOperationException($"Item key '{before.Key}' not found in the collection");
            }
            if (instances.Count == 0)
            {
                return;
            }
            var beforePrevious = (T)before.Previous;
            instances.First.Previous = beforePrevious;
            if (beforePrevious != null)
            {
                beforePrevious.Next = instances.First;
            }
            else
            {
                mFirst = instances.First;
            }
            instances.Last.Next = before;
            before.Previous = instances.Last;
            foreach (var instance in instances)
            {
                mItems.Add(instance.Key, instance);
                instance.Parent = this;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key; Exists(key, out item) tests and fetches
        /// in one lookup.
        /// </summary>
        public T this[string key]
        {
            get
            {
                return mItems[key];
            }
        }

        public T First
        {
            get
            {
                return mFirst;
            }
        }

        public T Last
        {
            get
            {
                return mLast;
            }
        }

        /// <summary>
        /// Counts dictionary entries, not links.
        /// </summary>
        public int Count
        {
            get
            {
                return mItems.Count;
            }
        }

        public bool Exists(string key)
        {
            return mItems.ContainsKey(key);
        }

        /// <summary>
        /// Searches values with the default equality comparer, a linear scan.
        /// </summary>
        public bool Exists(T item)
        {
            return mItems.ContainsValue(item);
        }

        public bool Exists(string key, out T item)
        {
            return mItems.TryGetValue(key, out item);
        }

        /// <summary>
        /// Yields dictionary values, so the order is the dictionary's, not a walk along Next.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (var value in mItems.Values)
            {
                yield return value;
            }
        }

        #region ILinkedDictionary Implementation

        /// <summary>
        /// The casts to T throw InvalidCastException for an item of another node type.
        /// </summary>
        public bool IsAfter(ILinkedDictionaryItem item, ILinkedDictionaryItem compareTo)
        {
            return IsAfter((T) item, (T) compareTo);
        }

        /// <summary>
        /// True when item lies somewhere after compareTo. The walk starts at compareTo.Next, so an
        /// item compared with itself gives false; in A-B-C, IsAfter(C, A) visits B then C and
        /// returns true. Null arguments give false.
        /// </summary>
        public bool IsAfter(T item, T compareTo)
        {
            if (item == null) { return false;}
            if (compareTo == null) { return false;}
            var iterator = (T)compareTo.Next;
            while (iterator != null)
            {
                if (iterator.Key == item.Key)
                {
                    return true;
                }
                iterator = (T)iterator.Next;
            }
            return false;
        }

        public bool IsBefore(ILinkedDictionaryItem item, ILinkedDictionaryItem compareTo)
        {
            return IsBefore((T) item, (T) compareTo);
        }
        
        /// <summary>
        /// Walks backward from compareTo.Previous; in A-B-C, IsBefore(A, C) visits B then A and
        /// returns true.
        /// </summary>
        public bool IsBefore(T item, T compareTo)
        {
            if (item == null) { return false;}
            if (compareTo == null) { return false;}
            var iterator = (T)compareTo.Previous;
            while (iterator != null)
            {
                if (iterator.Key == item.Key)
                {
                    return true;
                }

                iterator = (T)iterator.Previous;
            }
            return false;
        }

        #endregion ILinkedDictionary Implementation
    }
}
