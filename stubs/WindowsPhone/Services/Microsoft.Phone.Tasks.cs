// Stand-in for the phone's launchers: Show records and prints what was launched, with its values
// (PhoneHost.Report); nothing else is started.
using WindowsPhone.Host;

namespace Microsoft.Phone.Tasks
{
    public sealed class PhoneCallTask
    {
        public string DisplayName { get; set; }

        public string PhoneNumber { get; set; }

        public void Show()
        {
            PhoneHost.Report("launched PhoneCallTask DisplayName=" + DisplayName + " PhoneNumber=" + PhoneNumber);
        }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show()
        {
            PhoneHost.Report("launched MarketplaceReviewTask");
        }
    }

    public sealed class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show()
        {
            PhoneHost.Report("launched MarketplaceDetailTask ContentIdentifier=" + ContentIdentifier);
        }
    }

    public sealed class EmailComposeTask
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            PhoneHost.Report("launched EmailComposeTask To=" + To + " Subject=" + Subject + " Body=" + Body);
        }
    }
}
