/*
 * Holds the saved recipient address as a property that raises change notifications, registered in
 * OnInit through the base class's expression-based accessors.
 */
using System.Linq.Expressions;
using Veldenor.Infra.DM;

namespace Veldenor.PhotoSend.UI.Model
{
    public class PhotoSendSettings:NotifyingObject
    {
        public string ToEmailAddress
        {
            get { return GetValue(() => ToEmailAddress); }
            set { SetValue(() => ToEmailAddress, value); }
        }

        protected override void OnInit()
        {
            InitProperty(() => ToEmailAddress);
        }
    }
}
