// Stand-in for the phone's Silverlight transforms and brushes. A transform is a matrix over
// screen coordinates (y down), so a positive angle turns clockwise, as on the phone.
using System.Collections.Generic;
using Microsoft.Devices;
using SkiaSharp;

namespace System.Windows.Media
{
    public abstract class Transform : DependencyObject
    {
        internal abstract SKMatrix Matrix { get; }
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }

        public double CenterX { get; set; }

        public double CenterY { get; set; }

        internal override SKMatrix Matrix
        {
            get { return SKMatrix.CreateRotationDegrees((float)Angle, (float)CenterX, (float)CenterY); }
        }
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }

        public double Y { get; set; }

        internal override SKMatrix Matrix
        {
            get { return SKMatrix.CreateTranslation((float)X, (float)Y); }
        }
    }

    /// <summary>
    /// Only the rotation about the centre is modelled: the members the apps set.
    /// </summary>
    public class CompositeTransform : Transform
    {
        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double Rotation { get; set; }

        internal override SKMatrix Matrix
        {
            get { return SKMatrix.CreateRotationDegrees((float)Rotation, (float)CenterX, (float)CenterY); }
        }
    }

    /// <summary>
    /// Applies its children in order: a point goes through the first child, then the second...
    /// </summary>
    public class TransformGroup : Transform
    {
        public List<Transform> Children { get; } = new List<Transform>();

        internal override SKMatrix Matrix
        {
            get
            {
                SKMatrix matrix = SKMatrix.Identity;
                foreach (Transform child in Children)
                {
                    matrix = matrix.PostConcat(child.Matrix);
                }
                return matrix;
            }
        }
    }

    public abstract class Brush : DependencyObject
    {
        /// <summary>
        /// Transform in the brush's own 0..1 coordinates.
        /// </summary>
        public Transform RelativeTransform { get; set; }
    }

    /// <summary>
    /// Paints a live video source; the preview itself is drawn by the phone's renderer, not here.
    /// </summary>
    public class VideoBrush : Brush
    {
        /// <summary>
        /// The camera the brush shows (what SetSource was given).
        /// </summary>
        public PhotoCamera Source { get; private set; }

        public void SetSource(PhotoCamera camera)
        {
            Source = camera;
        }
    }

    public abstract class ImageSource : DependencyObject
    {
    }
}
