/*
 * Declares page calls to set a navigation title, react to or force orientation, and send a soft
 * back press.
 */
namespace Brironix.VelroDex.Common
{
    public interface INavigationPage
    {
        void SetNavigationTitle(string title);

        void OrientationChanged();

        void SetPortraitOrientation();

        void SetLandscapeOrientation();

        void SendSoftBackButton();
    }
}
