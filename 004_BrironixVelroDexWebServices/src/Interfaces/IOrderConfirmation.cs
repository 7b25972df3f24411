namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Threading.Tasks;
    using Common.Objects.Enumerations;
    using Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;
    using OrderStatus = Brironix.VelroDex.Common.Objects.OrderStatus;

    /// <summary>
    /// Interface used to have an agnostic way to call confirmation funcions. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IOrderConfirmation : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Sets the confirmation of the specified order number by using the confirmation type
        /// </summary>
        /// <param name="userID">The user id</param>
        /// <param name="clientID">The client id</param>
        /// <param name="token">The user token</param>
        /// <param name="order">The order which is about to change its confirmation status.</param>
        /// <param name="status">The status to assign to that order</param>
        /// <returns>A string with a value of 'SuccessInsert' if the insert was successful otherwise a status code</returns>
        Task<string> SetOrderStatus(int userID, string clientID, string token, OrderStatus order, bool status);

        /// <summary>
        /// Add an image to an order confirmation attempt
        /// </summary>
        /// <param name="userID">The user id</param>
        /// <param name="clientID">The client id</param>
        /// <param name="token">The user token</param>
        /// <param name="documentType">The type of document to save (confirmation image or delivery image).</param>
        /// <param name="orderNumber">Order number to assign</param>
        /// <param name="image">The full image object include extension, text and byte array</param>
        /// <returns>A string with a value of 'SuccessInsert' if the insert was successful otherwise a status code</returns>
        Task<string> AddTypedConfirmationImage(int userID, string clientID, string token, int documentType, int orderNumber, ConfirmationImage image);

        /// <summary>
        /// Add a location delivery to an order confirmation attempt
        /// </summary>
        /// <param name="token">The user token</param>
        /// <param name="clientID">Client id</param>
        /// <param name="userID">The user id</param>
        /// <param name="ol">Values to add as a location confirmation</param>
        /// <returns>A string with a value of 'SuccessInsert' if the insert was successful otherwise a status code</returns>
        Task<string> AddLocationDelivery(string clientID, string token, int userID, OrderLocation ol);

        /// <summary>
        /// Calls a web method to load the default settings from the back office.
        /// Set those obtained settings to the global variables in the application.
        /// </summary>
        /// <param name="clientID">The client id</param>
        /// <param name="token">The user token</param>
        /// <param name="userID">The User Id</param>
        /// <returns>A keyValue </returns>
        Task<string> LoadRemoteConfigurationSettings(string clientID, string token, int userID);
    }
}
