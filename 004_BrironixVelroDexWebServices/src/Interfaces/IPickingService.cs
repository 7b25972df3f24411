namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;

    /// <summary>
    /// Interface to manage the Picking Service. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IPickingService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Asynchronous method to get a product name, manufacturer code and type from system option.
        /// </summary>
        /// <param name="clientID">Client identificator.</param>
        /// <param name="token">User token.</param>
        /// <param name="userID">User Identificator.</param>
        /// <param name="branchID">Branch Identificator.</param>
        /// <returns>A collection of <see cref="Brironix.VelroDex.Common.Objects.ServiceResponse{T}"/> of type string containing the system option.</returns>
        Task<WebServiceCallResult<Dictionary<int, string>>> GetPickingZones(string clientID, string token, int userID, int branchID);

        /// <summary>
        /// Asynchronous method to set an order picked.
        /// </summary>
        /// <param name="userID">The user identification.</param>
        /// <param name="clientID">The client identification.</param>
        /// <param name="token">The user token.</param>
        /// <param name="orderHeader">The picking detail object containing the order information.</param>
        /// <param name="orderLines">The list of pick lines.</param>
        /// <returns>A collection of <see cref="Brironix.VelroDex.Common.Objects.ServiceResponse{T}"/> of type string containing the successful or error message..</returns>
        Task<WebServiceCallResult<string>> SetOrderPicked(int userID, string clientID, string token, PickingDetail orderHeader, List<PickingLineDetail> orderLines);

        /// <summary>
        /// Asynchronous method to get an order header.
        /// </summary>
        /// <param name="clientID">The client identification.</param>
        /// <param name="token">The user token.</param>
        /// <param name="userID">User Identificator.</param>
        /// <param name="branchID">Branch Identificator.</param>
        /// <param name="orderID">The Order identification.</param>
        /// <param name="allowPickingOrdersWaitingForStock">Whether the service allow picking orders waiting for stock</param>
        /// <returns>An object of <see cref="Brironix.VelroDex.Common.Objects.OrderHeader"/> containing the order information.</returns>
        Task<WebServiceCallResult<OrderHeader>> GetOrderHeader(string clientID, string token, int userID, int branchID, int orderID, bool allowPickingOrdersWaitingForStock);

        /// <summary>
        /// Asynchronous method to get an order header.
        /// </summary>
        /// <param name="clientID">The client identification.</param>
        /// <param name="token">The user token.</param>
        /// <param name="userID">Userd identificator.</param>
        /// <param name="orderID">The Order identification.</param>
        /// <returns>An object of <see cref="Brironix.VelroDex.Common.Objects.OrderHeader"/> containing the order information.</returns>
        Task<WebServiceCallResult<List<OrderLine>>> GetOrderLines(string clientID, string token, int userID, int orderID);

        /// <summary>
        /// Asynchronous method to get a list of barcodes of an order.
        /// </summary>
        /// <param name="clientID">The client identification.</param>
        /// <param name="token">The user token.</param>
        /// <param name="userID">The User identification.</param>
        /// <param name="orderID">The Order identification.</param>
        /// <returns> A list of OrderLineBarcodes associated to the order on parameters</returns>
        Task<WebServiceCallResult<List<OrderLineBarCode>>> GetOrderLineBarCodes(string clientID, string token, int userID, int orderID);

        /// <summary>
        /// Asynchronous method to get the Cut to length data of the product selected in the picking line.
        /// </summary>
        /// <param name="clientID">The client identification.</param>
        /// <param name="token">The user token.</param>
        /// <param name="userID">Userd identificator.</param>
        /// <param name="orderID">The Order identification.</param>
        /// <returns>An object of <see cref="Brironix.VelroDex.Common.Objects.OrderHeader"/> containing the order information.</returns>
        Task<WebServiceCallResult<List<ProductPack>>> GetProductPacks(string clientID, string token, int userID, int orderID);

        /// <summary>
        /// Asynchronous method to search orders.
        /// </summary>
        /// <param name="clientID">The client identification.</param>
        /// <param name="token">The user token.</param>
        /// <param name="userID">Userd identificator.</param>
        /// <param name="pickingZone">The Picking zone identificator.</param>
        /// <param name="branchID">Branch Identificator.</param>
        /// <param name="startDate">The search start date.</param>
        /// <param name="endDate">The search end date.</param>
        /// <param name="allowPickingOrdersWaitingForStock">Whether the service allow picking orders waiting for stock</param>
        /// <returns>A collection of <see cref="Brironix.VelroDex.Common.Objects.ServiceResponse{T}"/> of type OrderHeader with a collection of orders as result if the operation was succesful.</returns>
        Task<WebServiceCallResult<List<OrderHeader>>> SearchOrders(string clientID, string token, int userID, string pickingZone, int branchID, DateTime startDate, DateTime endDate, bool allowPickingOrdersWaitingForStock);

        /// <summary>
        /// Asynchronous method to get the precise picking style of the client.
        /// </summary>
        /// <param name="clientID">The client identification.</param>
        /// <param name="token">The user token.</param>
        /// <param name="userID">User Identificator.</param>
        /// <returns>A collection of <see cref="Brironix.VelroDex.Common.Objects.ServiceResponse{T}"/> of type StandardPickingStyle with the picking style as result if the operation was succesful.</returns>
        Task<WebServiceCallResult<StandardPickingStyle>> GetPickingStyle(string clientID, string token, int userID);

        /// <summary>
        /// Asynchronous method to get a product name, code and type of a product from B.O.
        /// </summary>
        /// <param name="clientID">Client identificator.</param>
        /// <param name="token">User token.</param>
        /// <param name="userID">User Identificator.</param>
        /// <param name="orderID">Order identificator.</param>
        /// <returns>An object of <see cref="Brironix.VelroDex.Common.Objects.ServiceResponse{T}"/> of type string containing the product type.</returns>
        Task<WebServiceCallResult<Dictionary<int, string>>> GetPickingZonesByOrderID(string clientID, string token, int userID, int orderID);

        /// <summary>
        /// Asyncronous method to get a list of picking order history.
        /// </summary>
        /// <param name="clientID">Client identificator.</param>
        /// <param name="token">User token.</param>
        /// <param name="userID">User Identificator.</param>
        /// <param name="orderID">Order identificator.</param>
        /// <returns>An object of <see cref="Brironix.VelroDex.Common.Objects.ServiceResponse{T}"/> of type OrderPickingHistory with a collection of order picking history for the given order number.</returns>
        Task<WebServiceCallResult<List<OrderPickingHistory>>> GetOrderPickingHistory(string clientID, string token, int userID, int orderID);

        /// <summary>
        /// Asynchronous method to search a substitution for an specific product on a picking order.
        /// </summary>
        /// <param name="clientID">Client identificator.</param>
        /// <param name="token">User token.</param>
        /// <param name="userID">User Identificator.</param>
        /// <param name="orderID">Order identificator.</param>
        /// <param name="productID">Product identificator.</param>
        /// <returns>An object of <see cref="Brironix.VelroDex.Common.Objects.ServiceResponse{T}"/> of type OrderLine with the line picking details.</returns>
        Task<WebServiceCallResult<OrderLine>> GetSubstitution(string clientID, string token, int userID, int orderID, string productID);
    }
}
