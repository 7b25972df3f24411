/*
 * A SQLite row that records one serial number against an order line, keyed by a string built from
 * the order, line and serial number.
 */
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    public class SerialNumberLine
    {
        [PrimaryKey]
        public string Key
        {
            get
            {
                return $"{OrderID}-{LineNumber}-{SerialNumber}";
            }
            set
            {
            }
        }

        [NotNull]
        public int OrderID { get; set; }

        [NotNull]
        public int LineNumber { get; set; }

        [NotNull]
        public string SerialNumber { get; set; }

        public SerialNumberLine() { }

        /// <summary>
        /// Leaves SerialNumber null; it has to be set before the row satisfies its NotNull column.
        /// </summary>
        public SerialNumberLine(int orderID, int lineNumber)
        {
            this.OrderID = orderID;
            this.LineNumber = lineNumber;
        }

        public SerialNumberLine(int orderID, int lineNumber, string serialNumber) : this(orderID, lineNumber)
        {
            this.SerialNumber = serialNumber;
        }
    }
}
