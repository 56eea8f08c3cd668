/*
 * Builds and shows a modal-style popup for user choices. RequestFeedback returns a new builder per
 * request, which collects options, an optional default action and completed handlers until Show
 * builds the popup. A button click or the back key then calls Close, which hides the popup,
 * detaches the back-key handler, runs the chosen action and then every completed handler in the
 * order added. Close relies on Show having run first, since it uses the popup Show creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Caliburn.Micro;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Veldenor.Infra.UILogic.Services
{
    #region Interfaces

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

    /// <summary>
    /// Shows a popup with the title, the message and one button per option; a click closes it and
    /// runs the option, then the completed handlers. The back key closes it with the default option.
    /// </summary>
    public class UserFeedbackService : IUserFeedbackService
    {
        public IUserFeedBackBuilder RequestFeedback(string title, string message)
        {
            return new UserFeedBackBuilder(title, message);
        }

        private class UserFeedBackBuilder : IUserFeedBackBuilder
        {
            private readonly string _title;
            private readonly string _message;
            /// <summary>
            /// The options list keeps insertion order, which becomes the button order top to
            /// bottom.
            /// </summary>
            private readonly List<KeyValuePair<string, Action>> _options = new List<KeyValuePair<string, Action>>();
            private readonly List<Action> _completedHandlers = new List<Action>();
            /// <summary>
            /// Stays null unless AddDefaultOption is called; a later call replaces the earlier
            /// default.
            /// </summary>
            private Action _defaultAction;
            private Popup _popup;

            public UserFeedBackBuilder(string title, string message)
            {
                _title = title;
                _message = message;
            }

            public IUserFeedBackBuilder AddOption(string text, Action action)
            {
                _options.Add(new KeyValuePair<string, Action>(text, action));
                return this;
            }

            public IUserFeedBackBuilder AddDefaultOption(string text, Action action)
            {
                // The default option is also added as an ordinary button, so it appears in the
                // list as well as serving the back key.
                _defaultAction = action;
                return AddOption(text, action);
            }

            public IUserFeedBackBuilder AddCompletedHandler(Action handler, bool beginInvoke = false)
            {
                // With beginInvoke set, the stored handler only queues the real one onto the UI
                // thread through Caliburn.Micro, so Close returns before it runs.
                _completedHandlers.Add(beginInvoke ? () => Execute.BeginOnUIThread(handler) : handler);
                return this;
            }

            public void Show()
            {
                var panel = new StackPanel();
                // The title comes before the message, and a null one is skipped, so passing both
                // as null leaves only buttons.
                foreach (var text in new[] { _title, _message })
                {
                    if (text != null)
                    {
                        panel.Children.Add(new TextBlock { Text = text });
                    }
                }

                foreach (var option in _options)
                {
                    // Copied into a local so each click handler closes over its own option's
                    // action.
                    var action = option.Value;
                    var button = new Button { Content = option.Key };
                    button.Click += (s, e) => Close(action);
                    panel.Children.Add(button);
                }

                // Back-key handling is attached only when the root visual is a
                // PhoneApplicationFrame; otherwise the popup closes only through its buttons.
                _popup = new Popup { Child = panel, IsOpen = true };
                var frame = Application.Current.RootVisual as PhoneApplicationFrame;
                if (frame != null)
                {
                    frame.BackKeyPress += OnBackKeyPress;
                }
            }

            private void OnBackKeyPress(object sender, CancelEventArgs e)
            {
                // Cancelling stops the back key from navigating away while the popup is open.
                e.Cancel = true;
                Close(_defaultAction);
            }

            private void Close(Action action)
            {
                // The back-key handler is removed here, so later back presses navigate normally
                // once the popup is gone.
                _popup.IsOpen = false;
                var frame = Application.Current.RootVisual as PhoneApplicationFrame;
                if (frame != null)
                {
                    frame.BackKeyPress -= OnBackKeyPress;
                }

                if (action != null)
                {
                    action();
                }

                // Completed handlers run whichever way the popup closed, even when the action is
                // null.
                foreach (var handler in _completedHandlers)
                {
                    handler();
                }
            }
        }
    }
}
