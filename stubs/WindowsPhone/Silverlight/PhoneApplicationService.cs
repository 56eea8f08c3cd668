// Stand-in for the phone's application lifetime service: the host raises the lifetime events, and
// State lives as long as the app's process, as through a fast app switch.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        private static PhoneApplicationService _current;

        public PhoneApplicationService()
        {
            State = new Dictionary<string, object>();
            _current = this;
        }

        public static PhoneApplicationService Current
        {
            get { return _current ?? new PhoneApplicationService(); }
        }

        public IDictionary<string, object> State { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>
        /// The Raise methods belong to this stub, for the host. On the phone no such public methods
        /// exist, and the platform raises these events itself.
        /// </summary>
        public void RaiseLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        public void RaiseActivated()
        {
            if (Activated != null) Activated(this, new ActivatedEventArgs());
        }

        public void RaiseDeactivated()
        {
            if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs());
        }

        public void RaiseClosing()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }
    }
}
