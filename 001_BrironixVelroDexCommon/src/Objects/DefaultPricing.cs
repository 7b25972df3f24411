/*
 * Holds default pricing: the price before and with VAT, a universal measure price with VAT, and
 * the per codes for each.
 */
namespace Brironix.VelroDex.Common.Objects
{
    public class DefaultPricing
    {
        public decimal? PriceBeforeVAT { get; set; }
        public string PricePerCode { get; set; }
        public string UniversalMeasurePerCode { get; set; }
        public decimal? PriceWithVAT { get; set; }
        public decimal? UniversalMeasurePriceWithVAT { get; set; }

        public DefaultPricing() { }
        /// <summary>
        /// Chains to the parameterless constructor; price before VAT is required here even though
        /// the property itself is nullable.
        /// </summary>
        public DefaultPricing(decimal priceBeforeVAT, decimal? priceWithVAT, string pricePerCode, decimal? universalMeasurePriceWithVAT, string universalMeasurePerCode) : this()
        {
            this.PriceBeforeVAT = priceBeforeVAT;
            this.PricePerCode = pricePerCode;
            this.UniversalMeasurePerCode = universalMeasurePerCode;
            this.PriceWithVAT = priceWithVAT;
            this.UniversalMeasurePriceWithVAT = universalMeasurePriceWithVAT;
        }
    }
}
