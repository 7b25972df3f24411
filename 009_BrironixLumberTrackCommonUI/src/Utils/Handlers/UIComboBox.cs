/*
 * Declares a combo box helper class with only a public, empty constructor.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils.Handlers
{
    public class UIComboBox
    {

        public UIComboBox()
        {
        }

    }

}
