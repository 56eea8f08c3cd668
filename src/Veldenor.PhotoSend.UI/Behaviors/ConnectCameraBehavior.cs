/*
 * Fills the attached shape with a VideoBrush that shows the preview of the bound PhotoCamera,
 * rotated through one CompositeTransform kept for the life of the behavior. The brush is built
 * when the behavior attaches and again whenever Camera changes, and only when both a camera and a
 * shape are present. A rotation change only updates that transform, so the current brush turns
 * without being rebuilt.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Devices;

namespace Veldenor.PhotoSend.UI.Behaviors
{
    /// <summary>
    /// Fills the attached shape with a live camera preview, rotated by RotationDegrees.
    /// </summary>
    public class ConnectCameraBehavior : Behavior<Shape>
    {
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register(
                "Camera",
                typeof(PhotoCamera),
                typeof(ConnectCameraBehavior),
                new PropertyMetadata(null, CameraChanged));

        public static readonly DependencyProperty RotationDegreesProperty =
            DependencyProperty.Register(
                "RotationDegrees",
                typeof(double),
                typeof(ConnectCameraBehavior),
                new PropertyMetadata(0d, RotationDegreesChanged));

        /// <summary>
        /// The centre of 0.5,0.5 is in relative units because the transform is used as a
        /// RelativeTransform, so the preview turns about the middle of the brush. Every brush made
        /// here shares this instance, which is how RotationDegreesChanged reaches the brush that is
        /// showing.
        /// </summary>
        CompositeTransform _transform = new CompositeTransform { CenterX = 0.5, CenterY = 0.5 };

        public PhotoCamera Camera
        {
            get { return (PhotoCamera)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        public double RotationDegrees
        {
            get { return (double)GetValue(RotationDegreesProperty); }
            set { SetValue(RotationDegreesProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // The camera may be bound before the behavior attaches, so the source is tried here as
            // well as on each camera change.
            TrySetSource();
        }

        static void CameraChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectCameraBehavior)d).TrySetSource();
        }

        static void RotationDegreesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectCameraBehavior)d)._transform.Rotation = (double)e.NewValue;
        }

        void TrySetSource()
        {
            // Attaching and setting the camera can happen in either order; whichever comes second
            // builds the brush, and the first call does nothing.
            if (Camera != null && AssociatedObject != null)
            {
                var brush = new VideoBrush { RelativeTransform = _transform };
                brush.SetSource(Camera);
                AssociatedObject.Fill = brush;
            }
        }
    }
}
