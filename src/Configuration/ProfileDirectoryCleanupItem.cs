/*
 * Points a directory cleanup at a fixed location inside a user profile by combining a profile path
 * with the subclass's GetPathEnding. The path is recomputed after loading from XML and before
 * every scan, so any stored PathName is replaced.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PrivacyGuard.Services;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for ProfileDirectoryCleanupItem.
	/// </summary>
    [Serializable()]
    public abstract class ProfileDirectoryCleanupItem : DirectoryCleanupItem
    {
        private UserProfile _profile = null;

        public abstract string GetPathEnding();
        #region Construction
        protected ProfileDirectoryCleanupItem()
            : base()
        {
        }
        #endregion
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            base.ReadXml(reader);

            SetPathName();
        }
        public override void Scan()
        {
            SetPathName();
            base.Scan();
        }
        protected virtual void SetPathName()
        {
            // Without its own profile, the item uses the parent group's profile path and needs
            // that parent to be a ProfileCleanupGroup; a group whose profile was not found yields
            // a null path.
            if (_profile == null)
            {
                ProfileCleanupGroup group = Parent as ProfileCleanupGroup;
                if (group.Exists)
                {
                    PathName = Path.Combine(group.ProfilePath, GetPathEnding());
                }
                else
                {
                    PathName = null;
                }
            }
            else
            {
                PathName = Path.Combine(_profile.Path, GetPathEnding());
            }
        }
        public override string ToString()
        {
            if (_profile == null)
            {
                return String.Format("{0} ({1})", Description, ((ProfileCleanupGroup)Parent).ProfileName);
            }
            return String.Format("{0} ({1})", Description, _profile.Name);
        }

        public UserProfile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
    }
}
