namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Threading.Tasks;
    using Common.Objects;
    using Common.Interfaces;

    /// <summary>
    /// This interface defines the methods to access to mobile settings. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IMobileSettings : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        ///  Returns whether the service can get advanced options or not.
        /// </summary>
        /// <returns>
        /// True if advanced options can be retrieved, false otherwise.
        /// </returns>
        Task<bool> CanGetAdvancedOptions();

        /// <summary>
        ///  Returns Mobile Advanced Options.
        /// </summary>
        /// <returns>
        /// An object of type AdvancedOptionsMobile with all the values.
        /// </returns>
        Task<AdvancedOptionsMobile> GetAdvancedOptions();
    }
}
