// Stand-in for the phone's page navigation: the frame creates the page class that a URI names
// ("/{assembly};component/{folders}/{Page}.xaml?Name=value"), keeps a back stack and raises the
// navigation events. A navigation asked for while one is under way runs after it, as on the phone.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New,
        Back,
        Forward,
        Refresh
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode navigationMode)
        {
            Content = content;
            Uri = uri;
            NavigationMode = navigationMode;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, NavigationMode navigationMode)
        {
            Uri = uri;
            NavigationMode = navigationMode;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Uri Uri { get; set; }

        public Exception Exception { get; set; }
    }

    public class FragmentNavigationEventArgs : EventArgs
    {
        public string Fragment { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public delegate void NavigationStoppedEventHandler(object sender, NavigationEventArgs e);

    public delegate void FragmentNavigationEventHandler(object sender, FragmentNavigationEventArgs e);
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public Uri NavigationUri { get; internal set; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> _backStack = new Stack<PhoneApplicationPage>();
        private readonly Queue<Uri> _pending = new Queue<Uri>();
        private bool _navigating;

        public event NavigatingCancelEventHandler Navigating;
        public event NavigatedEventHandler Navigated;
        public event EventHandler<CancelEventArgs> BackKeyPress;

        public bool CanGoBack
        {
            get { return _backStack.Count > 0; }
        }

        public Uri CurrentSource
        {
            get { return CurrentPage != null ? CurrentPage.NavigationUri : null; }
        }

        public PhoneApplicationPage CurrentPage
        {
            get { return Content as PhoneApplicationPage; }
        }

        /// <summary>
        /// The pages of the back stack, the newest first.
        /// </summary>
        public IEnumerable<PhoneApplicationPage> BackStack
        {
            get { return _backStack; }
        }

        /// <summary>
        /// The whole navigation runs inside this call, with Navigating and Navigated raised before
        /// it returns. On the phone, Navigate only starts the navigation and completes it later on
        /// the UI thread.
        /// </summary>
        public bool Navigate(Uri source)
        {
            _pending.Enqueue(source);
            if (!_navigating)
            {
                _navigating = true;
                try
                {
                    while (_pending.Count > 0)
                    {
                        NavigateNow(_pending.Dequeue());
                    }
                }
                finally
                {
                    _pending.Clear();
                    _navigating = false;
                }
            }

            return true;
        }

        public void GoBack()
        {
            var previous = _backStack.Peek();
            if (!RaiseNavigating(previous.NavigationUri, NavigationMode.Back))
            {
                return;
            }

            _backStack.Pop();
            Content = previous;
            RaiseNavigated(previous, NavigationMode.Back);
        }

        /// <summary>
        /// The phone's back key: the handlers of BackKeyPress may cancel it; otherwise the frame
        /// goes back. Returns false when there is no page to go back to (the app closes).
        /// </summary>
        public bool PressBackKey()
        {
            var args = new CancelEventArgs();
            if (BackKeyPress != null)
            {
                BackKeyPress(this, args);
            }

            if (args.Cancel)
            {
                return true;
            }

            if (!CanGoBack)
            {
                return false;
            }

            GoBack();
            return true;
        }

        private void NavigateNow(Uri source)
        {
            var page = CreatePage(source);
            if (!RaiseNavigating(source, NavigationMode.New))
            {
                return;
            }

            if (CurrentPage != null)
            {
                _backStack.Push(CurrentPage);
            }

            Content = page;
            // The phone's frame also calls the pages' OnNavigatedFrom and OnNavigatedTo. This stub
            // only raises the frame's Navigated event, so a page is not told it was navigated to.
            RaiseNavigated(page, NavigationMode.New);
        }

        private bool RaiseNavigating(Uri uri, NavigationMode mode)
        {
            var args = new NavigatingCancelEventArgs(uri, mode);
            if (CurrentPage != null && Navigating != null)
            {
                Navigating(this, args);
            }

            return !args.Cancel;
        }

        private void RaiseNavigated(PhoneApplicationPage page, NavigationMode mode)
        {
            if (Navigated != null)
            {
                Navigated(this, new NavigationEventArgs(page, page.NavigationUri, mode));
            }
        }

        /// <summary>
        /// "/Some.Assembly;component/Views/MainView.xaml" names the class Some.Assembly.Views.MainView;
        /// a URI that names no page fails, as it does on the phone.
        /// </summary>
        private static PhoneApplicationPage CreatePage(Uri source)
        {
            var path = source.OriginalString.Split('?')[0];
            var parts = path.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            Type type = null;
            if (parts.Length == 2 && path.EndsWith(".xaml"))
            {
                var typeName = parts[0] + "." + parts[1].Substring(0, parts[1].Length - ".xaml".Length).Replace('/', '.');
                type = Assembly.Load(parts[0]).GetType(typeName);
            }

            if (type == null)
            {
                throw new InvalidOperationException("No XAML was found at the location '" + path + "'.");
            }

            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.NavigationUri = source;
            return page;
        }
    }
}
