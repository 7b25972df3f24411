/*
 * Header record with TransID as its SQLite.Net primary key; Date is a DateTime while the other
 * fields are strings.
 */
using SQLite.Net.Attributes;
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    // Represents the ConsumptionHeader.
    public class Consumption
    {
        [PrimaryKey]
        public Int32 TransID { get; set; }
        public String Status { get; set; }
        public DateTime Date { get; set; }
        public String Shift { get; set; }
        public String ProdCenter { get; set; }

    }
}
