/*
 * Declares the parameterless callback type raised by LicenseService.LicenseApplied.
 */
namespace PrivacyGuard.Common.Services
{
	public delegate void LicenseAppliedEventHandler();
}
