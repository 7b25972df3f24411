using Brironix.LumberTrack.Common.Enums;

namespace Brironix.LumberTrack.Common.UI.Objects
{
    /// <summary>
    /// Internal empty class with no members, usable only inside its assembly.
    /// </summary>
    class PriceTable
    {
    }
}
