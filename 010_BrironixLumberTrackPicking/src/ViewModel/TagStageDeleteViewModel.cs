using Xamarin.Forms;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// No members yet. Tag deletion is handled by TagStageAddViewModel with the Delete option.
    /// </summary>
    public class TagStageDeleteViewModel
    {
        public TagStageDeleteViewModel()
        {
            
        }
    }
}
