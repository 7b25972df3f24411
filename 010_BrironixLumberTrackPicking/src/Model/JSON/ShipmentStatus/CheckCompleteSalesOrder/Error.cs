/*
 * One error entry: message and number, both kept as strings.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.ShipmentStatus.CheckCompleteSalesOrder
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }
}
