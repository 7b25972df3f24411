/*
 * A label carrying a bindable IsFocusable flag, false by default, and a plain CanExecuteGesture
 * flag; nothing here reads either one.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public class HHIconLabel : Label
    {
        public static readonly BindableProperty IsFocusableProperty = BindableProperty.Create("IsFocusable",
            typeof(bool),
            typeof(HHIconLabel),
            default(bool));
        public bool CanExecuteGesture { get; set; }
        public bool IsFocusable
        {
            get => (bool)GetValue(IsFocusableProperty);
            set => SetValue(IsFocusableProperty, value);
        }
    }
}
