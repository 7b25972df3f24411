/*
 * Reply that wraps WorkOrders, whose list holds OrderHeader rows, plus errors.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class RootWorkOrder : ResultBase
    {
        public WorkOrders WorkOrders { get; set; }
    }
}
