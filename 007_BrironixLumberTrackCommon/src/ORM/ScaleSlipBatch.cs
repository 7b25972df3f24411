/*
 * Header values of one scale slip, passed together with its ScaleSlipLogBatch rows to
 * IDependencyExportFile.CreateScaleSlipsFile. Every member is a string, including counts, volumes
 * and the gross and net flags, so callers format and parse numbers themselves.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class ScaleSlipBatch
    {
        /// <summary>
        /// TransID is a string here, while ScaledSaleBatch and Consumption use an integer TransID.
        /// </summary>
        public String TransID {get;set;}
        public String StVal { get; set; }
        public String SlipDate { get; set; }
        public String VendorVal { get; set; }
        public String LocVal { get; set; }
        public String WeightTicketVal { get; set; }
        public String ReferenceVal { get; set; }
        public String ScaledVal { get; set; }
        public String ContractVal { get; set; }
        public String LoggerVal { get; set; }
        public String LoggerVal2 { get; set; }
        public String LoggerVal3 { get; set; }
        public String TruckerVal { get; set; }
        public String TracVal { get; set; }
        public String CountyVal { get; set; }
        public String PriceTagVal { get; set; }
        public String PayByVal { get; set; }
        public String PaidVal { get; set; }
        public String LogRulVal { get; set; }
        public String DeductVal { get; set; }
        public String Defect { get; set; }
        public String GrossVal { get; set; }
        public String TagMoVal { get; set; }
        public String CrossVal { get; set; }
        public String TagNVal { get; set; }
        public String Comment { get; set; }
        /// <summary>
        /// IsGross and IsNet are text, not booleans, so whatever values the writer and the reader
        /// use must match exactly.
        /// </summary>
        public String IsGross { get; set; }
        public String IsNet { get; set; }
        public String LogCount { get; set; }
        public string TotalGrossVolume { get; set; }
    }
}
