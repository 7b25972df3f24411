/*
 * RootSaveWorkOrder extends ResultBase with TrnRef, TrnNum and its own ApiMessages type, which is
 * not interchangeable with the sibling namespaces' copies.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.RootObjects
{
    public class ApiMessages
    {
        public List<object> Messages { get; set; }
    }

    public class RootSaveWorkOrder : ResultBase
    {
        public ApiMessages ApiMessages { get; set; }
        public string TrnRef { get; set; }
        public int TrnNum { get; set; }
    }
}
