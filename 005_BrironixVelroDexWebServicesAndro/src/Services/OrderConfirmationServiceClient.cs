/*
 * Sends order delivery status, confirmation images and delivery coordinates to an
 * order-confirmation web service, and reads one configuration setting from it. Each public method
 * starts a thread-pool task and builds an action that makes the remote call and stores a message
 * in the shared codeResult field. That action then runs through ApplyMethod, which first locks the
 * proxy and installs a fresh authentication header. GetFailureMessage turns server results into
 * "Ok", a shortened known error or the raw error text. The class is registered with Xamarin.Forms
 * DependencyService under IOrderConfirmation.
 */
using System;
using System.Threading.Tasks;
using Brironix.VelroDex.Common.Extensions;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;


[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.Android.Services.OrderConfirmationServiceClient))]
namespace Brironix.VelroDex.WebServices.Android.Services
{
    public class OrderConfirmationServiceClient : IOrderConfirmation
    {
        private OrderConfirmationService.OrderConfirmationService service;

        public string DataSource
        {
            set
            {
                // The page name is joined to the base with a slash, so "base" becomes
                // "base/orderConfirmationService.asmx".
                service.Url = string.Format("{0}/{1}", value, "orderConfirmationService.asmx");
            }
        }

        public int Timeout
        {
            set
            {
                // The value is multiplied by 1000 before it reaches the proxy, so 45 becomes
                // 45000.
                service.Timeout = value * 1000;
            }
        }

        public OrderConfirmationServiceClient()
        {
            service = new OrderConfirmationService.OrderConfirmationService();
        }

        /// <summary>
        /// Holds the message from the latest call. It is shared by every method on this instance
        /// and is written and read while the proxy is locked.
        /// </summary>
        private string codeResult = "";

        private delegate T RemoteMethodBody<T>();

        /// <summary>
        /// The status argument is not sent to the server; it only controls how a "Could not set
        /// order status:" error is reworded.
        /// </summary>
        public Task<string> SetOrderStatus(int userID, string clientID, string token, OrderStatus order, bool status)
        {
            return Task.Run(() =>
            {
                WebServicesFactory.ThrowDisconnected(this);
                // A null MarkAsDelivered or MarkAsPodReturned is sent as false, the same as an
                // explicit false.
                bool delivered = order.MarkAsDelivered.HasValue && order.MarkAsDelivered.Value;
                bool pod = order.MarkAsPodReturned.HasValue && order.MarkAsPodReturned.Value;
                Action task = () =>
                {
                    OrderConfirmationService.WebServiceCallResult result =
                        service.SetOrderStatusWithUserId(order.OrderNumber, delivered, pod, userID);
                    codeResult = this.GetFailureMessage(result, status);
                };
                return ApplyMethod<string>(clientID, token, userID, () =>
                {
                    task();
                    return codeResult;
                });
            });
        }
        /// <summary>
        /// The header is rebuilt on every call, and the lock covers both the header and f.
        /// Concurrent calls on one instance therefore cannot send each other's client id, token or
        /// user id, and codeResult is read back before another call can overwrite it.
        /// </summary>
        private T ApplyMethod<T>(string clientID, string token, int userID, RemoteMethodBody<T> f)
        {
            lock (service)
            {
                service.AuthenticationHeaderValue = new OrderConfirmationService.AuthenticationHeader();
                service.AuthenticationHeaderValue.ClientId = clientID;
                service.AuthenticationHeaderValue.Token = new OrderConfirmationService.AuthenticationToken();
                service.AuthenticationHeaderValue.Token.Value = token;
                service.AuthenticationHeaderValue.UserId = userID;
                return f();
            }
        }
        /// <summary>
        /// OK maps to "Ok". An Error whose text starts with one of four known sentences is cut down
        /// to that sentence, and anything after it is dropped, so "Order is already POD returned.
        /// X" gives "Order is already POD returned.". Any other code gives an empty string.
        /// </summary>
        private string GetFailureMessage(OrderConfirmationService.WebServiceCallResult result, bool status)
        {
            string resultMessage = "";

            if (result.ResultCode == OrderConfirmationService.WebServiceResultCode.OK)
            {
                resultMessage = "Ok";
            }
            else if (result.ResultCode == OrderConfirmationService.WebServiceResultCode.Error)
            {
                // StartsWith is called on ErrorMessage directly, so a null message here throws and
                // faults the caller's task.
                if (result.ErrorMessage.StartsWith("The specified order does not exist or has been deleted."))
                {
                    resultMessage = "The specified order does not exist or has been deleted.";
                }
                else if (result.ErrorMessage.StartsWith("Order is not marked as picked yet."))
                {
                    resultMessage = "Order is not marked as picked yet.";
                }
                else if (result.ErrorMessage.StartsWith("Order is already delivered/collected."))
                {
                    resultMessage = "Order is already delivered/collected.";
                }
                else if (result.ErrorMessage.StartsWith("Order is already POD returned."))
                {
                    resultMessage = "Order is already POD returned.";
                }
                else if (result.ErrorMessage.StartsWith("Could not set order status:"))
                {
                    // When status is false, the prefix is replaced by a sentence saying the image
                    // will still be added, and the rest of the server text is kept; when status is
                    // true, the full server text is returned unchanged.
                    if (!status)
                    {
                        resultMessage = result.ErrorMessage.Replace("Could not set order status:", "An error occurred updating the status for this order. Your image will still be added.");
                    }
                    else
                    {
                        resultMessage = result.ErrorMessage;
                    }
                }
                else
                {
                    resultMessage = result.ErrorMessage;
                }
            }
            return resultMessage;
        }

