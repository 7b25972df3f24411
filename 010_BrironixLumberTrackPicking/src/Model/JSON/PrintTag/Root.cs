/*
 * Response with TrnRef, TrnNum and Error records holding string _errorMsg and _errorNum; errors
 * stays null if the JSON omits it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.PrintTag
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class RootPrintTag
    {
        public List<Error> errors { get; set; }
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
