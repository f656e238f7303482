namespace PrivacyGuard.Configuration {
	/// <summary>
	/// A messenger profile: its name and the folder that holds it.
	/// </summary>
    public class UserProfile
    {
        public string Name;
        public string Path;
    }
}
