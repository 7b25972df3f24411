/*
 * Bindable detail row for a tag split: each property keeps its value in a private field, and only
 * when a new value differs does it store it and raise PropertyChanged with the property's own
 * name. Every value is a string, including quantities, volume, and the max and width values, so
 * any parsing or range check happens outside this class. Listeners attach through the
 * PropertyChanged event; with none attached, setters still store the value.
 */
using System.ComponentModel;
namespace Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail
{
    public class TagDetail : INotifyPropertyChanged
    {
        private string pcssize;
        public string pcsSize
        {
            get { return pcssize; }
            set
            {
                // String comparison is by value, so assigning equal text raises nothing, and
                // assigning null when the field is already null raises nothing either.
                if (pcssize != value)
                {
                    pcssize = value;
                    // The event name is a literal that must match the property name exactly, or
                    // bound views will not refresh; renaming the property needs the literal
                    // changed too.
                    OnPropertyChanged("pcsSize");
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
        /// updateQty is backed by qty and origQty by origqty, so take care to edit the matching
        /// field and property together.
        /// </summary>
        private string qty;
        public string updateQty
        {
            get { return qty; }
            set
            {
                if (qty != value)
                {
                    qty = value;
                    OnPropertyChanged("updateQty");
                }
            }
        }
        private string origqty;
        public string origQty
        {
            get { return origqty; }
            set
            {
                if (origqty != value)
                {
                    origqty = value;
                    OnPropertyChanged("origQty");
                }
            }
        }
        /// <summary>
        /// recRecid holds a record id as text, backed by the field recid.
        /// </summary>
        private string recid;
        public string recRecid
        {
            get { return recid; }
            set
            {
                if (recid != value)
                {
                    recid = value;
                    OnPropertyChanged("recRecid");
                }
            }
        }
        /// <summary>
        /// action is free text; no allowed values are checked here.
        /// </summary>
        private string act;
        public string action
        {
            get { return act; }
            set
            {
                if (act != value)
                {
                    act = value;
                    OnPropertyChanged("action");
                }
            }
        }
        /// <summary>
        /// pcsNomVol and linealQty are strings, so a value such as "12.5" must be parsed before
        /// arithmetic.
        /// </summary>
        private string vol;
        public string pcsNomVol
        {
            get { return vol; }
            set
            {
                if (vol != value)
                {
                    vol = value;
                    OnPropertyChanged("pcsNomVol");
                }
            }
        }
        private string lineal;
        public string linealQty
        {
            get { return lineal; }
            set
            {
                if (lineal != value)
                {
                    lineal = value;
                    OnPropertyChanged("linealQty");
                }
            }
        }
        private string label;
        public string LabelName
        {
            get { return label; }
            set
            {
                if (label != value)
                {
                    label = value;
                    OnPropertyChanged("LabelName");
                }
            }
        }
        /// <summary>
        /// MaxValue and WidthValue are strings, so a numeric limit check must parse them first;
        /// empty or non-numeric text is stored as given.
        /// </summary>
        private string max;
        public string MaxValue
        {
            get { return max; }
            set
            {
                if (max != value)
                {
                    max = value;
                    OnPropertyChanged("MaxValue");
                }
            }
        }
        private string width;
        public string WidthValue
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = value;
                    OnPropertyChanged("WidthValue");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for one property name and skips the call when no listener is
        /// attached; being protected virtual, it lets a subclass add work to every change.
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
