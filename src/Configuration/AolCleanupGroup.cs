/*
 * Builds a cleanup group holding one log-directory item per discovered profile.
 * ProfileCleanupGroup.ReadXml calls CreateItems after loading, so the item list always comes from
 * the current profile list rather than from stored XML.
 */
using System;
using System.Xml.Serialization;
using PrivacyGuard.Services;

namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for AolCleanupGroup.
	/// </summary>
    [Serializable()]
    public class AolCleanupGroup : ProfileCleanupGroup
    {
        public AolCleanupGroup()
            : base()
        {
        }
        public override void CreateItems()
        {
            UserProfile[] profiles = GetProfiles();
            this.Items.Clear();
            foreach (UserProfile profile in profiles)
            {
                // Each item carries its own profile, so its path comes from that profile and not
                // from the group's ProfileName.
                AolLogsCleanupItem item = new AolLogsCleanupItem();
                item.IsDynamic = true;
                item.Parent = this;
                item.Profile = profile;
                this.Items.Add(item);
            }
        }
        public override UserProfile[] GetProfiles()
        {
            return CleanupHelper.GetAolProfiles();
        }
    }
}
