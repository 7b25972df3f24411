/*
 * A label whose Clicked event fires only when SendClick is called, passing the label and empty
 * arguments.
 */
#region


using System;
using Xamarin.Forms;

#endregion

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHLabel : Label
    {  
        public event EventHandler Clicked;

        public void SendClick()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
