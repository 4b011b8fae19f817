// Stand-in for the Syncfusion.Licensing package (not served here): only the members SelfOrder calls.
namespace Syncfusion.Licensing
{
	// Keeps the key it is given; validates no key and unlocks nothing.
	public static class SyncfusionLicenseProvider
	{
		internal static string LicenseKey;

		public static void RegisterLicense(string licenseKey) => LicenseKey = licenseKey;
	}
}
