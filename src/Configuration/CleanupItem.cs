using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using PrivacyGuard.Services;
namespace PrivacyGuard.Configuration {
	/// <summary>
    /// Summary description for CleanupItem.
	/// </summary>
    [Serializable()]
    public abstract class CleanupItem : ICleanupItem, ISerializable, IXmlSerializable, ICloneable
	{
		/// <summary>
		/// Whether or not this cleanup item exists.
		/// </summary>
        protected bool _exists = true;
		/// <summary>
		/// Indicates whether or not this cleanup item is enabled.
		/// </summary>
        protected bool _enabled = true;
        /// <summary>
		/// Whether or not this item should be cleaned.
		/// </summary>
        protected bool _cleanup;
		/// <summary>
		/// Indicates whether or not this instance has been cleaned.
		/// </summary>
        protected bool _instanceCleaned;
		/// <summary>
		/// The number of things violated by this item (not including its children).
		/// </summary>
        protected int _instanceViolations;
		/// <summary>
		/// A unique ID to identify this cleanup item.
		/// </summary>
        protected string _id;
		/// <summary>
		/// The name to show for this cleanup item.
		/// </summary>
        protected string _name;
		/// <summary>
		/// The description to show for this cleanup item.
		/// </summary>
        protected string _description;
		/// <summary>
		/// Indicates whether or not the scan can use fast method.
		/// If fast then no subitems are initialized.
		/// </summary>
        protected bool _useFastScan = false;
		/// <summary>
		/// The parent of this item.
		/// </summary>
        protected ICleanupItem _parent;
		/// <summary>
		/// Children of this item.
		/// </summary>
        protected ICleanupItemCollection _items = new CleanupItemCollection();

        #region Construction
        protected CleanupItem()
        {
        }
        /// <summary>
        /// Creates the item from serialization info.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CleanupItem(SerializationInfo info, StreamingContext context)
        {
            this.Enabled = (bool)info.GetValue("" + (char)0x2E2D, typeof(bool));
            this.ID = (string)info.GetValue("멍뵆", typeof(string));
            this.Name = (string)info.GetValue("" + (char)0x1B38, typeof(string));
            this.Description = (string)info.GetValue("" + (char)0x2C31, typeof(string));
        }
        #endregion

