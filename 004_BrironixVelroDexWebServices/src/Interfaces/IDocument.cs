/*
 * Defines an upload of a confirmation image tied to a document type and number, taking user,
 * client and token explicitly.
 */
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IDocument : IConfirmationDataManager, IServiceBase
    {
        Task<string> AddTypedConfirmationImage(int userID, string clientID, string token, int documentTypeId, int documentNumber, ConfirmationImage image);
    }
}
