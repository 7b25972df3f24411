/*
 * A view-model binding that pairs a title with a list of order headers; its auto-properties raise
 * no change notifications of their own.
 */
using Brironix.LumberTrack.Picking.ViewModel;
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class ConsumptionMainBinding : BaseViewModel
    {
        #region PROPERTIES

        public string Title { get; set; }
        public List<OrderHeader> WorkOrder { get; set; }

        #endregion
    }
}
