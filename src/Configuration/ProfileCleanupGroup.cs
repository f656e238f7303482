/*
 * Ties a cleanup group to one named user profile: setting ProfileName looks up that profile among
 * GetProfiles and records its path and whether it exists. Subclasses build the child items in
 * CreateItems, which ReadXml runs after loading, and child items read ProfilePath to build their
 * own paths.
 */
using System;
using System.Xml;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for ProfileCleanupGroup.
	/// </summary>
    [Serializable()]
    public abstract class ProfileCleanupGroup : CleanupGroup
    {
        private string _profileName;
        private string _profilePath;

        public abstract UserProfile[] GetProfiles();
        public abstract void CreateItems();

        #region Construction
        protected ProfileCleanupGroup()
            : base()
        {
        }
        #endregion
        /// <summary>
        /// Get/sets the profile name.
        /// </summary>
        public string ProfileName
        {
            get { return _profileName; }
            set
            {
                this._profileName = value;
                // If several profiles share the name, the last match wins; no match leaves the
                // path null and Exists false.
                UserProfile[] profiles = GetProfiles();
                _profilePath = null;
                foreach (UserProfile profile in profiles)
                {
                    if (profile.Name == _profileName)
                    {
                        _profilePath = profile.Path;
                    }
                }
                if (_profilePath == null || _profilePath == "")
                {
                    Exists = false;
                }
                else
                {
                    Exists = true;
                }
            }
        }
        /// <summary>
        /// Gets the path of the profile.
        /// </summary>
        public string ProfilePath
        {
            get { return _profilePath; }
        }
        /// <summary>
        /// Read the object from XML.
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // The profile is resolved before base.ReadXml so that children loaded there can
            // compute their paths from ProfilePath and Exists.
            ProfileName = reader.GetAttribute(XmlConvert.EncodeLocalName("" + (char)0x341E));
            base.ReadXml(reader);

            this.CreateItems();
            // Exists is recomputed from the rebuilt list, overriding what the ProfileName setter
            // chose; e.g. when no profiles are found there are no items, so Exists is false.
            this.Exists = this.Items.Count > 0;
        }
        /// <summary>
        /// Write the object to XML.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Written before base.WriteXml because that call opens child elements, after which no
            // more attributes can be added to this element.
            writer.WriteAttributeString(XmlConvert.EncodeLocalName("" + (char)0x341E), ProfileName);

            base.WriteXml(writer);
        }
    }
}
