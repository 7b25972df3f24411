/*
 * Carries the result of an Android activity started for a result (request code, result code and
 * returned intent) together with a TaskCompletionSource through which a ConfirmationImage can be
 * handed to whoever awaits it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Brironix.VelroDex.Common.Objects;
using System.Threading.Tasks;

namespace Brironix.VelroDex.Common.Android
{
    public class ActivityResultArgs : EventArgs
    {
        public ActivityResultArgs(int requestCode, Result resultCode, Intent intent, TaskCompletionSource<ConfirmationImage> task)
        {
            RequestCode = requestCode;
            ResultCode = resultCode;
            Intent = intent;
            BackgroundTask = task;
        }

        public TaskCompletionSource<ConfirmationImage> BackgroundTask { get; private set; }

        public int RequestCode { get; private set; }

        public Result ResultCode { get; private set; }

        public Intent Intent { get; private set; }
    }
}
