/*
 * Describes how an app is sold, and the service that turns that into the current license and
 * raises LicenseChanged once it is known.
 */
using System;
using Veldenor.Infra.UILogic.Model;

namespace Veldenor.Infra.UILogic.Services
{
    public enum LicenseMode
    {
        Paid,
        PaidAndTrial,
        Free
    }

    public interface ILicensingService
    {
        void Initialize();

        LicenseType LicenseType { get; }

        event EventHandler LicenseChanged;

        string PaidProductId { get; }
    }
}
