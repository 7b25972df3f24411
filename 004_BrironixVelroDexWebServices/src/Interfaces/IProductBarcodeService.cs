using System.Collections.Generic;
using System.Threading.Tasks;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;

namespace Brironix.VelroDex.WebServices.Interfaces
{
    public interface IProductBarcodeService : IConfirmationDataManager, IServiceBase
    {
        /// <summary>
        /// This method will call the servcice GetProductBarcodeByStockCountID
        /// return  a list with all different product barcodes for a
        /// single StockCountProduct list.
        /// </summary>
        Task<ServiceResponse<IEnumerable<StockCountProductBarCode>>> GetProductBarcodeByStockCountID(int stockCountID);

        /// <summary>
        /// This method will call the servcice GetProductBarcodeByOrderID
        /// return  a list with all different product barcodes for a
        /// single productOrderLines list.
        /// </summary>
        Task<ServiceResponse<IEnumerable<OrderLineBarCode>>> GetProductBarcodeByOrderID(int orderID);

        /// <summary>
        /// Looks up the Per for a single scanned barcode.
        /// </summary>
        Task<ServiceResponse<Per>> GetPerByProductBarcode(string productBarcode); 
    }
}
