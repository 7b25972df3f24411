/*
 * Declares one settable MobileNote property for types that carry a note.
 */
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IMobileNote
    {
        MobileNote MobileNote { get; set; }
    }
}
