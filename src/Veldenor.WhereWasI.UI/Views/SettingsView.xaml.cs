/*
 * Code-behind for the settings page; it only loads the page's XAML.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.WhereWasI.UI.Views
{
    public partial class SettingsView : PhoneApplicationPage
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
