/*
 * Serves order-confirmation requests from a local data source. Each interface method passes the
 * stored DataSource path to a base-class helper. Most failures come back as the string "Error"
 * rather than as exceptions. Work that runs synchronously in the base class is moved onto a
 * thread-pool task with Task.Run.
 */
using System;
using System.Threading.Tasks;
using Brironix.VelroDex.Common;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.Delivery.Data
{
    public class OrderConfirmationLocalDB : VelroDexDeliveryLocalDB, IOrderConfirmation
    {
        #region Properties

        public string DataSource { get; set; }
        public int Timeout { get; set; }

        #endregion

        #region --- Constructors ---

        /// <summary>
        /// Only stores the path; no data source is opened or checked here.
        /// </summary>
        public OrderConfirmationLocalDB(string DataSource) : base()
        {
            this.DataSource = DataSource;
        }

        #endregion

        #region --- Interface Implementation ---

        /// <summary>
        /// Writes the order number and document type onto the caller's image object before saving
        /// it, so the caller sees those changes afterwards. Any exception gives "Error".
        /// </summary>
        public Task<string> AddTypedConfirmationImage(int userID, string clientID, string token, int documentType, int orderNumber, ConfirmationImage image)
        {
            return Task.Run(() =>
            {
                var sourcePath = DataSource;
                try
                {
                    image.OrderNumber = orderNumber;
                    image.DocumentType = documentType;

                    AddConfirmationImage(sourcePath, image);

                    return "Ok";
                }
                #region Catchs

                catch (Exception)
                {
                }
                #endregion
                return "Error";
            });
        }

        /// <summary>
        /// Awaits the base overload that takes the path; the task completes with "Ok" or, on any
        /// exception, "Error".
        /// </summary>
        public async Task<String> SetOrderStatus(int userID, string clientID, string token,
            OrderStatus orderStatus, Boolean status)
        {
            try
            {
                await SetOrderStatus(DataSource, orderStatus);
                return "Ok";
            }
            #region Catchs

            catch (Exception)
            {
            }

            #endregion
            return "Error";
        }

        public Task<string> AddLocationDelivery(string clientID, string token, int userID, OrderLocation location)
        {
            return Task.Run(() =>
            {
                try
                {
                    var source = DataSource;
                    AddOrderLocation(source, location);

                    return "Ok";
                }
                #region Catchs

                catch (InvalidOperationException ioe)
                {
                    // InvalidOperationException is the one case that faults the returned task; the
                    // next catch turns every other exception into "Error".
                    throw ioe;
                }
                catch (Exception)
                {
                }

                #endregion

                return "Error";
            });
        }

        public Task<string> LoadRemoteConfigurationSettings(string clientID, string token, int userID)
        {
            // Always completes at once with an empty string and reads nothing from DataSource.
            return Task.Run(() => string.Empty);
        }

        #endregion
    }
}
