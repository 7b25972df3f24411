/*
 * Declares a form helper class whose private constructor means it cannot be instantiated.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils.Handlers
{
    public class UIForm
    {
        private UIForm()
        {
        }
    }
}
