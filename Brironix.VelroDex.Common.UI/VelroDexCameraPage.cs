namespace Brironix.VelroDex.Common.UI
{
    /// <summary>
    /// A VelroDex page showing the camera; on Android it fades as it leaves and comes back.
    /// </summary>
    public class VelroDexCameraPage : VelroDexContentPage
    {
    }
}
