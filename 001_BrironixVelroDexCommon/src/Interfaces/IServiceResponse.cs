/*
 * Declares a web service response that loads a response object or JSON text, exposes HTTP status,
 * message and remote exception, reports HasErrors, and clones itself.
 */
using System.Net;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IServiceResponse
    {
        IServiceResponse Clone();

        void LoadResponse(object reponse);

        object GetResponseObject();

        void SetJsonReponse(string json);

        HttpStatusCode StatusCode { get; set; }

        string StatusCodeMessage { get; set; }

        VelroDexRemoteException Exception { get; set; }

        bool HasErrors { get; }
    }
}
