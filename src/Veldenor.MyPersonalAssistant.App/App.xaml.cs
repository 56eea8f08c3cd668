using System.Windows;

namespace Veldenor.MyPersonalAssistant.App
{
    public partial class App : Application
    {
        public App()
        {
            // Loads the resources declared in App.xaml, the bootstrapper among them.
            this.InitializeComponent();
        }
    }
}
