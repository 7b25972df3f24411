/*
 * Trigger action that opens the dialog of the HHDatePicker held as its Binding's Source; a null
 * Binding or any other source does nothing.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Triggers
{
    public class FocusDatePickerTriggerAction : TriggerAction<HHIconButton>
    {
        public Binding Binding { get; set; }

        protected override void Invoke(HHIconButton sender)
        {
            var picker = Binding?.Source as HHDatePicker;
            if (picker != null)
            {
                picker.ShowDialog();
            }
        }
    }
}
