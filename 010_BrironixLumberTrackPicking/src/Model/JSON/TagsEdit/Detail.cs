/*
 * Bindable detail row for tag editing: each property keeps a private backing field and raises
 * PropertyChanged with its own name only when the assigned value differs. Dimensions and grade are
 * strings; decLength, pieces, volume and weightQuantity are double; FinalQty and WidthQty are
 * strings again. Because of this split, the setters compare text by value and numbers by exact
 * equality, and callers must parse the string quantities themselves.
 */
using System.ComponentModel;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsEdit
{
    /// <summary>
    /// Editable detail row; it raises PropertyChanged and declares INotifyPropertyChanged,
    /// so bindings that look for the interface get updates.
    /// </summary>
    public class Detail : INotifyPropertyChanged
    {
        private string tagnum;
        public string tagNum
        {
            get { return tagnum; }
            set
            {
                // Strings compare by value, so assigning equal text raises nothing, and null over
                // null raises nothing either.
                if (tagnum != value)
                {
                    tagnum = value;
                    // The literal must match the property name exactly for bindings to refresh;
                    // renaming a property needs its literal changed too.
                    OnPropertyChanged("tagNum");
                }
            }
        }
        private string pct;
        public string product
        {
            get { return pct; }
            set
            {
                if (pct != value)
                {
                    pct = value;
                    OnPropertyChanged("product");
                }
            }
        }
        private string attr;
        public string Attribute
        {
            get { return attr; }
            set
            {
                if (attr != value)
                {
                    attr = value;
                    OnPropertyChanged("Attribute");
                }
            }
        }
        private string pcswidth;
        public string pcsWidth
        {
            get { return pcswidth; }
            set
            {
                if (pcswidth != value)
                {
                    pcswidth = value;
                    OnPropertyChanged("pcsWidth");
                }
            }
        }
        private string pcslength;
        public string pcsLength
        {
            get { return pcslength; }
            set
            {
                if (pcslength != value)
                {
                    pcslength = value;
                    OnPropertyChanged("pcsLength");
                }
            }
        }
        /// <summary>
        /// decLength is a double beside the string pcsLength; the two are separate values, and
        /// setting one does not update the other.
        /// </summary>
        private double length;
        public double decLength
        {
            get { return length; }
            set
            {
                // Double comparison is exact: 2.0 and 2.0000000001 differ and raise an event,
                // while NaN never equals itself, so assigning NaN raises on every assignment.
                if (length != value)
                {
                    length = value;
                    OnPropertyChanged("decLength");
                }
            }
        }
        private string size;
        public string pcsSize
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    size = value;
                    OnPropertyChanged("pcsSize");
                }
            }
        }
        private string gde;
        public string grade
        {
            get { return gde; }
            set
            {
                if (gde != value)
                {
                    gde = value;
                    OnPropertyChanged("grade");
                }
            }
        }
        /// <summary>
        /// pieces, volume and weightQuantity start at 0, so a new row reads 0 rather than empty,
        /// and assigning 0 to a new row raises nothing.
        /// </summary>
        private double pcs;
        public double pieces
        {
            get { return pcs; }
            set
            {
                if (pcs != value)
                {
                    pcs = value;
                    OnPropertyChanged("pieces");
                }
            }
        }
        private double vol;
        public double volume
        {
            get { return vol; }
            set
            {
                if (vol != value)
                {
                    vol = value;
                    OnPropertyChanged("volume");
                }
            }
        }
        private double qty;
        public double weightQuantity
        {
            get { return qty; }
            set
            {
                if (qty != value)
                {
                    qty = value;
                    OnPropertyChanged("weightQuantity");
                }
            }
        }
        /// <summary>
        /// weightUnit is text paired with weightQuantity; nothing here checks that they agree.
        /// </summary>
        private string unit;
        public string weightUnit
        {
            get { return unit; }
            set
            {
                if (unit != value)
                {
                    unit = value;
                    OnPropertyChanged("weightUnit");
                }
            }
        }
        /// <summary>
        /// FinalQty and WidthQty are strings even though the other quantities are double, so they
        /// must be parsed before arithmetic; "" or non-numeric text is stored as given.
        /// </summary>
        private string finalqty;
        public string FinalQty
        {
            get { return finalqty; }
            set
            {
                if (finalqty != value)
                {
                    finalqty = value;
                    OnPropertyChanged("FinalQty");
                }
            }
        }
        private string widthqty;
        public string WidthQty
        {
            get { return widthqty; }
            set
            {
                if (widthqty != value)
                {
                    widthqty = value;
                    OnPropertyChanged("WidthQty");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when at least one listener is attached; a subclass can override it
        /// since it is protected virtual.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
