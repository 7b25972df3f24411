/*
 * Shows alerts, prompts and toasts over whichever page is current, running every display call on
 * the main thread so any thread may call in. The message overloads all funnel into
 * DisplayCustomAlert with a title and cancel text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects.Enumerations;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.UI
{
    public static class Alert
    {
        /// <summary>
        /// Read on each call: prefers VelroDexApplication.CurrentPage and falls back to the
        /// application's main page.
        /// </summary>
        static Page Page => VelroDexApplication.CurrentPage ?? Xamarin.Forms.Application.Current?.MainPage;
        /// <summary>
        /// Completes with true when the accept button is chosen, false for cancel.
        /// </summary>
        public static Task<bool> DisplayAlertPrompt(string title, string message, string accept, string cancel) => Device.InvokeOnMainThreadAsync(() => Page.DisplayAlert(title, message, accept, cancel));
        public static Task DisplayCustomAlert(string title, string message, string cancel) => Device.InvokeOnMainThreadAsync(() => Page.DisplayAlert(title, message, cancel));
        public static Task DisplayCustomAlert(string message, string cancel) => DisplayCustomAlert(VelroDexApplication.Instance?.ApplicationName, message, cancel);
        /// <summary>
        /// Shows the inner exception's message when there is one, otherwise the exception's own.
        /// </summary>
        public static Task DisplayExceptionMessage(string title, Exception ex, string cancel) => DisplayCustomAlert(title, ex.InnerException?.Message ?? ex.Message, cancel);
        public static Task DisplayPermissionsMessage(IEnumerable<string> permissions, string cancel) => DisplayCustomAlert("Permissions required", "Please grant: " + string.Join(", ", permissions), cancel);
        /// <summary>
        /// With no IDependencyMessage registered, Get gives null, nothing is shown and the task
        /// still completes.
        /// </summary>
        public static Task DisplayToastMessage(string message, bool isLongTimeDuration = false, ToastType toastType = ToastType.Info)
            => Device.InvokeOnMainThreadAsync(() => DependencyService.Get<IDependencyMessage>()?.Show(message, isLongTimeDuration, toastType));
    }
}
