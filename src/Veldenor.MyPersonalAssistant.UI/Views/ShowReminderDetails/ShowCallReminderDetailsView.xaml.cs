/*
 * Code-behind for the call reminder details page; it only loads its XAML layout.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.ShowReminderDetails
{
    public partial class ShowCallReminderDetailsView : PhoneApplicationPage
    {
        public ShowCallReminderDetailsView()
        {
            InitializeComponent();
        }
    }
}
