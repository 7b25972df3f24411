/*
 * Holds one error entry as a message string and an error number string.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.SalesOrdersShipmentHeader
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }
}
