/*
 * Another plain IHdrValues holder with the same four settable strings as LogHdrValues.
 */
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public class SlpHdrValues : IHdrValues
    {
        public string Val { get; set; }
        public string Code { get; set; }
        public string Seq { get; set; }
        public string UserValue { get; set; }
    }
}
