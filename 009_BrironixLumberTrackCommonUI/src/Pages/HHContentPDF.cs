/*
 * Declares an empty Xamarin.Forms content page that also implements IContentPDF.
 */
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public class HHContentPDF : ContentPage, IContentPDF
    {
        public HHContentPDF()
        {
        }
    }
}
