// Stand-in for Mono.Android's Android.Print (PrintManager, PrintJob) and WebView.CreatePrintDocumentAdapter that 002's DependencyPrinterImpl calls.
// This device has no print service: every job it is given ends failed; Restart queues it again and it fails again.
namespace Android.Print
{
    public class PrintAttributes : Java.Lang.Object { }
    public class PrintDocumentAdapter : Java.Lang.Object { internal PrintDocumentAdapter() { } }
    public class PrintManager : Java.Lang.Object
    {
        internal PrintManager() { }
        public PrintJob Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes) => new PrintJob();
    }
    public class PrintJob : Java.Lang.Object
    {
        bool cancelled;
        internal PrintJob() { }
        public bool IsCompleted => false;
        public bool IsFailed => !cancelled;
        public bool IsCancelled => cancelled;
        public void Cancel() => cancelled = true;
        public void Restart() => cancelled = false;
    }
}

namespace Android.Content
{
    public abstract partial class Context { public const string PrintService = "print"; }
}

namespace Android.Webkit
{
    public partial class WebView { public Android.Print.PrintDocumentAdapter CreatePrintDocumentAdapter(string documentName) => new Android.Print.PrintDocumentAdapter(); }
}
