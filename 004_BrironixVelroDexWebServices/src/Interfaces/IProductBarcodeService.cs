using System.Collections.Generic;
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public partial interface IProductBarcodeService : IConfirmationDataManager, IServiceBase
    {
    }
}
