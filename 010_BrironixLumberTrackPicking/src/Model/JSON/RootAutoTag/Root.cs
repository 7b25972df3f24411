/*
 * RootAutoTag extends ResultBase with TrnRef, TrnNum and an ApiMessages wrapper whose Messages
 * elements are untyped, so each arrives as a Json.NET token such as a JObject or JValue.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.RootAutoTag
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

    public class RootAutoTag : ResultBase
    {
        public ApiMessages ApiMessages { get; set; }
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
