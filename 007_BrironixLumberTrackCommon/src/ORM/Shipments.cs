/*
 * Bindable shipment summary. Each setter stores the value and raises PropertyChanged only when the
 * value differs, passing the property name as a string literal.
 */
using System.ComponentModel;

namespace Brironix.LumberTrack.Common.ORM
{
    public class Shipments : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigning these backing fields directly raises no notification.
        /// </summary>
        int shpnum;
        int ordnum;
        string status;
        int totalTags;

        // ShipmentNumber
        public int ShipmentNumber
        {
            get
            {
                return shpnum;
            }
            set
            {
                if (shpnum != value)
                {
                    shpnum = value;
                    // These literals must match the property names exactly; if a property is
                    // renamed without its literal, bound views stop getting updates.
                    OnPropertyChanged("ShipmentNumber");
                }
            }
        }

        // OrderNumber
        public int OrderNumber
        {
            get
            {
                return ordnum;
            }
            set
            {
                if (ordnum != value)
                {
                    ordnum = value;
                    OnPropertyChanged("OrderNumber");
                }
            }
        }

        // Status
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                // The comparison is ordinal and case-sensitive, so a change from null to an empty
                // string and a change in case alone both notify.
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        // TotalTags
        public int TotalTags
        {
            get
            {
                return totalTags;
            }
            set
            {
                if (totalTags != value)
                {
                    totalTags = value;
                    OnPropertyChanged("TotalTags");
                }
            }
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Because the method is virtual, a subclass can intercept every notification; the
        /// null-conditional call skips raising when nobody is listening.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
