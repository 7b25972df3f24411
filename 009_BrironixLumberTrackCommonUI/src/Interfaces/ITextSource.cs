/*
 * Anything that exposes read-only text.
 */
using System;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface ITextSource
    {
        String Text { get; }
    }
}
