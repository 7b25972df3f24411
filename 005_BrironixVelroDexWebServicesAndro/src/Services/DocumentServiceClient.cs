/*
 * Uploads a typed confirmation image through a generated document web-service proxy and turns the
 * call result into a message string. The class is registered with Xamarin.Forms DependencyService,
 * so callers obtain it through the IDocument interface. DataSource and Timeout are set-only and
 * write straight into the proxy that the constructor creates. Each upload runs on a thread-pool
 * task. It locks the proxy, installs a fresh authentication header, makes the remote call and
 * reads the message back from a shared field before the lock is released.
 */
using Brironix.VelroDex.Common.Extensions;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.VelroDex.WebServices.Android.Services.DocumentServiceClient))]
namespace Brironix.VelroDex.WebServices.Android.Services
{
    public class DocumentServiceClient : IDocument
    {
        private DocumentService.DocumentService service;

        public string DataSource
        {
            set
            {
                // The page name is joined to the base with a slash, so a base of "base" gives
                // "base/DocumentService.asmx"; a base ending in a slash keeps it and gives
                // "base//DocumentService.asmx".
                service.Url = string.Format("{0}/{1}", value, "DocumentService.asmx");
            }
        }

        public int Timeout
        {
            set
            {
                // Scales the value by 1000 before storing it on the proxy, so 30 becomes 30000.
                service.Timeout = value * 1000;
            }
        }
        public DocumentServiceClient()
        {
            service = new DocumentService.DocumentService();
        }
        /// <summary>
        /// Holds the result message of the latest upload. It is shared across calls on this
        /// instance and is written and read while the proxy is locked.
        /// </summary>
        private string codeResult = string.Empty;
        private delegate T RemoteMethodBody<T>();

        /// <summary>
        /// The lock covers both the header setup and f, so one caller's credentials cannot be
        /// swapped in mid-request by another call on this instance; f's return value is passed
        /// straight out.
        /// </summary>
        private T ApplyMethod<T>(string clientID, string token, int userID, RemoteMethodBody<T> f)
        {
            lock (service)
            {
                service.AuthenticationHeaderValue = new DocumentService.AuthenticationHeader();
                service.AuthenticationHeaderValue.ClientId = clientID;
                service.AuthenticationHeaderValue.Token = new DocumentService.AuthenticationToken();
                service.AuthenticationHeaderValue.Token.Value = token;
                service.AuthenticationHeaderValue.UserId = userID;
                return f();
            }
        }
        private string GetFailureMessage(DocumentService.WebServiceCallResult result)
        {
            string resultMessage = string.Empty;
            if (result.ResultCode == DocumentService.WebServiceResultCode.OK)
            {
                resultMessage = "Ok";
            }
            // Any result code other than OK or Error leaves the message as an empty string.
            if (result.ResultCode == DocumentService.WebServiceResultCode.Error)
            {
                resultMessage = result.ErrorMessage;
            }
            return resultMessage;
        }

        public Task<string> AddTypedConfirmationImage(int userID, string clientID, string token, int documentTypeId, int documentNumber, ConfirmationImage image)
        {
            return Task.Run(() =>
            {
                // Runs before the lock is taken; an exception here faults the returned task and no
                // remote call is made.
                WebServicesFactory.ThrowDisconnected(this);
                Action task = () =>
                {
                    // The integer type id is cast to the proxy's enum without a range check.
                    DocumentService.WebServiceCallResult result = service.AddTypedConfirmationImage((DocumentService.DocumentType)documentTypeId, documentNumber, userID,
                        image.TimestampCreation, image.FileExtension, image.ImageIntent, image.ImageData);

                    codeResult = this.GetFailureMessage(result);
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
