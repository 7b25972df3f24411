/*
 * Text colours a number picker exposes: default, current and focused.
 */
using Android.Graphics;

namespace Brironix.VelroDex.Common.Android.Interfaces
{
    public interface INumberPicker
    {
        Color DefaultFontColor { get; }
        Color FontColor { get; set; }
        Color FocusedFontColor { get; }
    }
}
