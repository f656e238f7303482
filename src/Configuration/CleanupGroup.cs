/*
 * Gives a cleanup item an ordered list of child items and persists that list in both binary and
 * XML form. Binary serialization stores the four base values, then each child under the keys "1",
 * "2" and so on, and the deserialization constructor reads them back in that numbering. XML writes
 * the base attributes, then a container element holding one element per child, each tagged with
 * the child's full type name; ReadXml uses that name to recreate the child before letting it read
 * itself. Resetting a group resets its children in place instead of discarding them.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using PrivacyGuard.Services;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for CleanupGroup.
	/// </summary>
    [Serializable()]
    public class CleanupGroup : CleanupItem, ICleanupGroup, ISerializable, IXmlSerializable
    {
        public CleanupGroup()
            : base()
        {
            // A group has nothing of its own to clean, so it starts as cleaned and Cleaned depends
            // only on its children.
            _instanceCleaned = true;
        }
        protected CleanupGroup(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The base constructor consumes four entries, so the remainder are children; e.g.
            // MemberCount 7 reads keys "1" to "3". Children whose ID is null are dropped.
            for (int i = 1; i <= info.MemberCount - 4; i++)
            {
                ICleanupItem item = (ICleanupItem)info.GetValue(i.ToString(), typeof(ICleanupItem));
                if (item != null && item.ID != null)
                {
                    _items.Add(item);
                }
            }
        }
        #region Indirect Interface Implementation
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            this.GetObjectData(info, context);
        }
        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return this.GetSchema();
        }
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            this.ReadXml(reader);
        }
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            this.WriteXml(writer);
        }
        #endregion
		#region ICleanupItem Implementation
		/// <summary>
		/// Reset the cleanup item. This includes cleaned and violations.
		/// </summary>
		public override void Reset()
        {
            _cleanup = false;
            _instanceViolations = 0;
            // Unlike CleanupItem.Reset, this resets the children and keeps them rather than
            // clearing the list, so the configured children survive a reset.
            _instanceCleaned = true;

            if (_items != null)
            {
                foreach (ICleanupItem item in _items)
                {
                    item.Reset();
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
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            if (_items != null)
            {
                // Keys start at 1 to match the deserialization constructor's loop.
                int i = 1;
                foreach (ICleanupItem item in _items)
                {
                    item.Parent = this;
                    info.AddValue(i.ToString(), item);
                    i++;
                }
            }
        }
        /// <summary>
		/// Read the object from XML.
		/// </summary>
		/// <param name="reader"></param>
		public override void ReadXml(XmlReader reader)
        {
            base.ReadXml(reader);

            // Moves off the group's own start element so the loop begins at its content.
            reader.Read();
            while (reader.Read())
            {
                // Reading stops at the end of either the group element or the child container,
                // whichever comes first.
                if (reader.Name == XmlConvert.EncodeLocalName("쉍镺险蹱酲") && reader.NodeType == XmlNodeType.EndElement)
                {
                    return;
                }
                if (reader.Name == XmlConvert.EncodeLocalName("" + (char)0x2DCE) && reader.NodeType == XmlNodeType.EndElement)
                {
                    return;
                }
                if (reader.Name == XmlConvert.EncodeLocalName("빁酲鹡鑯") && reader.NodeType == XmlNodeType.Element)
                {
                    string itemType = reader.GetAttribute(XmlConvert.EncodeLocalName("덜豿鍴鱧"));
                    // Type.GetType with a full name but no assembly name resolves only types in
                    // the calling assembly or the core library, so item classes must live there,
                    // and each needs a public parameterless constructor.
                    ICleanupItem item = (ICleanupItem)Activator.CreateInstance(Type.GetType(itemType));
                    // The parent is set before ReadXml because profile-based items compute their
                    // path from the parent group while reading.
                    item.Parent = this;
                    item.ReadXml(reader);
                    if (item != null)
                    {
                        _items.Add(item);
                    }
                }
            }
        }
        /// <summary>
		/// Write the object to XML.
		/// </summary>
		/// <param name="writer"></param>
		public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            writer.WriteStartElement(XmlConvert.EncodeLocalName("" + (char)0x2DCE));
            if (_items != null)
            {
                foreach (ICleanupItem item in _items)
                {
                    writer.WriteStartElement(XmlConvert.EncodeLocalName("빁酲鹡鑯"));
                    writer.WriteAttributeString(XmlConvert.EncodeLocalName("덜豿鍴鱧"), item.GetType().FullName);
                    item.WriteXml(writer);
                    writer.WriteEndElement();
                }
            }
            // WriteFullEndElement forces an explicit end tag even when there are no children,
            // which ReadXml relies on to find the container's EndElement node.
            writer.WriteFullEndElement();
        }
        #endregion

        public override string ToString()
        {
            return _description;
        }
    }
}
