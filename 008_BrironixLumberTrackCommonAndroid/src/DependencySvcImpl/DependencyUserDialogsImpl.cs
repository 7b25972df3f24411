/*
 * Android IUserDialogs, registered with Xamarin DependencyService, that runs DisplayAlert on the
 * main thread against the current MainPage; the task finishes once the alert is dismissed.
 */
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.DependencySvcImpl.DependencyUserDialogsImpl))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
    public class DependencyUserDialogsImpl : IUserDialogs
    {
        public Task Alert(string message, string title, string okText) =>
            Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, okText));
    }
}
