/*
 * WPF application class whose constructor loads the markup declared alongside it in App.xaml.
 */
namespace Veldenor.WhereWasI.App
{
    using System.Windows;

    public partial class App : Application
    {
        public App()
        {
            this.InitializeComponent();
        }
    }
}
