using System.Collections.Generic;
using Brironix.LumberTrack.Picking.Model.JSON;

namespace Brironix.LumberTrack.Picking.Model
{
    public class AttributesShipment
    {
        public List<ResultAttributesShipment> resultAttributesShipment { get; set; }
    }
}
