/*
 * One named price with its per code, optional last update time and scope.
 */
using System;
using Brironix.VelroDex.Common.Objects.Enumerations;

namespace Brironix.VelroDex.Common.Objects
{
    public class PricingItem
    {
        public PricingItem() { }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string PerCode { get; set; }
        public DateTime? LastUpdate { get; set; }
        public Scope Scope { get; set; }
    }
}
