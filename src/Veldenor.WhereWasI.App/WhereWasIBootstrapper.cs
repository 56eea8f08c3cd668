/*
 * Concrete bootstrapper that inherits the shared UI base and returns a fixed constant string as
 * its Flurry key.
 */
using Veldenor.WhereWasI.UI;

namespace Veldenor.WhereWasI.App
{
    public class WhereWasIBootstrapper : WhereWasIBootstrapperBase 
    {
        protected override string FlurryApiKeyValue
        {
            get
            {
                return "YOUR_FLURRY_API_KEY";
            }
        }
    }
}
