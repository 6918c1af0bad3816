/*
 * IList<T> that forwards every member to a private List<T>. Each public member is virtual, so a
 * subclass can intercept or block any single operation while the rest keep plain list behavior.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace weldeVik
{
    public class VirtualCollection<T> : IList<T>
    {
        /// <summary>
        /// Set by every constructor, so it is never null once an instance exists.
        /// </summary>
        private List<T> items = null;

        public VirtualCollection()
        {
            items = new List<T>();
        }

        public VirtualCollection(int capacity)
        {
            items = new List<T>(capacity);
        }

        public VirtualCollection(IEnumerable<T> collection)
        {
            // The sequence is copied at construction, so later changes to the source do not affect
            // this collection.
            items = new List<T>(collection);
        }

        public virtual int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public virtual void Insert(int index, T item)
        {
            items.Insert(index, item);
        }

        public virtual void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public virtual T this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        public virtual void Add(T item)
        {
            items.Add(item);
        }

        public virtual void Clear()
        {
            items.Clear();
        }

        public virtual bool Contains(T item)
        {
            return items.Contains(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public virtual int Count
        {
            get { return items.Count; }
        }

        public virtual bool IsReadOnly
        {
            // Reports false even for subclasses that throw from some members, unless they override
            // this property.
            get { return false; }
        }

        public virtual bool Remove(T item)
        {
            return items.Remove(item);
        }

        public virtual IEnumerator<T> GetEnumerator()
        {
            // A List<T> enumerator throws if the list is changed while enumeration is in progress.
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Goes through the virtual generic method, so an override also applies to non-generic
            // enumeration.
            return GetEnumerator();
        }
    }
}
