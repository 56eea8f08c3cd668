/*
 * Loads and saves one settings object of type TSettings, hiding where it is stored.
 */
namespace Veldenor.Infra.UILogic.Services
{
    public interface ISettingsProvider<TSettings>
    {
        TSettings LoadSettings();
        void SaveSettings(TSettings settings);        
    }
}
