/*
 * Code-behind of the about page; the constructor only loads its XAML.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.Infra.UI.Views
{
    public partial class AboutView : PhoneApplicationPage
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
