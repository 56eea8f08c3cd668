/*
 * Code-behind for the home page, which only loads its XAML markup.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views
{
    public partial class HomeView : PhoneApplicationPage
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
