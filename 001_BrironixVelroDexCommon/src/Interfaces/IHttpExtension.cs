namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IHttpExtension
    {
        /// <summary>
        /// Check for online capabilities
        /// </summary>
        bool IsOnline { get; }
    }
}
