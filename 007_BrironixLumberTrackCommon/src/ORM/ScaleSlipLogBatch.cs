/*
 * One log line of a scale slip. Setting BF recomputes Net through CalculateNet, which truncates BF
 * and Deduct to whole numbers and subtracts the deduction when DeductMethod is not "0". Net is
 * recomputed only there, so Deduct and DeductMethod must be set before BF.
 */
using System;

namespace Brironix.LumberTrack.Common.ORM
{
    public class ScaleSlipLogBatch
    {
        public String TransID { get; set; }

        public String TagNum { get; set; }

        public String TagMo { get; set; }

        public String Species { get; set; }

        public String Grade { get; set; }

        public Decimal GrossB { get; set; }

        public Decimal Length { get; set; }

        public Decimal Diam { get; set; }

        public String SubLoc { get; set; }

        public Decimal Deduct { get; set; }

        private string dedMet;

        public String DeductMethod
        {
            get   {  return dedMet;   }
            set   {


                // The mapping runs only on a change. "NONE", "BF", "DIAMETER", "LENGTH" and
                // "%SCALE" become "0" through "4", so "DIAMETER" gives "2", and any other text,
                // digits included, is stored as given.
                if (dedMet != value)
                {
                    switch (value)
                    {
                        case "NONE":
                            dedMet = "0"; break;
                        case "BF":
                            dedMet = "1"; break;
                        case "DIAMETER":
                            dedMet = "2"; break;
                        case "LENGTH":
                            dedMet = "3"; break;
                        case "%SCALE":
                            dedMet = "4"; break;
                        default:
                            dedMet = value; break;
                    }
                }
            }
        }

        public String Defect { get; set; }

        public Decimal Net { get; private set; }

        private Decimal bf;

        public Decimal BF
        {
            get
            {
                return bf;
            }
            set
            {
                // Assigning the current BF skips the recomputation, so Net stays as it was.
                if (BF != value)
                {
                    bf = value;
                    Net = CalculateNet();
                }
            }
        }




        public Decimal MBF { get; set; }

        public Decimal PriceM { get; set; }

        public String Comment { get; set; }

        // The override flag.
        public Boolean CanOverride { get; set; }

        // The Segment Qty.
        public Int32 SegQty { get; set; } 

        /// <summary>
        /// BF 120 with Deduct 20 and a method other than "0" gives Net 100. Values with a
        /// fractional part are truncated to whole numbers. So BF 120.5 gives 120, and Deduct 20.5
        /// with BF 120 gives Net 100.
        /// </summary>
        public Int32 CalculateNet()
        {
            int bruto = 0;
            // A failed int parse, as for a BF above int.MaxValue, yields 0.
            bruto = ((int.TryParse(decimal.Truncate(BF).ToString(), out bruto)) ? bruto : 0);

            try
            {
                // A null DeductMethod passes this check, since null differs from "0".
                if (this.Deduct > 0m && DeductMethod != "0")
                {
                    int deduct = 0;
                    deduct = ((int.TryParse(decimal.Truncate(this.Deduct).ToString(), out deduct)) ? deduct : 0);
                    int brutoSG = 0;
                    brutoSG = ((int.TryParse(decimal.Truncate(BF).ToString(), out brutoSG)) ? brutoSG : 0);
                    // A BF of zero or less is returned with no deduction. There is no lower bound,
                    // so BF 50 with Deduct 80 gives -30.
                    return (brutoSG > 0.0m) ? (brutoSG - deduct) : bruto;
                }
                return bruto;
            }
			catch(Exception)
            {
                return bruto;
            }
        }



    }
}
