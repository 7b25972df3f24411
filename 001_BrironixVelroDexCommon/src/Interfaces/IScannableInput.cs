/*
 * Declares input that appends a generic key event to cached text or sets that cache directly.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IScannableInput
    {
        void AppendCacheText<TKeyEvent>(TKeyEvent e);

        void SetCacheText(string cacheText);
    }
}
