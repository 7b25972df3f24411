/*
 * Limits the length of text in an HHScanEntry's inner Entry by putting back the old text whenever
 * an edit exceeds MaxDigitsAllowed; the characters themselves are not checked.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Behaviors
{
    public class NumericLengthValidatorBehavior : Behavior<Brironix.LumberTrack.Common.UI.Controls.HHScanEntry>
    {
        public int MaxDigitsAllowed { get; set; }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            ((Brironix.LumberTrack.Common.UI.Controls.HHScanEntry)bindable).Entry.TextChanged += OnTextChanged;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text counts as length zero. With MaxDigitsAllowed left at 0, every non-empty
            // edit is reverted.
            if ((e.NewTextValue?.Length ?? 0) <= MaxDigitsAllowed) return;

            var entry = sender as Entry;

            if (entry != null) entry.Text = e.OldTextValue;
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);
            ((Brironix.LumberTrack.Common.UI.Controls.HHScanEntry)bindable).Entry.TextChanged -= OnTextChanged;
        }
    }
}
