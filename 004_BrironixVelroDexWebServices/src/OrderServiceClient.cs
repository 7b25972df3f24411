/*
 * Client for the Order controller, registered with the Xamarin.Forms dependency service, that
 * checks and posts an order's status. Both calls address a Status segment followed by the order
 * number and run inside a thread-pool task.
 */
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;


[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.OrderServiceClient))]
namespace Brironix.VelroDex.WebServices
{
    public class OrderServiceClient : RestServiceClient, IOrderService
    {
        protected override string ControllerName { get { return "Order"; } }

        #region IMobileOrderDataSource

        public System.Threading.Tasks.Task<bool> IsSetStatusServerAvailable(int orderNumber)
        {
            return System.Threading.Tasks.Task.Run(async () =>
            {
                var result = await this.HeadAsync(new[] { "Status", orderNumber.ToString() }).ConfigureAwait(false);

                return result.Response;

            });
        }

        public Task<string> SetStatusAsync(MobileOrderStatusDetail mobileOrderStatus)
        {
            return Task.Run(async () =>
            {
                var result = await PostAsync<string, MobileOrderStatusDetail>(mobileOrderStatus, new[] { "Status", mobileOrderStatus.OrderNumber.ToString() }).ConfigureAwait(false);

                // A 200 reply gives the server's string. Any other status code gives the message
                // of result.Exception instead.
                var resultMessage = result.StatusCode == System.Net.HttpStatusCode.OK ? result.Response : result.Exception.Message;

                // The generic text "An error has occurred." and a null message both become "OK".
                // Any other text, including other error messages, is returned to the caller as it
                // stands.
                if (resultMessage == "An error has occurred.")
                {
                    return "OK";
                }

                return resultMessage ?? "OK";
            });
        }

        #endregion
    }
}
