using System;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Phone.Shell;

namespace Veldenor.Infra.UILogic.Services
{
    #region Checker

    /// <summary>
    /// Fluent dialog builder; options become the user's choices, and completed handlers run after
    /// the dialog closes.
    /// </summary>
    public interface IUserFeedBackBuilder
    {

        IUserFeedBackBuilder AddOption(string text, Action action);

        IUserFeedBackBuilder AddDefaultOption(string text, Action action);

        /// <summary>
        /// beginInvoke requests that the handler be run later on the dispatcher instead of inline.
        /// </summary>
        IUserFeedBackBuilder AddCompletedHandler(Action handler, bool beginInvoke = false);
        void Show();
    }

    public interface IUserFeedbackService
    {

        IUserFeedBackBuilder RequestFeedback(string title, string message);
    }
    #endregion
}
