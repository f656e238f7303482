namespace PrivacyGuard.Common.Services
{
	/// <summary>
	/// Where the registration is kept under HKEY_CURRENT_USER.
	/// </summary>
	public class RegistrySettings
	{
		public const string REGISTRATIONKEYNAME = @"Software\PrivacyGuard";
		public const string REGISTRATIONNAMEVALUENAME = "Name";
		public const string REGISTRATIONVALUEVALUENAME = "Serial";
		public const string REGISTRATIONCOMPANYVALUENAME = "Company";
	}
}
