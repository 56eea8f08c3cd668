/*
 * Adds an IsFirstTime flag to the shared location settings. The flag starts true on construction
 * and is registered with the base class in OnInit, alongside the inherited properties.
 */
using System.Linq.Expressions;
using Veldenor.Infra.UI.Models;

namespace Veldenor.WhereWasI.UI.Models
{
    public class WhereWasISettings : LocationSettingsBase
    {
        public WhereWasISettings()
        {
            IsFirstTime = true;
        }

        public bool IsFirstTime
        {
            get { return GetValue(() => IsFirstTime); }
            set { SetValue(() => IsFirstTime, value); }
        }

        protected override void OnInit()
        {
            base.OnInit();

            InitProperty(() => IsFirstTime);
        }
    }
}
