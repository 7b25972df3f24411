/*
 * Page orientation choices for a report: portrait or landscape.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public enum PageOrientation
    {
        Portrait,
        Landscape
    }
}
