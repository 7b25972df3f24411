/*
 * RootChangeStatus extends ResultBase with TrnRef, TrnNum and an ApiMessages wrapper; Messages is
 * List<object>, so elements come back as Json.NET tokens that need casting or conversion before
 * use.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects
{
    public class ApiMessages
    {
        public List<object> Messages { get; set; }
    }

    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class RootChangeStatus : ResultBase
    {
        public ApiMessages ApiMessages { get; set; }
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
