using System.Windows;
using System.Windows.Controls;

namespace Veldenor.Infra.UILogic.ViewModels
{
}
