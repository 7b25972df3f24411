/*
 * Configures tag-category queries for offline use. It passes the code master and a null edit model
 * to the base, and it supplies a CounterStatusBar as the status bar view model.
 */
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Brironix.LumberTrack.Common.UI.Objects;

namespace Brironix.LumberTrack.Picking.Model
{
    public class QueryTagCategoriesConfigOfflineClass : QueryTagCategoriesConfig
    {
        internal QueryTagCategoriesConfigOfflineClass(string codeMaster, TagCategories editModel)
            : base(codeMaster, null)
        {
        }

        // Select the status bar viewmodel
        protected override HHStatusBarContentPageViewModel GetControlTemplate()
        {
            // The instance is stored in the inherited statusBar field and also returned, so base
            // code reading the field sees this same bar.
            statusBar = new CounterStatusBar();
            return statusBar;
        }
    }
}
