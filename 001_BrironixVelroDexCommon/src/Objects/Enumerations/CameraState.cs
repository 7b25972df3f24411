namespace Brironix.VelroDex.Common.Objects.Enumerations
{
    /// <summary>
    /// Steps of taking a picture, from preview to taken.
    /// </summary>
    public enum CameraState
    {
        Preview,
        WaitingLock,
        WaitingPrecapture,
        WaitingNonPrecapture,
        PictureTaken,
        // the same steps under the names the Camera2 preview uses
        WaitingForPrecapture = WaitingPrecapture,
        ImageCaptured = PictureTaken
    }
}
