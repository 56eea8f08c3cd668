/*
 * Code-behind for the birthday reminder details page; it only loads the page's XAML layout.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.ShowReminderDetails
{
    public partial class ShowBirthdayReminderDetailsView : PhoneApplicationPage 
    {
        public ShowBirthdayReminderDetailsView()
        {
            InitializeComponent();
        }
    }
}