        #region Indirect Interface Implementation
        /// <summary>
        /// Indirect ISerializable.GetObjectData implementation.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            this.GetObjectData(info, context);
        }
        /// <summary>
        /// Indirect IXmlSerializable.GetSchema implementation.
        /// </summary>
        /// <returns></returns>
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return this.GetSchema();
        }
        /// <summary>
        /// Indirect IXmlSerializable.ReadXml implementation.
        /// </summary>
        /// <param name="reader"></param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            this.ReadXml(reader);
        }
        /// <summary>
        /// Indirect IXmlSerializable.WriteXml implementation.
        /// </summary>
        /// <param name="writer"></param>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            this.WriteXml(writer);
        }
        #endregion
        #region ICleanupItem Implementation
        /// <summary>
		/// get/sets whether or not this cleanup item exists.
		/// </summary>
        public bool Exists
        {
            get { return this._exists; }
            set { _exists = value; }
        }
        /// <summary>
        /// get/sets indicates whether or not this cleanup item is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return this._enabled; }
            set { _enabled = value; }
        }
        /// <summary>
        /// get/sets whether or not this cleanup should be cleaned when the cleanup action happens.
        /// </summary>
        public bool Cleanup
        {
            get { return _cleanup; }
            set
            {
                _cleanup = value;
                // When setting anything to true then it's automatically true going up the chain.
                if (_parent != null && _cleanup) {
                    // Call parent's setter so it can go up the chain as well.
                    _parent.Cleanup = _cleanup;
                }
            }
        }
        /// <summary>
        /// Gets whether or not this item and its children were successfully cleaned.
        /// </summary>
        public bool Cleaned
        {
            get
            {
                bool cleaned = _instanceCleaned;
                foreach (ICleanupItem item in _items)
                {
                    if (item.Enabled && item.Cleanup && item.Exists && item.ScannedCount > 0)
                    {
                        cleaned &= item.Cleaned;
                    }
                }

                return cleaned;
            }
        }
        /// <summary>
        /// get/sets whether or not this item (not including its children) was successfully cleaned.
        /// </summary>
        public bool InstanceCleaned
        {
            get { return _instanceCleaned; }
            set { _instanceCleaned = value; }
        }
        /// <summary>
        /// Gets the number of items violated/found by the scan.
        /// </summary>
        public int ScannedCount
        {
            get
            {
                int count = _instanceViolations;
                if (_items != null)
                {
                    foreach (ICleanupItem item in _items)
                    {
                        count += item.ScannedCount;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// get/sets the number of items (not including the item's children) violated/found by the scan.
        /// </summary>
        public int InstanceViolations
        {
            get { return _instanceViolations; }
            set { _instanceViolations = value; }
        }
        /// <summary>
        /// Indicates whether or not the item can use fast scan. If Fast then no subitems are initialized.
        /// </summary>
        public bool UseFastScan
        {
            get { return _useFastScan; }
        }

        /// <summary>
        /// Location isn't defined by default.
        /// </summary>
        public virtual string Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }
        private string _location = "";

        /// <summary>
        /// Defines whether or not this item is created dynamically or not.
        /// </summary>
        private bool _isDynamic = false;
        /// <summary>
        /// get/sets indicates whether or not this item is created dynamically or not.
        /// </summary>
        public bool IsDynamic
        {
            get
            {
                return _isDynamic;
            }
            set
            {
                _isDynamic = value;
            }
        }

        /// <summary>
        /// Gets the total number of things cleaned up. This includes children.
        /// </summary>
        public int CleanedCount
        {
            get
            {
                int count = _instanceCleaned ? _instanceViolations : 0;
                foreach (ICleanupItem item in this.Items)
                {
                    count += item.CleanedCount;
                }

                return count;
            }
        }

        /// <summary>
        /// Gets the number of items that this cleanup item is linked to, including its children items.
        /// </summary>
        public virtual int ItemsCount
        {
            get
            {
                if (!_enabled)
                {
                    return 0;
                }

                // Account for self.
                int count = 1;

                // Account for children.
                if (_items != null)
                {
                    foreach (ICleanupItem item in _items)
                    {
                        count += item.ItemsCount;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Gets the number of items that should be cleaned, including its children.
        /// </summary>
        public int ItemsToCleanCount
        {
            get
            {
                if (!_enabled || !_cleanup || !_exists)
                {
                    return 0;
                }

                if (this.ScannedCount == 0)
                {
                    return 0;
                }

                // Account for self.
                int count = 1;
                // Account for children.
                if (_items != null)
                {
                    foreach (ICleanupItem item in _items)
                    {
                        count += item.ItemsToCleanCount;
                    }
                }

                return count;
            }
        }
        /// <summary>
		/// get/sets a unique ID to identify this cleanup item.
		/// </summary>
		public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
		/// <summary>
		/// get/sets the name to show for this cleanup item.
		/// </summary>
		public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
		/// <summary>
		/// get/sets the description to show for this cleanup item.
		/// </summary>
		public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
		/// <summary>
		/// get/sets the parent of this item.
		/// </summary>
		public ICleanupItem Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
		/// <summary>
		/// Gets the children of this item.
		/// </summary>
		public ICleanupItemCollection Items
        {
            get { return _items; }
        }
		/// <summary>
		/// Reset the cleanup item. This includes cleaned and violations.
		/// </summary>
		public virtual void Reset()
        {
            _cleanup = false;
            _instanceViolations = 0;
            _instanceCleaned = false;
            // The main thing that calls this is parent's Reset().
            if (_items != null)
            {
                _items.Clear();
            }
        }
        /// <summary>
        /// Scans this item and its children.
        /// </summary>
		public virtual void Scan()
        {
            if (!_enabled || !_exists)
            {
                return;
            }
            Cleanup = true;
            // Notify listeners about this being scanned.
            CleanupService.OnScanItemChanged(this);
            // Scan children.
            if (_items != null)
            {
                foreach (ICleanupItem item in _items)
                {
                    try
                    {
                        if (item.Enabled && item.Exists)
                        {
                            item.Scan();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
		/// <summary>
        /// Cleans this item and its children.
		/// </summary>
		public virtual void Clean()
        {
            if (!_enabled ||
                !_cleanup ||
                (this.ScannedCount == 0) ||
                !_exists)
            {
                _instanceCleaned = true;
                return;
            }
            // Notify listeners about this being cleaned.
            CleanupService.OnCleanItemChanged(this);
            // Clean children.
            if (_items != null)
            {
                foreach (ICleanupItem item in _items)
                {
                    try
                    {
                        if (item.Enabled && item.Exists)
                        {
                            item.Clean();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion
        #region IDeserialize and ISerializable Implementation
        /// <summary>
		/// Get the object data and create serialization info needed to write this object.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("멍뵆", this.ID);
            info.AddValue("" + (char)0x1B38, this.Name);
            info.AddValue("" + (char)0x2E2D, this.Enabled);
            info.AddValue("" + (char)0x2C31, this.Description);
        }
        /// <summary>
		/// Gets the schema of the object. Not implemented.
		/// </summary>
		/// <returns></returns>
		public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
		/// Read the object from XML.
		/// </summary>
		/// <param name="reader"></param>
		public virtual void ReadXml(XmlReader reader)
        {
            this.ID = reader.GetAttribute(XmlConvert.EncodeLocalName("멍뵆"));
            this.Name = reader.GetAttribute(XmlConvert.EncodeLocalName("" + (char)0x1B38));
            this.Enabled = this.ReadBoolValue(reader, XmlConvert.EncodeLocalName("" + (char)0x2E2D));
            this.Description = reader.GetAttribute(XmlConvert.EncodeLocalName("" + (char)0x2C31));
        }
        /// <summary>
		/// Write the object to XML.
		/// </summary>
		/// <param name="writer"></param>
		public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(XmlConvert.EncodeLocalName("멍뵆"), this.ID);
            writer.WriteAttributeString(XmlConvert.EncodeLocalName("" + (char)0x1B38), this.Name);
            writer.WriteAttributeString(XmlConvert.EncodeLocalName("" + (char)0x2E2D), this.Enabled.ToString());
            writer.WriteAttributeString(XmlConvert.EncodeLocalName("" + (char)0x2C31), this.Description);
        }
        #endregion
        protected virtual bool ReadBoolValue(XmlReader reader, string attribute)
        {
            try
            {
                string value = reader.GetAttribute(attribute);
                if (value != null)
                {
                    return Boolean.Parse(value);
                }
            }
            catch
            {
            }

            return false;
        }

        protected virtual int ReadInt32Value(XmlReader reader, string attribute)
        {
            try
            {
                string value = reader.GetAttribute(attribute);
                if (value != null)
                {
                    return Int32.Parse(value);
                }
            }
            catch
            {
            }

            return 0;
        }

        #region ICloneable Members

        public virtual object Clone()
        {
            CleanupItem instance = (CleanupItem)this.MemberwiseClone();
            ICleanupItemCollection newItems = new CleanupItemCollection();
            foreach (ICleanupItem item in this._items)
            {
                ICleanupItem newItem = (ICleanupItem)item.Clone();
                newItem.Parent = instance;
                newItems.Add(newItem);
            }
            instance._items = newItems;
            return instance;
        }

        #endregion

        public override string ToString()
        {
            return this.Name;
        }
    }
}
