/*
 * Exposes a settable list of parameters carried by a content object.
 */
using System.Collections.Generic;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IContent
    {
        List<IParameter> Parameters { get; set; }
    }
}
