namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// Defines an object that is able to report errors.
    /// </summary>
    public interface IErrors
    {
        /// <summary>
        /// Indicates if there are any errors.
        /// </summary>
        /// <returns>True if there are errors, Otherwhise false.</returns>
        bool HasErrors();
    }
}
