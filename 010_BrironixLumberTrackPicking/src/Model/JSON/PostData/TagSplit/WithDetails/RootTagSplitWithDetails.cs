/*
 * Pairs a TagSplit payload with an untyped errors list, each element left as a Json.NET token.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails
{
    public class RootTagSplitWithDetails
    {
        public TagSplit TagSplit { get; set; }
        public List<object> errors { get; set; }
    }

}
