/*
 * Fetches a shipment's status fields. The constructor sets the shipment number and a fixed
 * comma-separated field list, both bound to query-string parameters, then waits for GetStatusInfo.
 * A null result keeps the empty RootStatus. The first error's message, if there is one, is stored
 * in statusMessage.
 */
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus;
using System;
using System.Net;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments")]
    public class PickingGetShpStatusViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        [QueryString("shpnum")]
        public int ShipmentNumber { get; set; }
        [QueryString("fields")]
        public string Fields { get; set; }
        public string statusMessage { get; set; }

        public RootGetShipmentStatus RootStatus = new RootGetShipmentStatus();

        public PickingGetShpStatusViewModel(int shipment)
        {

            ShipmentNumber = shipment;
            // Limits the response to the shipment number, its status and four dates.
            Fields = "shpNum,shpStatus,shipDate,pickedDate,readyDate,arrDate";
            // The ?? keeps the preallocated empty object, so RootStatus is not null after this
            // line.
            RootStatus = GetStatusInfo().Result ?? RootStatus;
            // The errors list may be missing, so it is checked for null before Count.
            if (RootStatus.errors != null && RootStatus.errors.Count > 0)
            {
                statusMessage = RootStatus.errors[0]._errorMsg;
            }
        }

        public async Task<RootGetShipmentStatus> GetStatusInfo()
        {
            return await Task.Run(async () =>
            {
                RootGetShipmentStatus root = new RootGetShipmentStatus();
                string url = Uri.ToString();
                
                // The Uri text goes through WebUtility.UrlDecode before the request is built,
                // which turns percent-escapes such as %2C back into plain characters.
                using (HttpRequest request = new HttpRequest(WebUtility.UrlDecode(url)))
                {
                    root = await request.GetAsync<RootGetShipmentStatus>();
                }
                return root;
            });
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }
    }

}
