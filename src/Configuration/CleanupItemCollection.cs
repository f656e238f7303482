using System;
using System.Collections;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for CleanupItemCollection.
	/// </summary>
    public class CleanupItemCollection : ICleanupItemCollection {
        /// <summary>
		/// Stores the array of clean up items.
		/// </summary>
        private ICleanupItem[] list;

        /// <summary>
        /// Creates the collection.
        /// </summary>
        public CleanupItemCollection()
        {
            list = new ICleanupItem[0];
        }
        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="value"></param>
        public void Add(ICleanupItem value)
        {
            int length = list.Length;
            ICleanupItem[] array = new ICleanupItem[length + 1];

            Array.Copy(list, 0, array, 0, length);
            array[length] = value;

            list = array;
        }
        /// <summary>
        /// Adds a range of items.
        /// </summary>
        /// <param name="list"></param>
        public void AddRange(ICollection list)
        {
            int length = this.list.Length;
            ICleanupItem[] array = new ICleanupItem[length + list.Count];

            Array.Copy(this.list, 0, array, 0, length);
            list.CopyTo(array, length);

            this.list = array;
        }
        /// <summary>
        /// Clears all items.
        /// </summary>
        public void Clear()
        {
            list = new ICleanupItem[0];
        }
        /// <summary>
        /// Returns true or false based on whether or not the item exists.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(ICleanupItem value)
        {
            return Array.IndexOf(list, value, 0, list.Length) != -1;
        }
        /// <summary>
        /// Copies the item to another array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(Array array, int index)
        {
            Array.Copy(list, 0, array, index, list.Length);
        }
        /// <summary>
        /// Copies the item to another array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(ICleanupItem[] array, int index)
        {
            Array.Copy(list, 0, array, index, list.Length);
        }
        /// <summary>
        /// Returns an enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
        /// <summary>
        /// Gets the index of the item.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(ICleanupItem value)
        {
            return Array.IndexOf(list, value, 0, list.Length);
        }
        /// <summary>
        /// Inserts an item at an index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, ICleanupItem value)
        {
            ICleanupItem[] array = new ICleanupItem[list.Length + 1];

            if (index > 0) Array.Copy(list, 0, array, 0, index);
            array[index] = value;
            if (list.Length - index > 0) Array.Copy(list, index, array, index + 1, list.Length - index);
            list = array;
        }
        /// <summary>
        /// Removes an item from the array.
        /// </summary>
        /// <param name="value"></param>
        public void Remove(ICleanupItem value)
        {
            int index = Array.IndexOf(list, value, 0, list.Length);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }
        /// <summary>
        /// Removes an item at an index.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            ICleanupItem[] array = new ICleanupItem[list.Length - 1];

            Array.Copy(list, 0, array, 0, index);
            Array.Copy(list, index + 1, array, index, list.Length - index - 1);
            list = array;
        }
        /// <summary>
        /// get/sets an item at an index.
        /// </summary>
        public ICleanupItem this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }
        /// <summary>
        /// Gets a cleanup item by ID.
        /// </summary>
        public ICleanupItem this[string id]
        {
            get
            {
                foreach (ICleanupItem item in list)
                {
                    if (item != null && item.ID == id)
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Gets the count of items.
        /// </summary>
        public int Count
        {
            get { return list.Length; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }
        public object SyncRoot
        {
            get { return this; }
        }
    }
}
