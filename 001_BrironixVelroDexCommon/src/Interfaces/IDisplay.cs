/*
 * Declares one flag that reports whether the screen counts as small.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IDisplay
    {
        bool HasSmallScreen { get; }
    }
}
