/*
 * Extends the non-generic IVelroDexEntry with a typed Entry property limited to Entry or a
 * subclass.
 */
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IVelroDexEntry<TEntry> : IVelroDexEntry
        where TEntry : Entry
    {
        TEntry Entry { get; }
    }
}
