namespace Veldenor.Infra.UILogic.Services
{
    public class RuntimeDataProvider : IRuntimeDataProvider
    {
        public bool IsDebug
        {
            get
            {
                bool isDebug = false;
                #if DEBUG
                    isDebug = true;
                #endif

                return isDebug;

            }
        }

        public bool IsRelease
        {
            get { return !IsDebug; }
        }
    }


}
