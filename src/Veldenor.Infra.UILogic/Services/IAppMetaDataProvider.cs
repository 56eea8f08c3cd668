/*
 * Exposes app details: name, version and version history as read-only values, plus publisher
 * email, license mode and paid product id as settable values.
 */
namespace Veldenor.Infra.UILogic.Services
{
    public interface IAppMetaDataProvider
    {
        string AppName { get; }

        string AppVersion { get; }

        string AppVersionHistory { get; }

        string PublisherEmail { get; set; }

        LicenseMode LicenseMode { get; set; }

        string PaidProductId { get; set; }

    }

}
