/*
 * Holds the application's display name as a compile-time constant for the UI.
 */
namespace Veldenor.MyPersonalAssistant.UI
{
    public static class AppConstants
    {
        public const string APP_NAME = "my personal assistant";
    }
}
