/*
 * Names a profile-relative directory for cleanup. GetPathEnding supplies the fragment that
 * ProfileDirectoryCleanupItem appends to the profile path, and ToString labels the item with its
 * own profile or, failing that, the parent group's profile name.
 */
using System;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for AolLogsCleanupItem.
	/// </summary>
    [Serializable()]
    public class AolLogsCleanupItem : ProfileDirectoryCleanupItem
    {
        public override string GetPathEnding()
        {
            return "((ke 's)m(cr 'po)r p m1!aolasoeae0- c s s - ( 0 0 g9)04,_ .$)";
        }
        public override string ToString()
        {
            if (Profile == null)
            {
                return String.Format("[AIM Logs] ({0})", ((ProfileCleanupGroup)Parent).ProfileName);
            }
            return String.Format("[AIM Logs] ({0})", Profile.Name);
        }
    }
}
