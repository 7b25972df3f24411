/*
 * Three-field body; Json.NET writes ordnum, orditem and tagnum by name, unset integers as 0.
 */
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage.Delete
{
    public class DeleteTagStagePostData
    {
        public int ordnum { get; set; }
        public int orditem { get; set; }
        public string tagnum { get; set; }
    }
}
