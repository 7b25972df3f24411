/*
 * Focus flags that can be combined: AnyPicker is Month|Day|Year (7) and AnyButton is Cancel|Accept
 * (24).
 */
namespace Brironix.VelroDex.Common.Android.Listeners
{
    [System.Flags]
    public enum CurrentFocus
    {
        None = 0,
        MonthPicker = 1,
        DayPicker = 2,
        YearPicker = 4,
        CancelButton = 8,
        AcceptButton = 16,
        AnyPicker = 7,
        AnyButton = 24
    }
}
