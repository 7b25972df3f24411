/*
 * Response shape with TrnRef, TrnNum and Error records; this Error matches the Delete result's
 * members but is a separate type.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage.PostResult
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class RootPostResultAddTag
    {
        public string TrnRef { get; set; }
        public List<Error> errors { get; set; }
        public int TrnNum { get; set; }
    }

}
