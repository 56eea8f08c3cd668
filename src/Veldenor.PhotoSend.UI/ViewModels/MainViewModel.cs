/*
 * Drives the camera page. On each activation it creates a PhotoCamera and subscribes to its
 * capture event and to the hardware shutter key, and on deactivation it unsubscribes and disposes
 * the camera. Setting Orientation recomputes RotationDegrees from the camera's orientation. When a
 * captured image arrives, its stream and the current rotation go into the shared photo manager
 * before the app navigates to the email page, which reads them there.
 */
using System;
using Caliburn.Micro;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Services;
using Veldenor.PhotoSend.UI.Services;
using System.Threading;
using System.Threading.Tasks;

namespace Veldenor.PhotoSend.UI.ViewModels
{
    public class MainViewModel:Screen
    {
        private readonly IPhotoManager _photoManager;
        private readonly INavigationService _navigationService;
        private readonly IRatingService _ratingService;

        private PhotoCamera _camera;
        private PageOrientation _orientation;
        /// <summary>
        /// Derived in ChangeCameraOrientation from the page orientation and the camera orientation,
        /// then handed to the photo manager at capture time.
        /// </summary>
        private double _rotationDegrees;

        public MainViewModel(IPhotoManager photoManager, INavigationService navigationService, IRatingService ratingService)
        {
            _photoManager = photoManager;
            _navigationService = navigationService;
            _ratingService = ratingService;
        }


        public PhotoCamera Camera
        {
            get { return _camera; }
            set
            {
                _camera = value;
                NotifyOfPropertyChange(() => Camera);
            }
        }
        public PageOrientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                // Recomputed before the notification, so listeners see the new rotation together
                // with the new orientation.
                ChangeCameraOrientation();
                NotifyOfPropertyChange(()=>Orientation);
            }
        }
        public double RotationDegrees
        {
            get { return _rotationDegrees; }
            set
            {
                _rotationDegrees = value;
                NotifyOfPropertyChange(() => RotationDegrees);
            }
        }

        public void TakePhoto()
        {
            // Only starts the capture; the image arrives later in CameraCaptureImageAvailable,
            // which continues the flow.
            Camera.CaptureImage();
        }

        public void ShowAbout()
        {
            _navigationService.UriFor<AboutViewModel>().Navigate();
        }

        public void RateApp()
        {
            _ratingService.RateApp();
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            _ratingService.Initialize();
            
            // Caliburn runs initialization before the first activation, so no camera exists yet
            // and the rotation uses the 90 degree fallback: PortraitUp gives 90.
            Orientation = PageOrientation.PortraitUp;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // A new camera is created on every activation and released on deactivation, so the
            // shutter and capture handlers are bound only while this page is active.
            Camera = new Microsoft.Devices.PhotoCamera();
            Camera.CaptureImageAvailable += CameraCaptureImageAvailable;
            CameraButtons.ShutterKeyPressed += OnCameraButtonFullPress;
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);
            // The shutter event is static, so without this the old handler stays subscribed after
            // the page leaves and keeps this view model reachable.
            Camera.CaptureImageAvailable -= CameraCaptureImageAvailable;
            CameraButtons.ShutterKeyPressed -= OnCameraButtonFullPress;
            Camera.Dispose();
        }

        private void OnCameraButtonFullPress(object sender, EventArgs e)
        {
            TakePhoto();
        }

        private void CameraCaptureImageAvailable(object sender, ContentReadyEventArgs e)
        {
            // The stream and rotation are stored before navigating, so the email page finds them
            // when it initializes.
            _photoManager.Stream = e.ImageStream;
            _photoManager.RotationDegrees = RotationDegrees;
            // The capture event can be raised off the UI thread, so the navigation is marshalled
            // onto it.
            Execute.OnUIThread(() => _navigationService.UriFor<SendPhotoByEmailViewModel>().Navigate());
        }


        /// <summary>
        /// With a camera orientation of 90, the portrait cases give 90, LandscapeLeft gives 0 and
        /// LandscapeRight gives 180. Without a camera the value 90 is assumed. Landscape leaves
        /// RotationDegrees as it was, and any value not listed throws.
        /// </summary>
        private void ChangeCameraOrientation()
        {
            double cameraOrientation = 90.0;
            if (Camera != null)
            {
                cameraOrientation = Camera.Orientation;
            }

            switch (Orientation)
            {
                case PageOrientation.Portrait:
                    RotationDegrees = cameraOrientation;
                    break;
                case PageOrientation.PortraitUp:
                    RotationDegrees = cameraOrientation;
                    break;
                case PageOrientation.PortraitDown:
                    RotationDegrees = cameraOrientation;
                    break;
                case PageOrientation.LandscapeLeft:
                    RotationDegrees = cameraOrientation - 90.0;
                    break;
                case PageOrientation.LandscapeRight:
                    RotationDegrees = cameraOrientation + 90.0;
                    break;
                case PageOrientation.Landscape:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
