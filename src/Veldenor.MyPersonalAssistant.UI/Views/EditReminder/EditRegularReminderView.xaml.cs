/*
 * Code-behind for the regular reminder edit page. It only loads the page's XAML markup.
 */
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.EditReminder
{
    public partial class EditRegularReminderView : PhoneApplicationPage
    {
        public EditRegularReminderView()
        {
            InitializeComponent();
        }
    }
}
