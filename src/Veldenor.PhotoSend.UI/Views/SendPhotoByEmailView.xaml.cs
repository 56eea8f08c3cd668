/*
 * Code-behind for the email page, whose constructor only loads the page's XAML.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.PhotoSend.UI.Views
{
    public partial class SendPhotoByEmailView : PhoneApplicationPage
    {
        public SendPhotoByEmailView()
        {
            InitializeComponent();
        }
    }
}
