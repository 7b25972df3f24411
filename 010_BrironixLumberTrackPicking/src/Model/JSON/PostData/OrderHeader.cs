/*
 * Plain request-body shapes with no JSON attributes, so Json.NET writes each public property under
 * its exact C# name and casing, and renaming a property changes the wire field.
 * RootOrderHeaderPostData nests WorkOrders and its OrderHeader list, giving
 * {"WorkOrders":{"OrderHeader":[...]}}, while the other roots are flat.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.Model.JSON.PostData
{
    public class OrderHeader
    {
        public double rwonum { get; set; }
        public string loc { get; set; }
        public string mfgref { get; set; }
        /// <summary>
        /// Typed object, so the output is whatever is assigned: null writes null, a string writes a
        /// string.
        /// </summary>
        public object requireddate { get; set; }
        public string machinecenter { get; set; }
        public double rworunnumber { get; set; }
        public string proddate { get; set; }
        public double ordnum { get; set; }
        public string rwocust { get; set; }
        public string rwovendor { get; set; }
        public string shift { get; set; }
    }

    public class RootAutoTagPostData
    {
        public int rwonum { get; set; }
    }

    public class RootChangeStatusPostData
    {
        public int rwonum { get; set; }
        public string rwostatus { get; set; }
        public string completionDate { get; set; }
        public bool allocateTagsToSO { get; set; }
        public bool stopCostOpZeroCosts { get; set; }
        public bool stopCheckCosts { get; set; }
        public bool validateOnly { get; set; }
    }

    public class RootOrderHeaderPostData
    {
        public WorkOrders WorkOrders { get; set; }
    }

    public class RootPrintBOLPostData
    {
        public int shpnum { get; set; }
    }

    public class WorkOrders
    {
        public List<OrderHeader> OrderHeader { get; set; }
    }
}
