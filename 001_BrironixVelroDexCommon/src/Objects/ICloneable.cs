/*
 * Declares a typed Clone and an object-returning variant built on it.
 */
namespace Brironix.VelroDex.Common.Objects
{
    public interface ICloneable<T>
    {
        T Clone();
    }

    public interface ICloneable : ICloneable<object> { }
}
