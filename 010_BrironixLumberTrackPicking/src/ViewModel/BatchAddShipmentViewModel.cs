using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Ship
    /// </summary>
    public class BatchAddShipmentViewModel : INotifyPropertyChanged
	{
        /// <summary>
        /// Enabled
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Shipment # 
        /// </summary>
        public string ShipmentNumber { get; set; }

        /// <summary>
        /// Local database
        /// </summary>
        public ILocalBase LocalDB { get; set; }

        /// <summary>
        /// Order #
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// Gets or sets the shipment list.
        /// </summary>
        public List<Shipments> shipmentList { get; set; }

        /// <summary>
        /// MessageInsert
        /// </summary>
        public string MessageInsert { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// MessageUpdate
        /// </summary>
        public string MessageUpdate { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public BatchAddShipmentViewModel()
		{
            LocalDB = DependencyService.Get<ILocalBase>();
            Title = "Add Shipment";
            Enabled = true;
        }

        /// <summary>
        /// Validates if the record exists in the db
        /// </summary>
        /// <returns></returns>
        public bool ValidateRow()
        {
            bool retDb = true;

            Func<Shipments, bool> predicate = delegate (Shipments w)
            {
                return true;
            };
            shipmentList =  LocalDB.ExecuteQuery("LumberTrackPicking.db", predicate);

            // A duplicate is the same shipment and order pair, compared as text without leading
            // zeros, as a scan pads them. The same shipment number under another order is allowed.
            if (shipmentList.Any((Shipments x) => x.ShipmentNumber.ToString() == ShipmentNumber.TrimStart('0') && x.OrderNumber.ToString() == OrderNumber.TrimStart('0')))
            {
                retDb = false;
            }
            
            return retDb;
        }

        /// <summary>
        /// Insert a new shipment
        /// </summary>
        /// <returns></returns>
        public Task<bool> InsertShipment()
		{
            return Task.Run(() =>
            {
                if (ValidateRow())
                {
                    string str = "Insert into Shipments (ShipmentNumber, OrderNumber, Status) Values (";
                    // New shipments always start with status 'W'.
                    str = str + "?, ?,'W')";

                    LocalDB.ExecuteSQL("LumberTrackPicking.db", str, new object[] { ShipmentNumber.ToString(), OrderNumber.ToString() });

                    // The message is built before ClearValues empties both numbers.
                    MessageInsert = "Shipment #: " + ShipmentNumber.ToString() + " successfully added.";
                    ClearValues();
                    return true;
                }
                else
                {
                    MessageInsert = "Shipment #: " + ShipmentNumber.ToString() + " already exists for Order #:" + OrderNumber.ToString() + ".";
                    return false;
                }
            });
		}

        /// <summary>
        /// Update Shipment Order
        /// </summary>
        /// <param name="NewOrder"></param>
        /// <param name="OldOrder"></param>
        /// <param name="Ship"></param>
        /// <returns></returns>
        public Task<bool> UpdateShip(string NewOrder, string OldOrder, string Ship)
        {
            return Task.Run(() => {
                try
                {
                    // The check reads the ShipmentNumber and OrderNumber properties, so they are
                    // set to the target Ship and NewOrder pair first.
                    ShipmentNumber = Ship;
                    OrderNumber = NewOrder;
                    if (ValidateRow())
                    {
                        string str = "Update Shipments Set OrderNumber = ? Where ShipmentNumber = ? and OrderNumber = ?";
                        LocalDB.ExecuteSQL("LumberTrackPicking.db", str, new object[] { NewOrder, Ship, OldOrder });

                        // Tags are keyed by shipment and order, so they must follow the order
                        // change to stay attached to the shipment.
                        string str2 = "Update ShipmentTags Set OrderNumber = ? Where ShipmentNumber = ? and OrderNumber = ?";
                        LocalDB.ExecuteSQL("LumberTrackPicking.db", str2, new object[] { NewOrder, Ship, OldOrder });

                        MessageUpdate = "Shipment #: " + Ship + " successfully modified.";
                        return true;
                    }
                    else
                    {
                        MessageUpdate = "Shipment #: " + Ship + " already exists for Order #: " + NewOrder + ".";
                        return false;
                    }
                }
                catch
                {
                    // The exception detail is dropped, and an update that already ran is not
                    // rolled back.
                    MessageUpdate = "An error occurred trying to update Shipment #: " + Ship + ".";
                    return false;
                }
            });
        }

        /// <summary>
        /// Clear Values
        /// </summary>
        private void ClearValues()
        {
            ShipmentNumber = string.Empty;
            OrderNumber = string.Empty;
        }

        /// <summary>
        /// Field PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged function
        /// </summary>
        /// <param name="property"></param>
        protected virtual void OnPropertyChanged(string property)
		{
			var changed = PropertyChanged;

			if (changed != null)
			{
				changed(this, new PropertyChangedEventArgs(property));
			}
		}
	}
}
