/*
 * One named field value with a sequence number held as a double.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON.TagsEdit
{
    public class List
    {
        public string fieldName { get; set; }
        public string fieldValue { get; set; }
        public double seq { get; set; }
    }
}
