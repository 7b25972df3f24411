/*
 * Opens the dialog of the HHPicker set as the Binding's Source, and does nothing when the Binding
 * or the picker is missing.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Triggers
{
    public class FocusPickerTriggerAction : TriggerAction<HHIconButton>
    {
        public Binding Binding { get; set; }

        protected override void Invoke(HHIconButton sender)
        {
            HHPicker picker = Binding?.Source as HHPicker;
            picker?.ShowDialog();
        }
    }
}
