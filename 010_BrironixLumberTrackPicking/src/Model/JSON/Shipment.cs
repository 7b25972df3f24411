/*
 * Wraps the ResultShipment rows in its resultShipment list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class Shipment
    {
        public List<ResultShipment> resultShipment { get; set; }
    }
}
