/*
 * Status-bar view model that uses the PFooter control as its template and writes a count into the
 * app's shared footer text.
 */
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class CounterStatusBar : HHStatusBarContentPageViewModel
    {
        /// <summary>
        /// Counter Status Bar
        /// </summary>
        public CounterStatusBar()
            : base()
        {
            this.Template = new ControlTemplate(typeof(PFooter));
        }

        /// <summary>
        /// UpdateFooter(3) shows "Count: 3", and calling it with no argument shows "Count: 0".
        /// </summary>
        public void UpdateFooter(int count=0)
        {
            ((App)Application.Current).FooterDataContext.Text = $"Count: {count}";
        }
    }
}
