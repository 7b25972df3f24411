/*
 * Tabbed page exposing a settable Parameters list for IContent; the list starts null.
 */
using System.Collections.Generic;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public class HHTabbedPage : TabbedPage, IContent
    {

        public List<IParameter> Parameters { get; set; }

        public HHTabbedPage()
        {
        }
    }
}
