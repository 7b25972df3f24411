using System;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.WebServices.Interfaces;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// Web Services Factory
    /// This class will hold all the logic to call web servcices in both ways SOAP and REST,
    /// this will allow to separate this code from the code we had in the controllers
    /// </summary>
    public static class WebServicesFactory
    {
        private const string SOAP_EX_TYPE_NAME = "System.Web.Services.Protocols.SoapException";
        private const string SQL_EX_TYPE_NAME = "System.Data.SqlClient.SqlException";
        private const string STACK_AT = "   at System.Data";
        private const string IIS_EX = "Server was unable to process request. --->";

        /// <summary>
        /// Get the Correct service, we will call from here the correct factory website to especified service request.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static TService GetWebServicesInstance<TService>(string url, int timeout) where TService : class, IServiceBase
        {
            // This cast assumes the running Forms application implements IApplication and throws
            // otherwise.
            var app = (IApplication)Xamarin.Forms.Application.Current;
            TService service = null;

            ///we will send back the correct service distance, where this service request the work, in this case the SOAP web service
            service = Xamarin.Forms.DependencyService.Get<TService>();

            // DependencyService returns null when no platform implementation is registered for
            // TService.
            if (service == null)
                throw new Exception("Unable to create a WebService Dependency Service instance of type " + typeof(TService).Name);

            service.DataSource = url;
            // The timeout used is the larger of the two; for example an app setting of 60 and a
            // request of 30 gives 60.
            service.Timeout = app.StandardSQLQueryTimeout > timeout ? app.StandardSQLQueryTimeout : timeout;

            return service;
        }

        /// <summary>
        /// Create an Http Request to REST Web Apis
        /// </summary>
        /// <returns></returns>
        public static IHttpBasic CreateHttpRequest()
        {
            IHttpBasic httpService = null;

            ///we will send back the correct service distance, where this service request the work, in this case the REST web API
            var request = Xamarin.Forms.DependencyService.Get<IDependencyHttpRequest>(DependencyFetchTarget.NewInstance);

            if (request == null)
                throw new System.Net.WebException("Unable to create a Web dependency service instance of type " + typeof(IDependencyHttpRequest).Name + " ");

            // Each call returns a new IHttpBasic, which is IDisposable, so the caller owns it.
            httpService = request.Create();

            return httpService;
        }

        /// <summary>
        /// Returns the factory itself, unlike CreateHttpRequest, so the caller can create several
        /// requests from it.
        /// </summary>
        public static IDependencyHttpRequest BuildHttpRequest()
        {
            IDependencyHttpRequest httpService = null;

            ///we will send back the correct service distance, where this service request the work, in this case the REST web API
            var request = Xamarin.Forms.DependencyService.Get<IDependencyHttpRequest>(DependencyFetchTarget.NewInstance);

            if (request == null)
                throw new System.Net.WebException("Unable to create a Web dependency service instance of type " + typeof(IDependencyHttpRequest).Name + " ");

            httpService = request;

            return httpService;
        }

        [System.Obsolete("This method is obsolete and it will be removed in futures versions")]
        public static string GetSQLRaisedError(this IServiceBase asmxService, string stackTrace)
        {
            // Without both marker types the result is only the trace with the IIS prefix removed,
            // and null stays null.
            string result = stackTrace?.Replace(IIS_EX, string.Empty).Trim();

            //we will validate if this is soap exception type and  contains a sql Exception to refactor the message
            if (!string.IsNullOrEmpty(stackTrace) && stackTrace.Contains(SOAP_EX_TYPE_NAME) && stackTrace.Contains(SQL_EX_TYPE_NAME))
            {
                try
                {
                    //The SQL Exception has this format: 
                    //System.Web.Services.Protocols.SoapException: Server was unable to process request. 
                    //---> System.Data.SqlClient.SqlException

                    int sqlExceptionIndex = stackTrace.IndexOf(SQL_EX_TYPE_NAME); //get index of the strin starting the sql Exception
                    // Keeps everything from the SQL exception type name onward.
                    result = stackTrace.Substring(sqlExceptionIndex);     //get all the string after the sql expection
                    // The message is assumed to end where the first System.Data stack frame
                    // begins.
                    int sqlMessageEnds = result.IndexOf(STACK_AT);          //get the index ninder where the sql message ends
                    // If no stack frame marker follows, IndexOf gives -1, Substring throws, and
                    // the catch falls back to the full trace.
                    result = result.Substring(0, sqlMessageEnds);             //remove all the other information and left just the sql exception                  

                    result = result.Replace("System.Data.SqlClient.SqlException:", string.Empty).Trim();//remove the sql exception string
                }
                catch (Exception)
                {
                    result = stackTrace; //in here something failed cleanin the message, we anyway will pass the complete stack trace
                }

            }
            return result;
        }

        /// <summary>
        /// Throws if disconnect.
        /// </summary>
        public static void ThrowDisconnected(this IServiceBase serviceBase)
        {
            // Only the absence of any network access throws; limited or local-only access still
            // passes.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                throw new System.Net.WebException();
            }
        }

        /// <summary>
        /// IsSetStatusServerAvailable
        /// </summary>
        /// <param name="orderConfirmation"></param>
        /// <returns></returns>
        public static System.Threading.Tasks.Task<bool> IsSetStatusServerAvailable(this IOrderConfirmation orderConfirmation, int orderNumber)
        {
            // The order service is looked up from the current session at call time, not when the
            // extension is invoked.
            return System.Threading.Tasks.Task.Run(() =>
            {
                var session = ((IApplication)Xamarin.Forms.Application.Current).GetSession();
                return session.GetService<IOrderService>().IsSetStatusServerAvailable(orderNumber);
            });
        }

        public static System.Threading.Tasks.Task<string> SetStatusAsync(this IOrderConfirmation orderConfirmation, Common.Objects.MobileOrderStatusDetail mobileOrderStatus)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                var session = ((IApplication)Xamarin.Forms.Application.Current).GetSession();
                return session.GetService<IOrderService>().SetStatusAsync(mobileOrderStatus);
            });
        }
    }
}
