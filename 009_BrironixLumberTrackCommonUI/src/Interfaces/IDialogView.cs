namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    // Marks a view shown as a dialog over a dimmed page.
    public interface IDialogView
    {
    }
}
