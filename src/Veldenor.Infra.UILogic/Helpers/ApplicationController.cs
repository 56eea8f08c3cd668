/*
 * Maps view-type keys to page URIs and navigates the phone's root frame to them, using one lazily
 * created shared instance. A key must be registered before NavigateTo can use it, and NavigateBack
 * moves the frame back through its own history. Both navigation methods cast
 * Application.Current.RootVisual to PhoneApplicationFrame, so the root visual must be one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;

namespace Veldenor.Infra.UILogic.Helpers
{
    internal class ApplicationController
    {
        static ApplicationController _instance;

        private ApplicationController()
        {
            _views = new Dictionary<string, Uri>();
        }

        public static ApplicationController Default
        {
            // The instance is created on the first read of Default and reused after that; the
            // private constructor stops other code from creating a second one.
            get { return _instance ?? (_instance = new ApplicationController()); }
        }

        private IDictionary<string, Uri> _views;

        public void Register(string viewType, Uri address)
        {
            // Uses indexer assignment, so registering a key that already exists replaces its URI
            // instead of throwing.
            _views[viewType] = address;
        }

        public void UnRegister(string viewType)
        {
            if (_views.ContainsKey(viewType))
            {
                _views.Remove(viewType);
            }
        }

        public void NavigateTo(string viewType)
        {
            // A key that was never registered is ignored, with no navigation and no exception.
            if (_views.ContainsKey(viewType))
            {
                var uri = _views[viewType];
                var rootPhoneFrame = (PhoneApplicationFrame)Application.Current.RootVisual;
                rootPhoneFrame.Navigate(uri);
            }
            
        }

        public void NavigateBack()
        {
            var rootPhoneFrame = (PhoneApplicationFrame)Application.Current.RootVisual;
            // With an empty back stack the call does nothing.
            if (rootPhoneFrame.CanGoBack)
            {
                rootPhoneFrame.GoBack();
                return;
            }
            
        }
    }
}
