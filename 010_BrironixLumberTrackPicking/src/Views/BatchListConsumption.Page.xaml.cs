/*
 * Shows a list of work order tags in a Xamarin.Forms page with a status bar. The constructor sets
 * the list's cell layout, reads the send-file setting, caches the app and session, and binds a new
 * view model. Each appearance replaces that view model again. The consumption button opens the
 * add-consumption page for the current tag.
 */
using System;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchListConsumption : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        Picking.ViewModel.BatchListConsumptionViewModel consViewModel;
        Common.ORM.WorkOrderTagsCust woTag;
        string location;
        Picking.Model.Session session;
        Common.Interfaces.ILumberTrackApp currentApp;
        string sendConfig;
        bool successValidate = true;

        public BatchListConsumption()
        {
            InitializeComponent();
            // Each cell shows five label and bound-property pairs, such as "RWO #:" bound to
            // WONumber.
            TagList.ItemTemplate = new DataTemplate(() => Helpers.LabelPairsCell(("RWO #:", "WONumber"), ("ST:", "StVal"), ("Loc:", "Location"), ("TOTAL:", "TotalTags"), ("Prod. Date:", "StartedDate")));
            // Reading Result makes the constructor wait until the config task completes.
            sendConfig = DependencyService.Get<IDependencyCodesMasterActions>().IsSendFileConfig().Result;
            currentApp = (Common.Interfaces.ILumberTrackApp)Application.Current;
            session = (Picking.Model.Session)((App)Application.Current).Session;
            consViewModel = new Picking.ViewModel.BatchListConsumptionViewModel();
            BindingContext = consViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The bound data comes from a new instance each time the page is shown.
            consViewModel = new Picking.ViewModel.BatchListConsumptionViewModel();
            BindingContext = consViewModel;
        }

        void Purge_Clicked(object sender, EventArgs e)
        {
            Purge();
        }

        private async void btnConsumption_ClickedAsync(object sender, EventArgs e)
        {
            int WONum = 0;
            var location = string.Empty;
            var subLoc = string.Empty;
            // With no tag, the next page gets WO number "0" and an empty location and
            // sub-location.
            if (this.woTag != null)
            {
                WONum = this.woTag.WONumber;
                location = this.woTag.Location;
                subLoc = this.woTag.SubLoc;
            }

            await this.Navigation.PushAsync(new BatchAddConsumption(WONum.ToString(), location, subLoc, false));
        }
    }
}
