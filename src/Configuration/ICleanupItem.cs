/*
 * Describes a node in a tree of cleanup targets that can be reset, scanned and cleaned. It must
 * support binary and XML serialization and cloning. Parent and Items link nodes into the tree.
 * Flags mark presence, selection and cleaned state, and the counts report totals from scans and
 * cleanups.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PrivacyGuard.Configuration
{
    public interface ICleanupItem
        : ISerializable, IXmlSerializable, System.ICloneable
    {
        #region Public Properties

        bool Exists { get; set; }
        bool Enabled { get; set; }
        bool Cleanup { get; set; }
        bool Cleaned { get; }
        
        bool InstanceCleaned { get; set; }

        string ID { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        
        int ItemsCount { get; }
        int ItemsToCleanCount { get; }
        int ScannedCount { get; }
        int CleanedCount { get; }
        
        ICleanupItem Parent { get; set; }
        ICleanupItemCollection Items { get; }
        int InstanceViolations { get; set; }

        bool UseFastScan { get; }
        string Location { get; set; }

        #endregion

        #region Public Methods

        void Reset();
        void Scan();
        void Clean();

        #endregion

    }
}
