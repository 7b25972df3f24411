/*
 * Declares one call that turns an input string into a hash string.
 */
namespace Brironix.VelroDex.Common
{
    public interface ISHA1
    {
        string CreateHash(string input);
    }
}
