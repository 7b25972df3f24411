/*
 * Declares platform calls on Entry and Editor controls: cursor placement, text selection, focus,
 * setting text, and editor padding given as four separate sides.
 */
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IDependecyEntry
    {
        void SetCursorAtTheEnd(Entry entry);

        void SelectAllText(Entry entry);

        void SelectAllOnFocus(Entry entry, bool value = false);

        void SetFocus(Entry entry);

        void SetFocus(Editor editor);

        void SetText(Entry entry, string value);

        void SetPadding(Editor entry, int left, int top, int right, int bottom);
    }
}
