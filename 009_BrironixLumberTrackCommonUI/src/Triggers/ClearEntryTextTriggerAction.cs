/*
 * Trigger action for an icon button that empties the Entry held as its Binding's Source and then
 * gives that Entry focus.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Triggers
{
    public class ClearEntryTextTriggerAction : TriggerAction<HHIconButton>
    {
        public Binding Binding { get; set; }

        protected override void Invoke(HHIconButton iconButton)
        {
            if (Binding.Source is Entry entry)
            {
                entry.Text = string.Empty;
                entry.Focus();
            }
        }
    }
}
