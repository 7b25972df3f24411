/*
 * Bindable row for one order in a shipment, listed by ShipmentOrders. The six properties with
 * backing fields raise PropertyChanged only when a new value differs from the stored one.
 * packed_ctn and shpstatus are plain auto-properties that raise nothing. The expression-bodied
 * aliases read those same values under other names and raise no events of their own, so a binding
 * to them does not refresh by itself.
 */
using System.ComponentModel;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class ShipmentOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// Set these only through their properties, or PropertyChanged will not fire.
        /// </summary>
        double sh, ord;
        string vend, cust, name, ready;

        #region Notify Change
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            // Because of the null-conditional call, nothing is raised when no handler has
            // subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
        #endregion Notify Change

        public double shpnum
        {
            get
            {
                return sh;
            }
            set
            {
                // For doubles, NaN != NaN is true, so assigning NaN raises the event every time.
                if (sh != value)
                {
                    sh = value;
                    // The name string must equal the property name, or bound views will not
                    // refresh.
                    OnPropertyChanged("shpnum");
                }
            }
        }

        public double ordnum
        {
            get
            {
                return ord;
            }
            set
            {
                if (ord != value)
                {
                    ord = value;
                    OnPropertyChanged("ordnum");
                }
            }
        }

        public string vendor
        {
            get
            {
                return vend;
            }
            set
            {
                // Strings compare by value, so assigning an equal string raises nothing, while
                // going from null to an empty string counts as a change.
                if (vend != value)
                {
                    vend = value;
                    OnPropertyChanged("vendor");
                }
            }
        }

        public string custpo
        {
            get
            {
                return cust;
            }
            set
            {
                if (cust != value)
                {
                    cust = value;
                    OnPropertyChanged("custpo");
                }
            }
        }

        public string custname
        {
            get
            {
                return name;
            }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("custname");
                }
            }
        }

        public string readyTime
        {
            get
            {
                return ready;
            }
            set
            {
                if (ready != value)
                {
                    ready = value;
                    OnPropertyChanged("readyTime");
                }
            }
        }

        public double packed_ctn { get; set; }
        public string shpstatus { get; set; }

        // The carrier list's names for the same shipment values; a bundle is the orders of one shipment.
        public double Bundle => shpnum;
        public double Number => shpnum;
        public double OrderNum => ordnum;
        public string CarrierID => vendor;
        public string CarrierCode => vendor;
        /// <summary>
        /// A new object is built on every read, so changing Description on a returned instance does
        /// not alter shpstatus.
        /// </summary>
        public ShipmentOrderStatus StatusInfo => new ShipmentOrderStatus { Description = shpstatus };
        public ShipmentOrderCustomer Customer => new ShipmentOrderCustomer { PONum = custpo };
    }

    public class ShipmentOrderStatus
    {
        public string Description { get; set; }
    }

    public class ShipmentOrderCustomer
    {
        public string PONum { get; set; }
    }
}
