/*
 * Names the button combinations a message box can offer.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public enum MessageBoxButtons
    {
        OK,
        Cancel,
        YesNo,
        OKCancel
    }



} 
