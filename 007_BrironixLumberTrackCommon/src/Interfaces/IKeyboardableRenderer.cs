namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// Interface defining the methods required for a Xamarin.Forms "renderer" object to implement to capture hardware key events.
    /// </summary>
    /// <typeparam name="TKeycode">The type representing the platform's keycode type.</typeparam>
    /// <typeparam name="TKeyEvent">The type representing the platform's key event type.</typeparam>
    public interface IKeyboardableRenderer<TKeycode, TKeyEvent>
    {
        /// <summary>
        /// Handles a key-up event.
        /// </summary>
        /// <param name="keyCode">The key code.</param>
        /// <param name="e">The key event.</param>
        /// <returns>true if the event was handled; false if it was not.</returns>
        bool OnKeyUp(TKeycode keyCode, TKeyEvent e);
    }
}
