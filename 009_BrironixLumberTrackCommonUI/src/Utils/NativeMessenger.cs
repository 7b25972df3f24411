/*
 * Passes a message and its replace flag to the IDependencyMessage service resolved by
 * DependencyService, which shows it.
 */
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public class NativeMessenger
    {
        public void CallNativeMessage(string message, bool replaceIfExists = false)
          => DependencyService.Get<IDependencyMessage>().Show(message, replaceIfExists);
    }
}
