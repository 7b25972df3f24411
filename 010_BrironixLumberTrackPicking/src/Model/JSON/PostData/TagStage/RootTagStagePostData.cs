/*
 * Body with ordnum, orditem, tagnum, stageshpnum and subloc written by exact name; unset integers
 * go out as 0, strings as null.
 */
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage
{
    public class RootTagStagePostData
    {
        public int ordnum { get; set; }
        public int orditem { get; set; }
        public string tagnum { get; set; }
        public int stageshpnum { get; set; }
        public string subloc { get; set; }

    }
    
}
