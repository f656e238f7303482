using System.Collections;

namespace PrivacyGuard.Configuration
{
    /// <summary>
    /// Typed collection of cleanup items addressable by string ID or by position. The ID indexer is
    /// read-only, while the position indexer also replaces items.
    /// </summary>
    public interface ICleanupItemCollection
        : System.Collections.ICollection
    {
        #region Public Properties

        // index properties
        ICleanupItem this[string id] { get; }
        ICleanupItem this[int index] { get; set; }

        #endregion

        #region Public Methods

        int IndexOf(ICleanupItem value);
        bool Contains(ICleanupItem value);

        void Add(ICleanupItem value);
        void AddRange(System.Collections.ICollection value);
        void Clear();
        void Insert(int index, ICleanupItem value);

        void Remove(ICleanupItem value);
        void RemoveAt(int index);

        #endregion
    }
}
