/*
 * Gives callers a button-only action menu by wrapping the injected feedback service. Start asks
 * that service for a builder with no title or message, and ActionChooserBuilder forwards each
 * option and Show to it unchanged. Each Start call yields a fresh, independent chooser.
 */
using System;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Phone.Shell;
using Veldenor.Infra.UILogic.Helpers;

namespace Veldenor.Infra.UILogic.Services
{
    #region Interfaces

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

    /// <summary>
    /// The chooser is a feedback dialog with no title or message: one button per action.
    /// </summary>
    public class ActionChooserService : IActionChooserService
    {
        private readonly IUserFeedbackService _feedbackService;

        public ActionChooserService(IUserFeedbackService feedbackService)
        {
            _feedbackService = feedbackService;
        }

        public IActionChooserBuilder Start()
        {
            // With UserFeedbackService, the two nulls add no text blocks, so only the option
            // buttons appear. No default option is ever set, so the back key closes the chooser
            // without running any option.
            return new ActionChooserBuilder(_feedbackService.RequestFeedback(null, null));
        }

        private class ActionChooserBuilder : IActionChooserBuilder
        {
            private readonly IUserFeedBackBuilder _feedbackBuilder;

            public ActionChooserBuilder(IUserFeedBackBuilder feedbackBuilder)
            {
                _feedbackBuilder = feedbackBuilder;
            }

            public IActionChooserBuilder AddOption(string text, Action action)
            {
                _feedbackBuilder.AddOption(text, action);
                // Returning this lets AddOption calls chain before Show.
                return this;
            }

            public void Show()
            {
                _feedbackBuilder.Show();
            }
        }
    }
}

