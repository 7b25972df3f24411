using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Helper
{
    /// <summary>
    /// A short notice shown as the app's toast; ShowAsync completes once the given milliseconds have passed.
    /// </summary>
    public class NotificationPanel
    {
        private readonly string message;
        private readonly int duration;

        public NotificationPanel(string message, int duration)
        {
            this.message = message;
            this.duration = duration;
        }

        public async Task ShowAsync()
        {
            await Device.InvokeOnMainThreadAsync(() => MessageBox.Show(message, true, true));
            await Task.Delay(duration);
        }
    }
}
