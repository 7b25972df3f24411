namespace Brironix.VelroDex.Common.Interfaces
{
    /// <summary>
    /// A camera that hands back each picture it takes; replaces IDeviceCamera.
    /// </summary>
    public interface ISnapshot : IPhotoCamera
    {
    }
}
