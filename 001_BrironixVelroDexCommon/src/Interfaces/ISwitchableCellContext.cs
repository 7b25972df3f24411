/*
 * Declares cell state with a toggle value and a handler for an Enter key sent by the keyboard.
 */
namespace Brironix.VelroDex.Common.Interfaces
{
    public interface ISwitchableCellContext
    {
        bool ToggleValue { get; set; }

        void OnKeyboardSentEnter();
    }
}
