/*
 * Lets scanned text build up key event by event, or be replaced.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Interfaces
{
    public interface IScannableInput
    {
        void AppendCacheText<TKeyEvent>(TKeyEvent e);

        void SetCacheText(string cacheText);
    }
}
