/*
 * Code-behind of the birthday reminder edit page; its constructor only loads the page's XAML
 * layout.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.EditReminder
{
    public partial class EditBirthdayReminderView : PhoneApplicationPage
    {
        public EditBirthdayReminderView()
        {
            InitializeComponent();
        }
    }
}
