/*
 * Code-behind for the inactive-reminders list control, which only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.ShowReminderLists
{
    public partial class ShowInactiveRemindersView : UserControl
    {
        public ShowInactiveRemindersView()
        {
            InitializeComponent();
        }
    }
}
