/*
 * Code-behind for the regular-reminder details page, which only loads its XAML markup.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.ShowReminderDetails
{
    public partial class ShowRegularReminderDetailsView : PhoneApplicationPage
    {
        public ShowRegularReminderDetailsView()
        {
            InitializeComponent();
        }
    }
}
