/*
 * Fetches the picking summary for one shipment from the server while the view model is being
 * constructed, and keeps the first server error, if any, as ResultMessage. The constructor stores
 * the shipment number, which is marked as the shpnum query-string value, before GetItems runs. It
 * then blocks on the returned task, so the object is fully loaded when construction finishes.
 */
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Utils;
using System;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.MobilePickingSummary;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/MobilePickingSummary")]
    public class MobilePickingSummaryViewModel : BaseViewModel, INotifyPropertyChanged
    {

        public RootPickingSummary RootPickingSummary { get; set; }

		[QueryString("shpnum")]
		public string ShipmentNumber { get; set; }

        public string OrdnumParam { get; set; }
        public string ResultMessage { get; set; }

        public MobilePickingSummaryViewModel(string shipmentNumber, string OrdNum)
        {
            ShipmentNumber = shipmentNumber;
            OrdnumParam = OrdNum;
            // .Result waits for the request to finish, and an exception thrown during the fetch
            // surfaces here wrapped in an AggregateException.
            RootPickingSummary = GetItems().Result;

            // Only the first error is reported, and a null or empty error list leaves
            // ResultMessage null.
            if (RootPickingSummary.errors != null && RootPickingSummary.errors.Count > 0)
            {
                ResultMessage = RootPickingSummary.errors[0]._errorMsg;
            }
        }

        private Task<RootPickingSummary> GetItems()
        {
			return Task.Run(async () => {

				RootPickingSummary pickingSummary = new RootPickingSummary();

				using var Api = new HttpRequest(Uri);

                    // A null response is replaced by the empty summary, so the constructor never
                    // receives a null RootPickingSummary.
                    pickingSummary = await Api.GetAsync<RootPickingSummary>() ?? pickingSummary;
                
				return pickingSummary;
			});
        }

		public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

	}
}
