/*
 * WPF application class whose constructor loads the markup declared in its XAML counterpart.
 */
using System.Windows;

namespace Veldenor.PhotoSend.App
{
    public partial class App : Application
    {
        public App()
        {
            this.InitializeComponent();
        }
    }
}
