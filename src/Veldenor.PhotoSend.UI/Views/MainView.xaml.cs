/*
 * Code-behind for the camera page that only loads its XAML markup.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.PhotoSend.UI.Views
{
    public partial class MainView : PhoneApplicationPage
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
