/*
 * Reads a shipment's loaded weight and weight unit from web/v1/Shipments and lets the user save a
 * changed outgoing weight. ShipmentNumber and Fields carry the shpnum and fields query values. The
 * request itself goes to Uri, which this class does not set. The constructor blocks until the load
 * finishes, then fills WeightOut and WeightUnit from the first returned shipment. It also keeps a
 * post-data Shipment that SetWeight later sends. That Shipment exists only after an error-free
 * load, so SetWeight depends on one.
 */
using Brironix.LumberTrack.Picking.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using HttpRequest = Brironix.LumberTrack.Common.Utils.HttpRequest;
using Brironix.LumberTrack.Common.Utils;


namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments")]
    public class ShipmentWeightViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the shipment number and weight posted by SetWeight, and is created only when the
        /// load returned no errors.
        /// </summary>
        private Model.JSON.PostData.ShipmentWeight.Shipment Shipment;

        private Model.JSON.ShipmentWeight.RootShipmentWeight RootShpWeight { get; set; }

        private string shp;
        [QueryString("shpnum")]
        public string ShipmentNumber
        {
            get { return shp; }
            set
            {
                if (shp != value)
                {
                    shp = value;
                    OnPropertyChanged("ShipmentNumber");
                }
            }
        }

        [QueryString("fields")]
        public string Fields { get; set; }

        private double weightout;
        public double WeightOut
        {
            get
            {
                return weightout;
            }
            set
            {
                if (weightout != value)
                {
                    weightout = value;
                    OnPropertyChanged("WeightOut");
                }
            }
        }

        private string weightunit;
        public string WeightUnit
        {
            get
            {
                return weightunit;
            }
            set
            {
                if (weightunit != value)
                {
                    weightunit = value;
                    OnPropertyChanged("WeightUnit");
                }
            }
        }

        public string Title { get; set; }
        public string SaveResultMessage { get; set; }
        public bool IsSaved { get; set; }

        public string RootMessage { get; set; }
        public bool HasErrors { get; set; }

        public ShipmentWeightViewModel(string shpNum)
        {
            Title = "Shipment Weight";
            ShipmentNumber = shpNum;
            // Asks for the three values that the constructor reads back: shpnum, actualldweight
            // and weightUnit.
            Fields = "shpnum,actualldweight,weightUnit";

            // Blocks on .Result. GetItems runs its await inside Task.Run, so the continuation does
            // not need the calling thread to be free.
            RootShpWeight = GetItems().Result;

            // With an empty errors list the first shipment is used. Otherwise only the first
            // error's message is kept, and WeightOut and WeightUnit stay at their defaults.
            if (RootShpWeight.errors.Count == 0)
            {
                WeightOut = RootShpWeight.Shipments.Shipment.FirstOrDefault().actualldweight;
                WeightUnit = RootShpWeight.Shipments.Shipment.FirstOrDefault().weightUnit;
                Shipment = new Model.JSON.PostData.ShipmentWeight.Shipment();
                Shipment.actualldweight = RootShpWeight.Shipments.Shipment.FirstOrDefault().actualldweight;
                Shipment.shpnum = RootShpWeight.Shipments.Shipment.FirstOrDefault().shpnum;
            }
            else
            {
                RootMessage = RootShpWeight.errors[0]._errorMsg;
                HasErrors = true;
            }
        }

        private Task<Model.JSON.ShipmentWeight.RootShipmentWeight> GetItems()
        {
            return Task.Run<Model.JSON.ShipmentWeight.RootShipmentWeight>(async () =>
            {
                // The empty instance is replaced by whatever GetAsync returns.
                Model.JSON.ShipmentWeight.RootShipmentWeight response = new Model.JSON.ShipmentWeight.RootShipmentWeight();

                using (var request = new HttpRequest(Uri))
                {
                    response = await request.GetAsync<Model.JSON.ShipmentWeight.RootShipmentWeight>();
                }
                return response;
            });
        }

        /// <summary>
        /// Copies the current WeightOut, which may have been edited through binding, into Shipment
        /// and hands it to SaveShipmentWeightViewModel. The save result is read straight after
        /// construction.
        /// </summary>
        public void SetWeight()
        {
            Shipment.actualldweight = WeightOut;

            SaveShipmentWeightViewModel saveShpWeight = new SaveShipmentWeightViewModel(Shipment);

            SaveResultMessage = saveShpWeight.ResultMessage;
            // IsSaved is true exactly when the save response carries no errors, whatever
            // SaveResultMessage says.
            if (saveShpWeight.RootSaveWeight.errors.Count > 0) IsSaved = false;
            else
                IsSaved = true;

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
