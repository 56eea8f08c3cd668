/*
 * Code-behind for the regular reminder control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Veldenor.MyPersonalAssistant.UI.Views.ShowSingleReminder
{
    public partial class ShowRegularReminderView : UserControl 
    {
        public ShowRegularReminderView()
        {
            InitializeComponent();
        }
    }
}
