/*
 * Talks to the "Document" controller and is registered with the Xamarin.Forms DependencyService.
 * It uploads confirmation images, checks whether an order is a cash sale that is not fully paid,
 * and probes availability. The availability probe first sends a HEAD to the controller and, only
 * on OK, asks the "Signatures" endpoint for its boolean answer.
 */
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.DocumentServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class DocumentServiceClient : RestServiceClient, IDocumentService
    {
        protected override string ControllerName
        {
            get { return "Document"; }
        }

        public async Task<string> AddConfirmationImage(int userID, ConfirmationImage image)
        {
            Dictionary<string, object> queryString = new Dictionary<string, object>();
            queryString.Add("userID", userID);

            ServiceResponse<AddConfirmationImageResult> confirmationResult =
                await PostAsync<AddConfirmationImageResult, ConfirmationImage>(image, queryString);

            // The caller receives the ErrorMessage of the upload result rather than a success
            // flag.
            return confirmationResult.Response.ErrorMessage;
        }

        /// <summary>
        /// IsNotFullyPaidCashSale
        /// </summary>
        /// <param name="orderNumber"></param>
        /// <returns></returns>
        public async Task<bool> IsNotFullyPaidCashSale(int orderNumber)
        {
            Dictionary<string, object> queryString = new Dictionary<string, object>();
            queryString.Add("orderNumber", orderNumber.ToString());

            var confirmationResult = await GetAsync<bool>(queryString, suppressInformation: false);

            // When the response carries a compatibility warning, the answer is false whatever
            // Response holds.
            if (confirmationResult.HasCompatibilityWarning == true)
                return false;

            return confirmationResult.Response;
        }

        /// <summary>
        /// Determine is this service is available
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsThisServiceAvailable()
        {
            // An unreachable or non-OK controller short-circuits to false without the second
            // request.
            var confirmationResult = await HeadAsync();
            if (confirmationResult.StatusCode != System.Net.HttpStatusCode.OK)
                return false;

            // confirmationResult is reused for the GET. Its boolean Response becomes the final
            // answer.
            confirmationResult = await GetAsync<bool>(new[] { "Signatures" }, suppressInformation: false);
            return confirmationResult.Response;
        }
    }
}
