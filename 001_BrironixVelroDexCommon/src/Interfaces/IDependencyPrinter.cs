using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    /// <summary>
    /// Implement this to get the printing function in XF to your platform specific region.
    /// </summary>
    public interface IDependencyPrinter
    {
        /// <summary>
        /// The callbacks report print, cancel or failure, and the returned job can cancel or
        /// restart the print.
        /// </summary>
        IPrintJob Print(WebView webView, Action onPrint, Action onCancel, Action onFail);
    }
}
