/*
 * Works out whether the app runs as free, trial or paid and tells subscribers through
 * LicenseChanged. Initialize takes the result from the configured LicenseMode; for PaidAndTrial it
 * asks the Marketplace license whether this copy is a trial. In a debug build with that mode it
 * shows a dialog instead, so the developer can pick trial or paid. The result is kept in a static
 * field, so every instance shares it and it is worked out once per process; until it exists,
 * LicenseType reports Paid.
 */
using System;
using Caliburn.Micro;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Tasks;
using Veldenor.Infra.UILogic.Model;

namespace Veldenor.Infra.UILogic.Services
{
    public class LicensingService : ILicensingService
    {
        private readonly IRuntimeDataProvider _runtimeDataProvider;
        private readonly IUserFeedbackService _feedbackService;
        private readonly IAppMetaDataProvider _appMetaDataProvider;
        /// <summary>
        /// Null means the license is not yet decided. Once it is set, later Initialize calls on any
        /// instance do nothing and raise no event.
        /// </summary>
        private static LicenseType? _licenseType;
        private event EventHandler _LicenseChanged;


        public LicensingService(IRuntimeDataProvider runtimeDataProvider,IUserFeedbackService feedbackService, IAppMetaDataProvider appMetaDataProvider)
        {
            _runtimeDataProvider = runtimeDataProvider;
            _feedbackService = feedbackService;
            _appMetaDataProvider = appMetaDataProvider;
        }

        #region Implementation of ILicensingService

        public void Initialize()
        {
            if (!_licenseType.HasValue)
            {
                // Real checks run in release builds and for any mode other than PaidAndTrial; only
                // a debug build with PaidAndTrial goes to the dialog.
                if (_runtimeDataProvider.IsRelease ||
                    _appMetaDataProvider.LicenseMode != LicenseMode.PaidAndTrial)
                {
                    switch (_appMetaDataProvider.LicenseMode)
                    {
                        case LicenseMode.PaidAndTrial:
                            var licenseInformation = new LicenseInformation();
                            // Marketplace LicenseInformation reports whether the installed copy is
                            // a trial.
                            bool isTrial = licenseInformation.IsTrial();
                            _licenseType = isTrial ? LicenseType.Trial : LicenseType.Paid;
                            break;
                        case LicenseMode.Paid:
                            _licenseType = LicenseType.Paid;
                            break;
                        case LicenseMode.Free:
                            _licenseType = LicenseType.Free;
                            break;
                        // A mode not listed here leaves the value null, so LicenseType keeps
                        // reporting Paid.
                        default:
                            break;
                    }
                }
                else
                {
                    // Each option stores its choice in the static field, and the completed handler
                    // then raises LicenseChanged with the chosen value.
                    _feedbackService.RequestFeedback("License mode", "Please choose license mode")
                                    .AddOption("trial", () => _licenseType = LicenseType.Trial)
                                    .AddOption("paid", () => _licenseType = LicenseType.Paid)
                                    .AddCompletedHandler(OnLicenseChanged)
                                    .Show();
                }
                // Runs on both branches. On the dialog branch it runs right after Show, so the
                // event can fire before anything has been chosen; the completed handler raises it
                // again afterwards.
                OnLicenseChanged();
            }

        }

        private void OnLicenseChanged()
        {
            if (_LicenseChanged != null)
            {
                _LicenseChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Explicit accessors send subscriptions to the private _LicenseChanged field, which
        /// OnLicenseChanged raises.
        /// </summary>
        public event EventHandler LicenseChanged
        {
            add { _LicenseChanged += value; }
            remove { _LicenseChanged -= value; }
        }

        public LicenseType LicenseType
        {
            // Reports Paid until Initialize has decided the license, or until the debug dialog has
            // been answered.
            get { return _licenseType.HasValue ? _licenseType.Value : LicenseType.Paid; }
        }

        public string PaidProductId
        {
            get { return _appMetaDataProvider.PaidProductId; }
        }

        #endregion

    }
}
