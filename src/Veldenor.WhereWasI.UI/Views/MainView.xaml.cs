/*
 * Code-behind for the main page; it only loads the page's XAML.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.WhereWasI.UI.Views
{
    public partial class MainView : PhoneApplicationPage
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
