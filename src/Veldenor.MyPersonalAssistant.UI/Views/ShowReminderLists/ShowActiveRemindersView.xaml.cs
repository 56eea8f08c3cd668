/*
 * Code-behind for the active-reminders list control, which only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.ShowReminderLists
{
    public partial class ShowActiveRemindersView : UserControl
    {
        public ShowActiveRemindersView()
        {
            InitializeComponent();
        }
    }
}
