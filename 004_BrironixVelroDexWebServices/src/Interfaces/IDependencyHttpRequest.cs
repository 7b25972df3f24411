namespace Brironix.VelroDex.WebServices.Interfaces
{
    /// <summary>
    /// Dependency HTTP Request Interface
    /// </summary>
    public interface IDependencyHttpRequest
    {
        /// <summary>
        /// Each call yields a new disposable HTTP client.
        /// </summary>
        IHttpBasic Create();
    }
}
