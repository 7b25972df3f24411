namespace Brironix.LumberTrack.Common.UI.Enums
{
    // Hardware keys a page reacts to.
    public enum Keyboard
    {
        Kbd_SF7
    }
}
