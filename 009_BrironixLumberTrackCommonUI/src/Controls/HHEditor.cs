/*
 * Editor subtype with no added members; it only calls the base constructor.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHEditor : Editor
    {
        public HHEditor() : base()
        {
        }
    }
}
