/*
 * Transfer header stored by SQLite.Net with TransferID as its primary key. Date is a DateTime,
 * while the source and destination locations and sub-locations, the weight ticket and the trucker
 * are strings.
 */
using SQLite.Net.Attributes;
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    // Represents the Transfer Header record.
    public class Transfer
    {

        [PrimaryKey]
        public Int32 TransferID { get; set; }

        public String Status { get; set; }

        public DateTime Date { get; set; }

        public String FromLoc { get; set; }

        public String FromSubLoc { get; set; }

        public String ToLoc { get; set; }

        public String ToSubLoc { get; set; }

        public String WeightTicket { get; set; }

        public String Trucker { get; set; }
    }
}
