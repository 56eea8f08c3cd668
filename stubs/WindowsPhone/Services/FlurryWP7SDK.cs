// Stand-in for the Flurry analytics SDK of the phone: every call is recorded and printed
// (PhoneHost.Report); nothing is sent.
using System;
using WindowsPhone.Host;

namespace FlurryWP7SDK
{
    public static class Api
    {
        public static void StartSession(string apiKey)
        {
            PhoneHost.Report("Flurry StartSession " + apiKey);
        }

        public static void SetVersion(string version)
        {
            PhoneHost.Report("Flurry SetVersion " + version);
        }

        public static void LogEvent(string eventName)
        {
            PhoneHost.Report("Flurry LogEvent " + eventName);
        }

        public static void LogError(string message, Exception exception)
        {
            PhoneHost.Report("Flurry LogError " + message + ": " + (exception == null ? "" : exception.GetType().Name + " " + exception.Message));
        }
    }
}
