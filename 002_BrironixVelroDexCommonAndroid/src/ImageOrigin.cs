namespace Brironix.VelroDex.Common.Android
{
    ///<summary>
    /// Enumeration to determine the source of the image.
    ///</summary>
    public enum ImageOrigin
    {
        /// <summary>
        /// Camera is 0, so a default ImageOrigin means Camera.
        /// </summary>
        Camera,
        Gallery
    }
}
