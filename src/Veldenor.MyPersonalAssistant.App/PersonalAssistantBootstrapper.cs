/*
 * Supplies the Flurry API key to the inherited bootstrapper; everything else comes from
 * PersonalAssistantBootstrapperBase.
 */
using Veldenor.MyPersonalAssistant.UI;

namespace Veldenor.MyPersonalAssistant.App
{
    public class PersonalAssistantBootstrapper : PersonalAssistantBootstrapperBase
    {
        protected override string FlurryApiKeyValue
        {
            get { return "YOUR_FLURRY_API_KEY"; }
        }
    }
}
