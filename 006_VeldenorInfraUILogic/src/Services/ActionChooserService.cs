using System;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Phone.Shell;
using Veldenor.Infra.UILogic.Helpers;

namespace Veldenor.Infra.UILogic.Services
{
    #region Checker

    /// <summary>
    /// Fluent builder: add options in display order, then call Show.
    /// </summary>
    public interface IActionChooserBuilder
    {

        IActionChooserBuilder AddOption(string text, Action action);

        void Show();
    }

    public interface IActionChooserService
    {

        IActionChooserBuilder Start();
    }
    #endregion
}
