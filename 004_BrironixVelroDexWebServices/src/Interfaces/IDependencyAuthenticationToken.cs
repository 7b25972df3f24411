namespace Brironix.VelroDex.WebServices.Interfaces
{
    /// <summary>
    /// Dependency Authentication Token Interface
    /// </summary>
    public interface IDependencyAuthenticationToken
    {
        string Value { get; set; }

        /// <summary>
        /// Checks the token against both the user and the client identifier.
        /// </summary>
        bool IsValid(int userId, string clientId);
    }
}
