/*
 * Loads a shipment's header fields for editing. The constructor sets ShipmentNumber, which is
 * bound to the shpnum query parameter, then waits on GetShpInfo for the response. If the response
 * has errors, the first one is parsed into ErrorMessage. Otherwise the matching shipment is picked
 * out and its vendor, unit reference and destination are copied into bound properties.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr;
using Newtonsoft.Json;
using Brironix.LumberTrack.Picking.Model.JSON.RootAutoTag;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Sales/Shipment")]
    public class PickingGetShpInfoEditHdrViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned first in the constructor, before GetShpInfo makes the request.
        /// </summary>
        [QueryString("shpnum")]
        public int ShipmentNumber { get; set; }
        private string vendor;

        public string Vendor
        {
            get => vendor;

            set
            {
                if (vendor != value)
                {
                    vendor = value;
                    OnPropertyChanged(nameof(Vendor));

                }
            }
        }

        private string unit;
        public string UnitRef
        {
            get => unit;
            set
            {
                if (unit != value)
                {
                    unit = value;
                    OnPropertyChanged(nameof(UnitRef));

                }
            }
        }
        public string ErrorMessage { get; set; }

        public Shipment Shp { get; set; }

        public string DestLoc { get; set; }

        /// <summary>
        /// Starts as an empty object and is replaced by the response in the constructor.
        /// </summary>
        RootShipmentEditHdrInfo RootEditShpHdr = new RootShipmentEditHdrInfo();

        public PickingGetShpInfoEditHdrViewModel(int shpNum)
        {
            ShipmentNumber = shpNum;

            // .Result waits synchronously, so the constructor returns only after the request has
            // finished.
            RootEditShpHdr = GetShpInfo().Result;
            // errors?.Count is null when the list is missing, and null > 0 is false, so the else
            // branch runs.
            if (RootEditShpHdr.errors?.Count > 0) //There is an error
            {
                var e = new Error();
                e = JsonConvert.DeserializeObject<Error>(RootEditShpHdr.errors[0].ToString());
                ErrorMessage = e._errorMsg;
            }
            else
            {
                // The response may list several shipments; only the one whose shpNum equals the
                // requested number is used.
                Shp = RootEditShpHdr.Shipments.Shipment.Where(x => x.shpNum == shpNum).FirstOrDefault();
                Vendor = Shp.vendor;
                UnitRef = Shp.unitRef;
                DestLoc = Shp.destLoc;
            }

        }

        public async Task<RootShipmentEditHdrInfo> GetShpInfo()
        {
            return await Task.Run(async () =>
            {
                RootShipmentEditHdrInfo root = new RootShipmentEditHdrInfo();
                // The request is disposed as soon as the response has been read.
                using (HttpRequest request = new HttpRequest(Uri))
                {
                    root = await request.GetAsync<RootShipmentEditHdrInfo>();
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
