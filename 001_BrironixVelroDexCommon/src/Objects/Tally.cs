using System.Collections.Generic;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// A tally (lengths with quantities) in its text form.
    /// </summary>
    public class SimpleTally
    {
        public SimpleTally(string tallyString, bool isImperial)
        {
            TallyString = tallyString ?? string.Empty;
            IsImperial = isImperial;
        }

        public string TallyString { get; }

        public bool IsImperial { get; }
    }
}
