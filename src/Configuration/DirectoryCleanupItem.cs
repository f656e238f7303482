/*
 * Cleans a directory tree by scanning it into child items and then deleting what was found. Scan
 * lists the directory's files and subdirectories, wraps each in a file or directory item and scans
 * those in turn, so the tree becomes a hierarchy of items whose counts roll up through
 * CleanupItem.ScannedCount. When a directory holds more than 500 entries, Scan records a single
 * finding instead, and Clean enumerates and deletes the contents at cleaning time. Remove controls
 * whether the directory itself is deleted, RemoveContent is passed down as Remove for
 * subdirectories, and SearchPattern limits which files are picked up.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using PrivacyGuard.Services;
namespace PrivacyGuard.Configuration {
	/// <summary>
    /// Summary description for DirectoryCleanupItem.
	/// </summary>
    [Serializable()]
    public class DirectoryCleanupItem : CleanupItem
    {
        /// <summary>
        /// With no SearchPattern, Remove counts the directory itself as one finding and deletes it
        /// recursively during Clean.
        /// </summary>
        private bool _remove = true;
        public bool Remove
        {
            get { return _remove; }
            set { _remove = value; }
        }
        /// <summary>
        /// Becomes the Remove value of every subdirectory item, so it decides whether nested
        /// directories are deleted as wholes.
        /// </summary>
        private bool _removeContent = true;
        public bool RemoveContent
        {
            get { return _removeContent; }
            set { _removeContent = value; }
        }
        private string _pathName;
        public string PathName
        {
            get { return this._pathName; }
            set { this._pathName = value; }
        }
        /// <summary>
        /// When set, only matching files are listed, and the directory itself is neither counted
        /// nor deleted; all subdirectories are still listed and inherit the pattern.
        /// </summary>
        private string _searchPattern;
        public string SearchPattern
        {
            get { return _searchPattern; }
            set { _searchPattern = value; }
        }
        /// <summary>
        /// Stays -1 until a scan or a fast clean lists the directory. Afterwards ItemsCount reports
        /// only the direct entry count, e.g. 3 files and 2 subdirectories give 5, instead of the
        /// recursive total from the base class.
        /// </summary>
        private int _itemsCount = -1;
        public override int ItemsCount
        {
            get
            {
                if (_itemsCount == -1)
                {
                    return base.ItemsCount;
                }
                return _itemsCount;
            }
        }
        /// <summary>
        /// Entry count shown by ToString after a fast scan.
        /// </summary>
        private int _fastItemCount = 1;
        /// <summary>
        /// Reports PathName; the setter stores into the base field, which this getter does not
        /// read.
        /// </summary>
        public override string Location
        {
            get
            {
                return _pathName;
            }
            set
            {
                base.Location = value;
            }
        }
        public override void Scan()
        {
            // Any exception, such as access denied while listing, ends the scan silently and keeps
            // whatever children were already added.
            try
            {
                // Cleared on each scan, so a directory that has shrunk under the limit is scanned
                // in full again.
                _useFastScan = false;
                // Only Enabled is checked here; Exists is not consulted, and a directory that is
                // not found simply yields no entries.
                if (!Enabled)
                {
                    return;
                }

                bool exists = CleanupHelper.DirectoryExists(_pathName);
                // A found directory counts as one finding only when it is itself to be removed and
                // no pattern is set; otherwise its findings come only from its children.
                if (Remove)
                {
                    if (SearchPattern == null || SearchPattern == String.Empty)
                    {
                        InstanceViolations = exists ? 1 : 0;
                    }
                }

                string[] files = new string[0];
                string[] directories = new string[0];
                if (exists)
                {
                    // get files
                    if (SearchPattern == null || SearchPattern == String.Empty)
                    {
                        files = Directory.GetFiles(_pathName);
                    }
                    else
                    {
                        files = Directory.GetFiles(_pathName, SearchPattern);
                    }
                    // get directories
                    directories = Directory.GetDirectories(_pathName);

                    _itemsCount = files.Length + directories.Length;
                }

                // Check to see if the number of files or folders is too big.
                if (files.Length + directories.Length > 500)
                {
                    // Above 500 entries no children are built: one finding stands for the whole
                    // directory, and the count is kept for display. E.g. 400 files and 150
                    // directories give 550, so ToString shows "[Directory] <path> #550". base.Scan
                    // then marks Cleanup and notifies listeners.
                    _useFastScan = true;
                    InstanceViolations = 1;
                    _fastItemCount = files.Length + directories.Length;
                    base.Scan();
                    return;
                }

                // Setting Cleanup also sets it on every ancestor through the CleanupItem setter,
                // so a found subtree marks its parents for cleaning.
                Cleanup = true;
                // Notify listeners about this being scanned.
                CleanupService.OnScanItemChanged(this);

                if (exists)
                {
                    // create the files
                    foreach (string file in files)
                    {
                        FileCleanupItem subitem = new FileCleanupItem();
                        // The parent is set before scanning so each child's Cleanup setter can
                        // climb the chain.
                        subitem.Parent = this;
                        subitem.IsDynamic = true;
                        subitem.PathName = file;
                        if (_items != null)
                        {
                            _items.Add(subitem);
                            subitem.Scan();
                        }
                    }

                    // create the folders
                    foreach (string directory in directories)
                    {
                        DirectoryCleanupItem subitem = new DirectoryCleanupItem();
                        subitem.IsDynamic = true;
                        subitem.Parent = this;
                        subitem.PathName = directory;
                        subitem.SearchPattern = SearchPattern;
                        // Subdirectories are removed as wholes only when RemoveContent is set.
                        subitem.Remove = RemoveContent;
                        if (_items != null)
                        {
                            _items.Add(subitem);
                            subitem.Scan();
                        }
                    }
                }
            }
            catch
            {
            }
        }
        public override void Clean()
        {
            try
            {
                // Runs only for items marked by a scan; base.Clean at the end runs either way.
                if (Cleanup)
                {
                    // Notify listeners about this being cleaned.
                    CleanupService.OnCleanItemChanged(this);

                    bool failed = false;
                    try
                    {
                        // The fast path builds the children now, since the scan skipped them. Each
                        // file gets one finding and Cleanup so its own Clean acts on it. Each
                        // subdirectory is created unscanned, so it only deletes itself when its
                        // Remove is set and no pattern applies.
                        if (_useFastScan && CleanupHelper.DirectoryExists(_pathName))
                        {
                            string[] files;
                            if (SearchPattern == null || SearchPattern == String.Empty)
                            {
                                files = Directory.GetFiles(_pathName);
                            }
                            else
                            {
                                files = Directory.GetFiles(_pathName, SearchPattern);
                            }

                            string[] directories = Directory.GetDirectories(_pathName);

                            _itemsCount = files.Length + directories.Length;

                            foreach (string file in files)
                            {
                                FileCleanupItem subitem = new FileCleanupItem();
                                subitem.IsDynamic = true;
                                subitem.Parent = this;
                                subitem.PathName = file;
                                subitem.Cleanup = true;
                                subitem.InstanceViolations = 1;
                                if (_items != null)
                                {
                                    _items.Add(subitem);
                                    subitem.Clean();
                                }
                            }
                            foreach (string directory in directories)
                            {
                                DirectoryCleanupItem subitem = new DirectoryCleanupItem();
                                subitem.IsDynamic = true;
                                subitem.Parent = this;
                                subitem.PathName = directory;
                                subitem.SearchPattern = SearchPattern;
                                subitem.Remove = RemoveContent;
                                subitem.Cleanup = true;
                                if (_items != null)
                                {
                                    _items.Add(subitem);
                                    subitem.Clean();
                                }
                            }
                        }
                        // The recursive delete happens before base.Clean visits the children, so
                        // child items are cleaned after their files may already be gone.
                        if (Remove)
                        {
                            if (SearchPattern == null || SearchPattern == String.Empty)
                            {
                                if (_pathName != null && _pathName != "" && Directory.Exists(_pathName))
                                {
                                    Directory.Delete(_pathName, true);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // A failure is recorded instead of thrown, so the success flag below can
                        // still be set.
                        failed = true;
                    }

                    try
                    {
                        // When the directory was to be removed, success is judged by whether it is
                        // gone; otherwise it is judged by whether the steps above threw.
                        if (Remove && (SearchPattern == null || SearchPattern == String.Empty))
                        {
                            if (_pathName != null && _pathName != "")
                            {
                                InstanceCleaned = !Directory.Exists(_pathName);
                            }
                        }
                        else
                        {
                            InstanceCleaned = !failed;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            // base.Clean runs last. If this item is disabled, unmarked, without findings or not
            // existing, it sets InstanceCleaned to true, overriding the result above. Otherwise it
            // notifies listeners again and cleans each enabled, existing child, including those
            // just created on the fast path.
            base.Clean();
        }

        #region IDeserialize and ISerializable Implementation
        /// <summary>
        /// Get the object data and create serialization info needed to write this object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // SearchPattern is stored in neither this nor the XML form, so a loaded item has no
            // pattern until one is assigned.
            info.AddValue("" + (char)0x47D, PathName);
            info.AddValue("륞ꑯ驥险赲鱧", this.Remove);
            info.AddValue("" + (char)0x380F, this.RemoveContent);
        }
        /// <summary>
        /// Read the object from XML.
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(XmlReader reader)
        {
            base.ReadXml(reader);

            PathName = reader.GetAttribute(XmlConvert.EncodeLocalName("" + (char)0x47D));
            // ReadBoolValue returns false for an absent or malformed attribute, so an item saved
            // without these flags loads with Remove and RemoveContent off, unlike a new item's
            // default of true.
            Remove = ReadBoolValue(reader, XmlConvert.EncodeLocalName("륞ꑯ驥险赲鱧"));
            RemoveContent = ReadBoolValue(reader, XmlConvert.EncodeLocalName("" + (char)0x380F));
        }
        /// <summary>
        /// Write the object to XML.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            writer.WriteAttributeString(XmlConvert.EncodeLocalName("" + (char)0x47D), PathName);
            writer.WriteAttributeString(XmlConvert.EncodeLocalName("륞ꑯ驥险赲鱧"), this.Remove.ToString());
            writer.WriteAttributeString(XmlConvert.EncodeLocalName("" + (char)0x380F), this.RemoveContent.ToString());
        }
        #endregion

        public override string ToString()
        {
            // After a fast scan the label adds the entry count; otherwise it is just the path.
            if (_useFastScan)
            {
                return String.Format("[Directory] {0} #{1}", this.PathName, _fastItemCount);
            }
            return this.PathName;
        }
    }
}
