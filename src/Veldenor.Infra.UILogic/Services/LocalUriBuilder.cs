/*
 * Base class for view-model URI builders that produce a navigation URI without navigating.
 * BuildUri runs Caliburn.Micro's UriFor, WithParam and Navigate chain against a private navigation
 * service whose Navigate only records the URI it receives, then returns that URI.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Navigation;
using Caliburn.Micro;

namespace Veldenor.Infra.UILogic.Services
{
    public abstract class LocalUriBuilder<TViewModel> : UriBuilder<TViewModel>
    {
        /// <summary>
        /// For a property selector x =&gt; x.Id and the value 5, the recorded URI carries Id=5 in
        /// its query string. Each call builds its own capturing service, so calls share no state.
        /// </summary>
        protected Uri BuildUri<TValue>(Expression<Func<TViewModel, TValue>> property, TValue value)
        {
            var localNavigationService = new LocalNavigationService();
            localNavigationService.UriFor<TViewModel>()
                .WithParam(property, value)
                .Navigate();
            return localNavigationService.Uri;
        }

        /// <summary>
        /// Implements INavigationService only to capture a URI. Navigate stores the URI and reports
        /// success; every other member throws NotImplementedException.
        /// </summary>
        private class LocalNavigationService : INavigationService
        {
            public Uri Uri { get; private set; }

            #region Implementation of INavigate

            public bool Navigate(Uri source)
            {
                // BuildUri reads this value back after Navigate returns.
                this.Uri = source;
                return true;
            }

            #endregion

            #region Implementation of INavigationService

            public void StopLoading()
            {
                throw new NotImplementedException();
            }

            public void GoBack()
            {
                throw new NotImplementedException();
            }

            public void GoForward()
            {
                throw new NotImplementedException();
            }

            public Uri Source
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public bool CanGoBack
            {
                get { throw new NotImplementedException(); }
            }

            public bool CanGoForward
            {
                get { throw new NotImplementedException(); }
            }

            public Uri CurrentSource
            {
                get { throw new NotImplementedException(); }
            }

            public object CurrentContent
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Declared to satisfy the interface; nothing in this class raises them.
            /// </summary>
            public event NavigatedEventHandler Navigated;
            public event NavigatingCancelEventHandler Navigating;
            public event NavigationFailedEventHandler NavigationFailed;
            public event NavigationStoppedEventHandler NavigationStopped;
            public event FragmentNavigationEventHandler FragmentNavigation;

            #endregion

        }
    }
}
