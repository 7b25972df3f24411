/*
 * Switch subclass that carries off and on label strings but adds no behavior.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHSwitch : Switch
    {
        public string TextOff { get; set; }

        public string TextOn { get; set; }

        public HHSwitch()
        {
        }
    }
}
