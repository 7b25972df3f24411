/*
 * Declares a settable flag and two events, one carrying a bool for dialog changes and one for
 * orientation changes.
 */
using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface ISoftInputModeAdjuster
    {
        bool InvalidateAdjustOnLittleSpace { get; set; }

        event EventHandler<bool> ContentPageDialogChanged;

        event EventHandler OrientationChanged;
    }
}
