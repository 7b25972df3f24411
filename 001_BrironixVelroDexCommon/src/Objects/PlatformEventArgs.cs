using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// A hardware key press (such as scanner input) with the page it happened on.
    /// </summary>
    public class KeyPlatformEventArgs : EventArgs
    {
        public KeyPlatformEventArgs(Enum keyCode, char unicodeChar, ContentPage page)
        {
            KeyCode = Convert.ToInt32(keyCode);
            KeyCodeName = keyCode.ToString();
            UnicodeChar = unicodeChar;
            Page = page;
        }

        public int KeyCode { get; }

        public string KeyCodeName { get; }

        public char UnicodeChar { get; }

        public ContentPage Page { get; }

        public bool Handled { get; set; }
    }
}

namespace Brironix.VelroDex.Common.Interfaces
{
    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(StackOrientation orientation)
        {
            Orientation = orientation;
        }

        public StackOrientation Orientation { get; }
    }

    /// <summary>
    /// Binding context of the header and footer templates a page shows.
    /// </summary>
    public class TemplatePageContextBase : BindableObject
    {
    }
}
