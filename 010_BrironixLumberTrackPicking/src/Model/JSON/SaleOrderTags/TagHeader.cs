/*
 * Response shape for a tag list: RootSaleOrderTags holds Tags, whose TagHeader list holds one
 * record per tag, plus a typed errors list. The constructors create all these lists up front, so a
 * response that omits Tags, TagHeader or errors still yields empty lists, and Json.NET adds parsed
 * items into the existing lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.SaleOrderTags
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class RootSaleOrderTags
    {
        public Tags Tags { get; set; }
        public List<Error> errors { get; set; }

        public RootSaleOrderTags()
        {
            Tags = new Tags();
            errors = new List<Error>();
        }
    }

    public class TagHeader 
    {
        public string tagNum { get; set; }
        public string tagStatus { get; set; }
        public string product { get; set; }
        /// <summary>
        /// Numeric members are double, so integral values need a cast before use as int.
        /// </summary>
        public double attributesKey { get; set; }
        public double stageShpNum { get; set; }
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
    }

    public class Tags
    {
        public List<TagHeader> TagHeader { get; set; }

        public Tags()
        {
            TagHeader = new List<TagHeader>();
        }
    }
}
