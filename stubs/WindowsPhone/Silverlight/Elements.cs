// Stand-in for the phone's Silverlight element tree: only the elements and members the apps use.
// Nothing is drawn here; the renderer is the phone's.
using System;
using System.Collections.Generic;

namespace System.Windows
{
    public class UIElement : DependencyObject
    {
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public object DataContext { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
        /// <summary>
        /// The XAML is not rendered here, so loading it builds nothing.
        /// </summary>
        protected void InitializeComponent()
        {
        }
    }

    public class Page : UserControl
    {
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// What a tap on the button does.
        /// </summary>
        public void PerformClick()
        {
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }
}

namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
