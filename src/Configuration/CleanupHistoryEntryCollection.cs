/*
 * Stores history entries in an array that is replaced by a fresh copy on every add, insert, remove
 * or clear, so each change costs time proportional to the count. Because GetEnumerator walks the
 * array that is current at the time of the call, adding or removing during enumeration neither
 * throws nor shows up in that enumeration; only the indexer setter writes into the live array.
 */
using System;
using System.Collections;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for CleanupHistoryEntryCollection.
	/// </summary>
    public class CleanupHistoryEntryCollection : ICollection {
        private CleanupHistoryEntry[] list;

        public CleanupHistoryEntryCollection()
        {
            list = new CleanupHistoryEntry[0];
        }
        public void Add(CleanupHistoryEntry value)
        {
            int length = list.Length;
            CleanupHistoryEntry[] array = new CleanupHistoryEntry[length + 1];

            Array.Copy(list, 0, array, 0, length);
            array[length] = value;

            list = array;
        }
        /// <summary>
        /// The parameter hides the field, hence this.list. Its elements must be CleanupHistoryEntry
        /// instances, or CopyTo throws.
        /// </summary>
        public void AddRange(ICollection list)
        {
            int length = this.list.Length;
            CleanupHistoryEntry[] array = new CleanupHistoryEntry[length + list.Count];

            Array.Copy(this.list, 0, array, 0, length);
            list.CopyTo(array, length);

            this.list = array;
        }
        public void Clear()
        {
            list = new CleanupHistoryEntry[0];
        }
        /// <summary>
        /// Array.IndexOf compares with Equals, which the entry class does not override, so matching
        /// is by reference.
        /// </summary>
        public bool Contains(CleanupHistoryEntry value)
        {
            return Array.IndexOf(list, value, 0, list.Length) != -1;
        }
        public void CopyTo(Array array, int index)
        {
            Array.Copy(list, 0, array, index, list.Length);
        }
        public void CopyTo(CleanupHistoryEntry[] array, int index)
        {
            Array.Copy(list, 0, array, index, list.Length);
        }
        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
        public int IndexOf(CleanupHistoryEntry value)
        {
            return Array.IndexOf(list, value, 0, list.Length);
        }
        /// <summary>
        /// Valid indexes run from 0 to Count; e.g. Insert(1, x) on [a, b, c] copies a, places x,
        /// then shifts b and c to give [a, x, b, c].
        /// </summary>
        public void Insert(int index, CleanupHistoryEntry value)
        {
            CleanupHistoryEntry[] array = new CleanupHistoryEntry[list.Length + 1];

            if (index > 0) Array.Copy(list, 0, array, 0, index);
            array[index] = value;
            if (list.Length - index > 0) Array.Copy(list, index, array, index + 1, list.Length - index);
            list = array;
        }
        /// <summary>
        /// Only the first matching entry is removed; an entry that is not present is ignored.
        /// </summary>
        public void Remove(CleanupHistoryEntry value)
        {
            int index = Array.IndexOf(list, value, 0, list.Length);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }
        public void RemoveAt(int index)
        {
            // RemoveAt(1) on [a, b, c] copies a, then c, giving [a, c]; an index outside 0 to
            // Count-1 throws.
            CleanupHistoryEntry[] array = new CleanupHistoryEntry[list.Length - 1];

            Array.Copy(list, 0, array, 0, index);
            Array.Copy(list, index + 1, array, index, list.Length - index - 1);
            list = array;
        }
        public CleanupHistoryEntry this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }
        public int Count
        {
            get { return list.Length; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }
        /// <summary>
        /// IsSynchronized is false, so callers sharing the collection across threads must lock on
        /// SyncRoot, which is the collection itself.
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }
    }
}
