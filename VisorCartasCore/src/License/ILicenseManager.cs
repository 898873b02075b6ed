/*
 * Declares license handling: an encryption key, a description of the current device, and email,
 * product and server settings, with calls to add a device to a license, create a trial license and
 * validate a license, each answering with a LicenseResponse.
 */
using VisorCartas.License;
using log4net;
using System.Timers;

namespace VisorCartas.License
{
    public interface ILicenseManager
	{
		string generateEncryptionKey();

		Device createCurrentDevice();

		string Email { get; set; }
		string ProductId { get; set; }
		string ServerUrl { get; set; }

		LicenseResponse addDeviceToLicense();
		LicenseResponse createTrialLicense();
		LicenseResponse validateLicense();

	}
}