        public Task<string> AddTypedConfirmationImage(int userID, string clientID, string token, int documentType, int orderNumber, ConfirmationImage image)
        {
            return Task.Run(() =>
            {
                WebServicesFactory.ThrowDisconnected(this);
                Action task = () =>
                {
                    // documentType is not passed on; only the order number, user id and image
                    // fields are sent.
                    OrderConfirmationService.WebServiceCallResult result = service.AddTypedConfirmationImage(orderNumber, userID, image.TimestampCreation, image.FileExtension, image.ImageIntent, image.ImageData);
                    // Passing false means a "Could not set order status:" error is reworded to say
                    // the image will still be added.
                    codeResult = this.GetFailureMessage(result, false);
                };
                return ApplyMethod<string>(clientID, token, userID, () =>
                {
                    task();
                    return codeResult;
                });
            });
        }

        /// <summary>
        /// Unlike SetOrderStatus, this method takes the client id and token before the user id.
        /// </summary>
        public Task<string> AddLocationDelivery(string clientID, string token, int userID, OrderLocation location)
        {
            return Task.Run(() =>
            {
                WebServicesFactory.ThrowDisconnected(this);
                Action task = () =>
                {
                    OrderConfirmationService.WebServiceCallResult result = service.SetOrderLocation(location.OrderNumber, location.Latitude, location.Longitude, userID);
                    codeResult = this.GetFailureMessage(result, false);
                };
                return ApplyMethod<string>(clientID, token, userID, () =>
                {
                    task();
                    return codeResult;
                });
            });
        }

        public Task<string> LoadRemoteConfigurationSettings(string clientID, string token, int userID)
        {
            return Task.Run(() =>
            {
                WebServicesFactory.ThrowDisconnected(this);
                Action task = () =>
                {
                    // The setting name is fixed at "CollectedNaming", and the result code is not
                    // consulted; Value is returned as it comes back.
                    OrderConfirmationService.WebServiceCallResultOfString result = service.GetConfigurationSetting("CollectedNaming");

                    codeResult = result.Value;
                };
                return ApplyMethod<string>(clientID, token, userID, () =>
                {
                    task();
                    return codeResult;
                });
            });
        }
    }
}
