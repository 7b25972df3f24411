using System.ComponentModel;
using System.Runtime.CompilerServices;

using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;

namespace Brironix.LumberTrack.Picking.Model
{
    /// <summary>
    /// Only quantity raises PropertyChanged. Bindings on the other properties do not refresh when
    /// they change.
    /// </summary>
    public class CustomizedResult1 : INotifyPropertyChanged
    {
        public int shpNum { get; set; }

        public int shpItem { get; set; }

        public string orderNumber { get; set; }

        public string proType { get; set; }

        public string product { get; set; }

        public string productDesc { get; set; }

        public string itemDesc { get; set; }

        public string lumberDesc { get; set; }

        public string lumberQty { get; set; }

        private string qty;

        public string quantity
        {
            get
            {
                return this.qty;
            }
            set
            {
                // Compares through the getter, so assigning the current value raises nothing.
                if(this.quantity != value)
                {
                    this.qty = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs ("quantity"));
                }
            }
        }

        public string ultimateQty { get; set; }

        public string quantityDesc { get; set; }
        public bool fullyShipped { get; set; }
        public int groupNum { get; set; }

        public string Order { get; set; }

        public string OrdPick { get; set; }

        public string ShipInfo { get; set; }

        public string SkipError { get; set; }

        public string orderInfo { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;


    }
}
