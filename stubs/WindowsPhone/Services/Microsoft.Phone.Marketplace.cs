// Stand-in for the phone's marketplace licence: the installed app is a trial. Only a test's own
// call changes that (TestIsTrial); no host command, setting or environment variable does.
namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        public static bool TestIsTrial { get; set; } = true;

        public bool IsTrial()
        {
            return TestIsTrial;
        }
    }
}
