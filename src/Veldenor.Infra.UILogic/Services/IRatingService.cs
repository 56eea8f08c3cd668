/*
 * Contract for starting the rating reminder logic and for sending the user to rate the app.
 */
namespace Veldenor.Infra.UILogic.Services
{
    public interface IRatingService
    {
        void Initialize();

        void RateApp();
    }
}
