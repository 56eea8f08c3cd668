/*
 * Code-behind for the call-reminder edit page, which only loads its XAML markup.
 */
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.EditReminder
{
    public partial class EditCallReminderView : PhoneApplicationPage
    {
        public EditCallReminderView()
        {
            InitializeComponent();
        }
    }
}
