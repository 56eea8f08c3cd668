// Stand-in for the phone part of Caliburn.Micro (not served): the navigation service, URIs built
// for a view model, and the frame adapter that binds each page to its view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Caliburn.Micro
{
    public interface INavigationService
    {
        bool Navigate(Uri source);
        void StopLoading();
        void GoBack();
        void GoForward();
        Uri Source { get; set; }
        bool CanGoBack { get; }
        bool CanGoForward { get; }
        Uri CurrentSource { get; }
        object CurrentContent { get; }
        event NavigatedEventHandler Navigated;
        event NavigatingCancelEventHandler Navigating;
        event NavigationFailedEventHandler NavigationFailed;
        event NavigationStoppedEventHandler NavigationStopped;
        event FragmentNavigationEventHandler FragmentNavigation;
    }

    /// <summary>
    /// The assemblies searched for views and view models.
    /// </summary>
    public static class AssemblySource
    {
        public static readonly List<Assembly> Instance = new List<Assembly>();
    }

    /// <summary>
    /// Caliburn's naming convention: Some.ViewModels.XViewModel is shown by Some.Views.XView.
    /// </summary>
    public static class ViewLocator
    {
        public static Type LocateTypeForModelType(Type modelType)
        {
            var viewName = modelType.FullName.Replace(".ViewModels.", ".Views.");
            viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            return FindType(modelType.Assembly, viewName);
        }

        public static Type LocateModelTypeForView(Type viewType)
        {
            return FindType(viewType.Assembly, viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model");
        }

        private static Type FindType(Assembly first, string fullName)
        {
            return new[] { first }.Concat(AssemblySource.Instance)
                .Select(x => x.GetType(fullName))
                .FirstOrDefault(x => x != null);
        }
    }

    public class UriBuilder<TViewModel>
    {
        private readonly List<KeyValuePair<string, string>> _queryString = new List<KeyValuePair<string, string>>();
        private INavigationService _navigationService;

        public UriBuilder<TViewModel> WithParam<TValue>(Expression<Func<TViewModel, TValue>> property, TValue value)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            _queryString.Add(new KeyValuePair<string, string>(name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
            return this;
        }

        public UriBuilder<TViewModel> AttachTo(INavigationService navigationService)
        {
            _navigationService = navigationService;
            return this;
        }

        public void Navigate()
        {
            // There is no check that AttachTo was called; Caliburn's builder throws an
            // InvalidOperationException asking for AttachTo first, where this stub gives a
            // NullReferenceException.
            _navigationService.Navigate(BuildUri());
        }

        /// <summary>
        /// "/{assembly};component/{folders}/{View}.xaml?Name=value"; the view must exist.
        /// </summary>
        public Uri BuildUri()
        {
            var viewType = ViewLocator.LocateTypeForModelType(typeof(TViewModel));
            if (viewType == null)
            {
                throw new InvalidOperationException("No view was found for " + typeof(TViewModel).FullName + ".");
            }

            var assemblyName = viewType.Assembly.GetName().Name;
            var path = viewType.FullName.StartsWith(assemblyName + ".")
                ? viewType.FullName.Substring(assemblyName.Length + 1)
                : viewType.FullName;
            var uri = "/" + assemblyName + ";component/" + path.Replace('.', '/') + ".xaml";
            if (_queryString.Count > 0)
            {
                uri += "?" + string.Join("&", _queryString.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value ?? string.Empty)));
            }

            return new Uri(uri, UriKind.Relative);
        }
    }

    public static class NavigationExtensions
    {
        public static UriBuilder<TViewModel> UriFor<TViewModel>(this INavigationService navigationService)
        {
            return new UriBuilder<TViewModel>().AttachTo(navigationService);
        }
    }

    public static class TaskExtensions
    {
        /// <summary>
        /// Creates the launcher, lets the caller configure it and shows it.
        /// </summary>
        public static void RequestTask<TTask>(this IEventAggregator events, Action<TTask> configure = null)
            where TTask : new()
        {
            var task = new TTask();
            if (configure != null)
            {
                configure(task);
            }

            // The event aggregator is ignored and the task's Show is called at once; in Caliburn
            // the request is published on the aggregator and shown by its task controller.
            typeof(TTask).GetMethod("Show").Invoke(task, null);
        }
    }

    /// <summary>
    /// The navigation service over the phone frame: each new page gets its view model from the
    /// container by naming convention, with the query-string values set on its properties; the page
    /// left is deactivated (closed when going back) and the page shown is activated.
    /// </summary>
    public class FrameAdapter : INavigationService
    {
        private readonly PhoneApplicationFrame _frame;

        public FrameAdapter(PhoneApplicationFrame frame)
        {
            _frame = frame;
            _frame.Navigating += OnNavigating;
            _frame.Navigated += OnNavigated;
            PhoneApplicationService.Current.Deactivated += (s, e) => Deactivate(CurrentViewModel, false);
            PhoneApplicationService.Current.Activated += (s, e) => Activate(CurrentViewModel);
        }

        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;
        public event NavigationFailedEventHandler NavigationFailed;
        public event NavigationStoppedEventHandler NavigationStopped;
        public event FragmentNavigationEventHandler FragmentNavigation;

        public object CurrentViewModel
        {
            get { return _frame.CurrentPage != null ? _frame.CurrentPage.DataContext : null; }
        }

        public bool Navigate(Uri source)
        {
            return _frame.Navigate(source);
        }

        public void GoBack()
        {
            _frame.GoBack();
        }

        /// <summary>
        /// Does nothing here; Caliburn's adapter passes this on to the frame's StopLoading.
        /// </summary>
        public void StopLoading()
        {
        }

        public void GoForward()
        {
            throw new NotSupportedException();
        }

        public Uri Source
        {
            get { return _frame.CurrentSource; }
            set { _frame.Navigate(value); }
        }

        public bool CanGoBack
        {
            get { return _frame.CanGoBack; }
        }

        public bool CanGoForward
        {
            get { return false; }
        }

        public Uri CurrentSource
        {
            get { return _frame.CurrentSource; }
        }

        public object CurrentContent
        {
            get { return _frame.Content; }
        }

        private void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            // There is no IGuardClose check here: Caliburn's adapter asks a guarding view model
            // whether it can close and may cancel the navigation, while this stub always
            // deactivates the page being left.
            Deactivate(CurrentViewModel, e.NavigationMode == NavigationMode.Back);
            if (Navigating != null) Navigating(this, e);
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            var page = (FrameworkElement)e.Content;
            if (page.DataContext == null)
            {
                var modelType = ViewLocator.LocateModelTypeForView(page.GetType());
                var viewModel = IoC.GetInstance(modelType, null);
                InjectQueryString(viewModel, e.Uri);
                page.DataContext = viewModel;
            }

            Activate(page.DataContext);
            if (Navigated != null) Navigated(this, e);
        }

        private static void InjectQueryString(object viewModel, Uri uri)
        {
            var parts = uri.OriginalString.Split(new[] { '?' }, 2);
            if (parts.Length < 2)
            {
                return;
            }

            foreach (var pair in parts[1].Split('&'))
            {
                var nameValue = pair.Split(new[] { '=' }, 2);
                var property = viewModel.GetType().GetProperty(nameValue[0]);
                if (property != null && property.CanWrite)
                {
                    var value = Uri.UnescapeDataString(nameValue.Length > 1 ? nameValue[1] : string.Empty);
                    property.SetValue(viewModel, Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// A conductor shown in a pivot gets the pivot's first item activated.
        /// </summary>
        private static void Activate(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            ScreenExtensions.TryActivateAsync(viewModel).GetAwaiter().GetResult();
            var conductor = viewModel as IConductor;
            var parent = viewModel as IParent;
            var haveActiveItem = viewModel as IHaveActiveItem;
            if (conductor != null && parent != null && haveActiveItem != null && haveActiveItem.ActiveItem == null)
            {
                var first = parent.GetChildren().Cast<object>().FirstOrDefault();
                if (first != null)
                {
                    conductor.ActivateItemAsync(first, CancellationToken.None).GetAwaiter().GetResult();
                }
            }
        }

        private static void Deactivate(object viewModel, bool close)
        {
            if (viewModel != null)
            {
                ScreenExtensions.TryDeactivateAsync(viewModel, close).GetAwaiter().GetResult();
            }
        }
    }
}
