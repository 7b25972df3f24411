/*
 * Bindable sale header that is also a SQLite.Net table row keyed by TransID. Every setter compares
 * the new value with the current one through the getter and returns early when they are equal;
 * otherwise it stores the value in its backing field and raises PropertyChanged named after the
 * property. Listeners therefore hear only real changes, and the order in which properties are set
 * decides the order of notifications.
 */
using Brironix.LumberTrack.Common.Interfaces;
using SQLite.Net.Attributes;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Common.ORM
{
    public class ScaledSaleBatch : INotifyPropertyChanged
    {
        /// <summary>
        /// Writing these backing fields directly skips change notification, so code inside the
        /// class should go through the properties when bound views must update.
        /// </summary>
        private int transId;
        private string status;
        private DateTime date;
        private string customer;
        private bool isPd;
        private string saleType;
        private string saleBy;
        private string invLoc;
        private string logRule;
        private string checkNum;
        private string tagMode;
        private string slipComment;
        private string pricing;

        /// <summary>
        /// [PrimaryKey] marks TransID as the SQLite.Net row key, so two records with the same
        /// TransID refer to the same row.
        /// </summary>
        [PrimaryKey]
        public int TransID
        {
            get
            {
                return transId;
            }
            set
            {
                // The equality check keeps a reassignment of the same id from raising an event;
                // because the field starts at 0, setting 0 first raises nothing.
                if (this.TransID == value)
                    return;
                this.transId = value;
                this.OnPropertyChanged();
            }
        }
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                // String comparison is ordinal and case-sensitive, so changing "open" to "Open"
                // notifies, and changing null to an empty string also notifies.
                if (this.Status == value)
                    return;
                this.status = value;
                this.OnPropertyChanged();
            }
        }
        public DateTime Date
        {
            get
            {
                return date;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as unchanged and raises nothing.
                if (this.Date == value)
                    return;
                this.date = value;
                this.OnPropertyChanged();
            }
        }

        public string Customer
        {
            get
            {
                return customer;
            }
            set
            {
                if (this.Customer == value)
                    return;
                this.customer = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsPd
        {
            get
            {
                return isPd;
            }
            set
            {
                if (this.IsPd == value)
                    return;
                this.isPd = value;
                this.OnPropertyChanged();
            }
        }

        public string SaleType
        {
            get
            {
                return saleType;
            }
            set
            {
                if (this.SaleType == value)
                    return;
                this.saleType = value;
                this.OnPropertyChanged();
            }
        }

        public string ScaledBy
        {
            get
            {
                return saleBy;
            }
            set
            {
                // ScaledBy reads and writes the saleBy field, yet CallerMemberName still reports
                // "ScaledBy".
                if (this.ScaledBy == value)
                    return;
                this.saleBy = value;
                this.OnPropertyChanged();
            }
        }

        public string InvLoc
        {
            get
            {
                return invLoc;
            }
            set
            {
                if (this.InvLoc == value)
                    return;
                this.invLoc = value;
                this.OnPropertyChanged();
            }
        }
        public string LogRule
        {
            get
            {
                return logRule;
            }
            set
            {
                if (this.LogRule == value)
                    return;
                this.logRule = value;
                this.OnPropertyChanged();
            }
        }

        public string CheckNum
        {
            get
            {
                return checkNum;
            }
            set
            {
                if (this.CheckNum == value)
                    return;
                this.checkNum = value;
                this.OnPropertyChanged();
            }
        }

        public string TagMode
        {
            get
            {
                return tagMode;
            }
            set
            {
                if (this.TagMode == value)
                    return;
                this.tagMode = value;
                this.OnPropertyChanged();
            }
        }

        public string SlipComment
        {
            get
            {
                return slipComment;
            }
            set
            {
                if (this.SlipComment == value)
                    return;
                this.slipComment = value;
                this.OnPropertyChanged();
            }
        }

        public string Pricing
        {
            get
            {
                return pricing;
            }
            set
            {
                if (this.Pricing == value)
                    return;
                this.pricing = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Subscribers receive this object as the sender, along with the name of the changed
        /// property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's name at compile time, so each setter
        /// calls this without an argument; a call from elsewhere without a name would report that
        /// caller's name instead.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
