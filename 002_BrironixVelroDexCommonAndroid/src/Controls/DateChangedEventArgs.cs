using System;

namespace Brironix.VelroDex.Common.Android.Controls
{
    /// <summary>Carries a day, month or year picker's value before and after a change.</summary>
    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(int oldValue, int newValue) { OldValue = oldValue; NewValue = newValue; }
        public int OldValue { get; set; }
        public int NewValue { get; set; }
    }
}
