namespace Brironix.VelroDex.WebServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brironix.VelroDex.Common.Interfaces;
    using Brironix.VelroDex.Common.Objects;
    using Brironix.VelroDex.WebServices.Objects;

    /// <summary>
    /// This interface defines all the methods to manage Stock Data. Create an object of this interface having either the WCF or Rest implementation and use it.
    /// </summary>
    public interface IStockService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// Utility method to check if the server is available.
        /// </summary>
        /// <returns>
        /// A boolean value that indicates whether the server was available or not.
        /// </returns>
        Task<bool> IsThisServiceAvailable();

        /// <summary>
        /// Asynchronous method to check if Permissions By Product Tab service is available.
        /// </summary>
        /// <returns>A boolean value indicating whether the service is available or not.</returns>
        Task<bool> IsPermissionsByProductTabSvcAvailable();

        /// <summary>
        /// Asynchronous method to check if sending a null supplier is allowed.
        /// </summary>
        /// <returns>A boolean value indicating whether sending a null supplier is allowed or not.</returns>
        Task<bool> CanSendNullSupplier();

        /// <summary>
        /// Asynchronous method to get the selling price change data for the provided product from today onwards.
        /// </summary>
        /// <param name="productId">The product Id for which to retrieve selling price change data.</param>
        /// <param name="branchId">The Id of the branch that is requesting the data.</param>
        /// <returns>A list of selling price changes for the provided product and from today onwards.</returns>
        Task<List<PriceChange>> GetSellingPriceChanges(int productId, int branchId);

        /// <summary>
        /// Asynchronous method to check if Process Price Changes service is available.
        /// </summary>
        /// <returns>A boolean value indicating whether the service is available or not.</returns>
        Task<bool> IsProcessPriceChangesAvailable();

        /// <summary>
        /// Asynchronous method to process a list of price changes by updating current prices and saving old prices history.
        /// </summary>
        /// <param name="priceChanges">The list of price changes to be processed.</param>
        /// <param name="userID">User Id.</param>
        /// <param name="branchID">Branch id.</param>
        /// <returns>A boolean value indicating whether the action was successful or not.</returns>
        Task<bool> ProcessPriceChanges(List<PriceChange> priceChanges, int userID, int branchID);

        /// <summary>
        /// Asynchronous method to Get a list of Suppliers.
        /// </summary>
        /// <returns>A list of suppliers.</returns>
        Task<List<Supplier>> GetSuppliers();

        /// <summary>
        /// Asynchronous method to Send Purchase Requests to back office.
        /// </summary>
        /// <param name="UserID">The user identification.</param>
        /// <param name="purchaseRequests">A list of Purchase Requests.</param>
        /// <returns>A list of objects of type PurchaseRequest indicating the result the operation.</returns>
        Task<List<PurchaseRequest>> SendPurchaseRequests(int UserID, List<PurchaseRequest> purchaseRequests);

        /// <summary>
        /// Asynchronous method to Send Label Requests to back office.
        /// </summary>
        /// <param name="UserID">The user identification.</param>
        /// <param name="labelRequests">A list of label Requests.</param>
        /// <returns>A list of objects of type LabelRequest indicating the result the operation.</returns>
        Task<List<LabelRequest>> SendLabelRequests(int UserID, List<LabelRequest> labelRequests);

        /// <summary>
        /// Asynchronous method to Send a Label Request to back office.
        /// </summary>
        /// <param name="userId">The user identification.</param>
        /// <param name="labelRequest">Object that contains the information about a label request to send.</param>
        /// <returns>A boolean indicating the result of the operation.</returns>
        Task<bool> SendLabelRequest(int userId, LabelRequest labelRequest);

        /// <summary>
        /// Asynchronous method to Send a Purchase Request to back office.
        /// </summary>
        /// <param name="userID">The user identification.</param>
        /// <param name="purchaseRequest">Object that contains the information about a purchase request to send.</param>
        /// <returns>A boolean indicating the result of the operation.</returns>
        Task<bool> SendPurchaseRequest(int userID, PurchaseRequest purchaseRequest);

        /// <summary>
        /// Asynchronous method to Print Label Requests.
        /// </summary>
        /// <param name="userID">The user identification.</param>
        /// <param name="printingMode">Value that defines where the labels should be print: the default value is configured from back office but the operator could change it by using this param. Default value = -1, Web Screen = 0, Printer = 1.</param>
        /// <param name="labelRequests">A list of label requests that must be printed.</param>
        /// <returns>A collection of LabelsRequestResult that contains the information required to print them. This could be an error message or a url printing (depending of printingMode) or in the future it could contain a base 64 string with the printing data in zpl or epl2 format.</returns>
        Task<List<LabelsRequestResult>> PrintLabelRequests(int userID, int printingMode, List<LabelRequest> labelRequests);

        /// <summary>
        /// Asynchronous method to Get Label Templates to be used to print a Product Label.
        /// </summary>
        /// <returns>A collection of LabelTemplate containing the templates configured to print.</returns>
        Task<List<LabelTemplate>> GetLabelTemplates();

        /// <summary>
        /// Asynchronous method to Post Bin Locations to a product.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="branchID">The branch identifier.</param>
        /// <param name="productID">The product identifier.</param>
        /// <param name="binLocations">The bin locations.</param>
        /// <returns>A boolean indicating the result of the operation.</returns>
        Task<bool> PostBinLocations(int userID, int branchID, int productID, string binLocations);

        /// <summary>
        /// Asynchronous method to get a list of pricing types.
        /// </summary>
        /// <param name="application">The application using this service.</param>
        /// <returns>A key value pair conteining a list of prices from 1 to 10 and associated name from B.O.</returns>
        Task<IEnumerable<KeyValuePair<int, string>>> GetProductTypes(string application = "StockVerification");

        /// <summary>
        /// Asynchronous method to get the product per ID and product description.
        /// </summary>
        /// <param name="branchId">The branch identifier.</param>
        /// <param name="productId">The product identifier.</param>
        /// <param name="purchasing">Indicates whether the request is coming from Purchasing to return only Purchasing codes</param>
        /// <returns>A List with the Pers and the product description.</returns>
        Task<List<ProductPerCode>> GetProductPerCodes(int branchId = 0, int productId = 0, bool purchasing = false);

        /// <summary>
        /// Asynchronous method to get a products relation with their per codes and per group.
        /// </summary>
        /// <param name="productGroupingParameters">The parameters required to filter the list of grouped products (manufacturer code and employee Id are required in the parameters, otherwise an exception will throw).</param>
        /// <returns>A collection of objects of ProductPerCode.</returns>
        Task<IEnumerable<ProductPerCode>> GetProductsPerCodes(ProductGroupingParameters productGroupingParameters);

        /// <summary>
        /// Asynchronous method to get a collection of Products based on the specified parameters.
        /// </summary>
        /// <param name="productGroupingParameters">The parameters required to filter the list of products (manufacturer code and employee Id are required in the parameters, otherwise an exception will throw).</param>
        /// <returns>A collection of Products.</returns>
        Task<IEnumerable<ProductDetail>> GetProducts(ProductGroupingParameters productGroupingParameters);
    }
}
