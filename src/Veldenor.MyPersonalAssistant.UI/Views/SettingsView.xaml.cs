/*
 * Code-behind for the settings page; InitializeComponent loads the page content from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views
{
    public partial class SettingsView : PhoneApplicationPage
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
