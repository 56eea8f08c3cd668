/*
 * Code-behind for the birthday reminder display control, which only loads its XAML.
 */
using System.Windows.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.ShowSingleReminder
{
    public partial class ShowBirthdayReminderView : UserControl
    {
        public ShowBirthdayReminderView()
        {
            InitializeComponent();
        }
    }
}
