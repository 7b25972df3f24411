/*
 * Defines the document service: adding a confirmation image for a user, an availability check, and
 * the not-fully-paid cash sale check.
 */
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IDocumentService : IConfirmationDataManager, IServiceBase
    {
        Task<string> AddConfirmationImage(int userID, ConfirmationImage image);
        Task<bool> IsThisServiceAvailable();
        Task<bool> IsNotFullyPaidCashSale(int orderNumber);
    }
}
