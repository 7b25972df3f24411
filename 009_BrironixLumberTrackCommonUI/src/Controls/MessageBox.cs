/*
 * Shows alerts, action sheets and toasts from any thread and returns tasks. Dialog methods queue
 * the UI call on the main thread, then block a pool thread on a TaskCompletionSource that the
 * dialog completes, so the task ends only once the user answers. Toasts and alerts choose between
 * a native toast and the app's own message display, using forceToast and the session's ErrorStop
 * flag.
 */
using System;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public static class MessageBox
    {
        /// <summary>
        /// Shared by the button Show; a null or empty second label gives a one-button alert.
        /// </summary>
        private static Task<bool> DisplayAlert(string message, string title, string buttonOption1, string buttonOption2, Page page = null)
        {
            var completionSource = new TaskCompletionSource<bool>();
            var task = completionSource.Task;

            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // With no page given, the application's main page hosts the dialog.
                    page = page ?? Xamarin.Forms.Application.Current.MainPage;
                    if (string.IsNullOrEmpty(buttonOption2))
                    {
                        await page.DisplayAlert(title, message, buttonOption1);
                        // A one-button alert has no choice to report, so it always yields false.
                        completionSource.TrySetResult(false);
                        return;
                    }

                    // True when the first button (OK or Yes) is pressed, false for the second.
                    var result = await page.DisplayAlert(title, message, buttonOption1, buttonOption2);
                    completionSource.TrySetResult(result);
                });

                // Waiting here blocks a pool thread rather than the caller, leaving the main
                // thread free to run the queued dialog that sets the result.
                return task.Result;
            });
        }
            
        public static Task<bool> Show(string message, string title, MessageBoxButtons button, Page page = null)
        {
            return Task.Run(async () =>
            {
                if (button == MessageBoxButtons.OKCancel)
                    return await DisplayAlert(message, title, "OK", "Cancel", page);
                // Any other enum value becomes a single button labelled with its name from
                // ToString(), so the result is always false.
                if (button != MessageBoxButtons.YesNo)
                    return await DisplayAlert(message, title, button.ToString(), null, page);
                else
                    return await DisplayAlert(message, title, "Yes", "No", page);

            });
        }

        public static Task<string> Show(Page page, string message, bool useCancel, bool useDestruction, params string[] options)
        {
            var completionSource = new TaskCompletionSource<string>();
            var task = completionSource.Task;

            return Task.Run(() => {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = string.Empty;
                    // Returns the text the platform reports for the chosen entry; the destructive
                    // button is always null here.
                    result = await page.DisplayActionSheet(message,
                                               useCancel ? "Cancel" : null,
                                               null,
                                               options);

                    completionSource.TrySetResult(result);
                });

                return task.Result;
            });
        }

        public static Task<string> Show(string message, bool useCancel, bool useDestruction, params string[] options)
        {
            return Show(Xamarin.Forms.Application.Current.MainPage, message, useCancel, useDestruction, options);
        }

        public static async Task<bool> Show(Exception exception, string title, MessageBoxButtons button)
        {
            return await Show(exception.GetExceptionMessage(), title, button);
        }

        /// <summary>
        /// With forceToast true the task ends once the toast is queued on the main thread, not when
        /// it is shown; otherwise Alert runs without the error sound.
        /// </summary>
        public static Task Show(string message, bool replaceIfExists = false, bool forceToast = true)
        {
            if (forceToast)
            {
                return Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var notif = new UI.Utils.NativeMessenger();
                        notif.CallNativeMessage(message, replaceIfExists);
                    });
                });
            }

            return Alert(message, forceToast, replaceIfExists, playErrorSound: false);
        }
            
        public static Task Alert(string message, bool forceToast = true, bool replaceIfExists = false, bool playErrorSound = true, bool playSuccessSound = false)
        {
            return Task.Run(async () =>
            {
                if (playSuccessSound)
                    SoundPlayer.PlaySuccess();
                else if (playErrorSound)
                    SoundPlayer.PlayError();

                var App = (ILumberTrackApp)Xamarin.Forms.Application.Current;
                // Only when the caller allows it and ErrorStop is set does the app show the
                // message itself, titled with the app name; otherwise a forced toast follows, so
                // Show and Alert never bounce back and forth.
                if (forceToast == false && App.Session.ErrorStop == true)
                {
                    App.ShowMessage(message, GetAppName());
                    return;
                }

                await Show(message, replaceIfExists, true);
            });
        }

        private static string GetAppName()
        {
            var App = (ILumberTrackApp)Xamarin.Forms.Application.Current;
            switch (App.SettingsType)
            {
                case ApplicationType.FiberTrack:
                    return "FiberTrack";
                case ApplicationType.Picking:
                    return "LumberTrack Picking";
                case ApplicationType.Tally:
                    return "LumberTrack Tally";
                default:
                    // Any other application type throws, which faults the task returned by Alert.
                    throw new NotImplementedException();
            }
        }
    }
}
