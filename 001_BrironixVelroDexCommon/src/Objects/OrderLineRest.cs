using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Brironix.VelroDex.Common.Objects
{
    public class OrderLineRest : OrderLine
    {
        public int OrderLineStatus
        {
            get { return LineStatus; }
            set { LineStatus = value; }
        }

        public List<decimal> TallyLengths { get; set; }
        /// <summary>
        /// Reading this throws when TallyLengths is null, so set the list before reading this. An empty
        /// list gives an empty string, and lengths 2.4 and 3.6 give "2.4,3.6".
        /// </summary>
        public string TallyLengthsString { get { return string.Join(",", TallyLengths.Select(l => l.ToString(CultureInfo.InvariantCulture))); } }

    }
}
