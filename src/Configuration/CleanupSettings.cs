using System;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// The root of the cleanup tree: its items are the sections.
	/// </summary>
    [Serializable()]
    public class CleanupSettings : CleanupGroup
    {
    }
}
