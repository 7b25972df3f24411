/*
 * Prints a Xamarin.Forms WebView's content through Android's PrintManager and returns a handle to
 * the job. The wrapper starts a background task that polls the native job until it completes,
 * fails or is cancelled, then calls the matching callback once. Callbacks therefore run off the UI
 * thread. Cancel and Restart pass straight to the native job.
 */
using System;
using Android.Webkit;
using Android.Print;
using Brironix.VelroDex.Common.Interfaces;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.Common.Android.DependencyServiceImpl.DependencyPrinterImpl))]
namespace Brironix.VelroDex.Common.Android.DependencyServiceImpl
{
    public class DependencyPrinterImpl : IDependencyPrinter
    {
        /// <summary>
        /// Prints the page shown in the Forms WebView through the system print service.
        /// </summary>
        public IPrintJob Print(Xamarin.Forms.WebView webView, Action onPrint, Action onCancel, Action onFail)
        {
            // The WebView must already have an Android WebViewRenderer; its Control is the native
            // view whose content is printed.
            var nativeWebView = (WebView)((Xamarin.Forms.Platform.Android.WebViewRenderer)Xamarin.Forms.Platform.Android.Platform.GetRenderer(webView)).Control;
            var printManager = (PrintManager)Xamarin.Forms.Forms.Context.GetSystemService(global::Android.Content.Context.PrintService);
            // The same name labels the job and the document adapter; null attributes leave the
            // print settings to the system dialog.
            var printJob = printManager.Print("VelroDex Document", nativeWebView.CreatePrintDocumentAdapter("VelroDex Document"), null);
            return PrintAndroidWrapper.CreatePrintJob(printJob, onPrint, onCancel, onFail);
        }

        private class PrintAndroidWrapper : IPrintJob
        {
            private PrintJob printJob;
            private PrintAndroidWrapper(PrintJob printJob, Action onPrint, Action onCancel, Action onFail)
            {
                this.printJob = printJob;

                Task.Run(() =>
                {
                    var completion = new TaskCompletionSource<bool>();
                    Task.Run(() =>
                    {
                        // Polls with no delay and leaves only on one of the three end states.
                        // Completed is checked before failed, and failed before cancelled.
                        while (true)
                        {
                            if (printJob.IsCompleted)
                            {
                                completion.SetResult(true);
                                // The result is set before the callback runs, so a callback that
                                // throws does not leave the completion source unset.
                                onPrint?.Invoke();
                                break;
                            }
                            else if (printJob.IsFailed)
                            {
                                completion.SetResult(false);
                                onFail?.Invoke();
                                break;
                            }
                            else if (printJob.IsCancelled)
                            {
                                completion.SetCanceled();
                                onCancel?.Invoke();
                                break;
                            }
                        }
                    });
                    return completion.Task;
                });
            }

            public static IPrintJob CreatePrintJob(PrintJob printJob, Action onPrint, Action onCancel, Action onFail)
            {
                return new PrintAndroidWrapper(printJob, onPrint, onCancel, onFail);
            }
            public void Cancel()
            {
                printJob.Cancel();
            }

            public void Restart()
            {
                printJob.Restart();
            }
        }
    }
}
