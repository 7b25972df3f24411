/*
 * Response shape for order items: RootOrderItem holds SalesOrders, whose OrderItem list holds the
 * rows, plus typed errors, and constructors pre-create the lists so missing properties leave them
 * empty. OrderItem keeps text mirrors of inventint and inventdec that the numeric setters refresh
 * on each change.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class OrderItem
    {
        public double dispnum { get; set; }
        public string protype { get; set; }
        public string product { get; set; }
        public string description { get; set; }
        public double ordnum { get; set; }

        private double _invint;
        public double ordItem { get; set; }
        /// <summary>
        /// The setter copies the new value into inventintTxt via ToString only when it differs from
        /// the stored one; for example 12.5 yields "12.5", or "12,5" under a culture with a comma
        /// decimal mark. Because the backing field starts at 0, assigning 0 leaves inventintTxt
        /// null.
        /// </summary>
        public double inventint
        {
            get { return _invint; }
            set
            {
                if (_invint != value)
                {
                    _invint = value;
                    inventintTxt = _invint.ToString();
                }
            }
        }
        /// <summary>
        /// Writing this text does not update inventint; if the JSON carries both, whichever
        /// Json.NET reads later wins.
        /// </summary>
        public string inventintTxt { get; set; }
        public string inventintunit { get; set; }
        public string tagnum { get; set; }
        public int stageshpnum { get; set; }
        private double _invdec;
        /// <summary>
        /// Same change-only mirroring into inventdecTxt as inventint, with the same null text when
        /// 0 is assigned first.
        /// </summary>
        public double inventdec
        {
            get { return _invdec; }
            set
            {
                if (_invdec != value)
                {
                    _invdec = value;
                    inventdecTxt = _invdec.ToString();
                }
            }
        }
        public string inventdecTxt { get; set; }
        public string inventdecunit { get; set; }
        public string subloc { get; set; }
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
        public bool isSummaryView { get; set; }
    }

    public class RootOrderItem
    {
        public SalesOrders SalesOrders { get; set; }
        public List<Error> errors { get; set; }

        /// <summary>
        /// Pre-creating SalesOrders and errors means a response lacking either still gives empty
        /// collections rather than null.
        /// </summary>
        public RootOrderItem()
        {
            SalesOrders = new SalesOrders();
            errors = new List<Error>();
        }
    }

    public class SalesOrders
    {
        public List<OrderItem> OrderItem { get; set; }

        public SalesOrders()
        {
            OrderItem = new List<OrderItem>();
        }
    }
}
