namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    /// <summary>
    /// Version and product details read from the platform build.
    /// </summary>
    public interface IDependencyVersion
    {
        string GetVersion();
        string GetProductName();
        string GetCompanyName();
        string GetCopyright();
        string GetInformationalVersion();
    }
}
