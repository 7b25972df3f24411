/*
 * Response shape with TrnRef, TrnNum and a list of Error records whose _errorNum is a string, so
 * codes compare as text; errors stays null if omitted.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage.Delete.PostResult
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class RootDeleteTagResult
    {
        public string TrnRef { get; set; }
        public List<Error> errors { get; set; }
        public int TrnNum { get; set; }
    }
}
