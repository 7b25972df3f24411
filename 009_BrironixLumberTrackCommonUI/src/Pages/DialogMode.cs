/*
 * Display modes a dialog page can take.
 */
namespace Brironix.LumberTrack.Common.UI.Pages
{
    public enum DialogMode
    {
        Alert,
        Header,
        ModalNonDismissable,
        OkCancel,
        Search
    }
}
