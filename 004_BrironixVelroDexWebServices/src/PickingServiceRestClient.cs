/*
 * Internal REST client for the Picking controller, not registered with the dependency service. It
 * checks whether the service and its cut-to-length options are available and loads an order's
 * lines. Order lines arrive as OrderLineRest items and are turned into OrderLine objects stamped
 * with the requested order ID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.WebServices.Interfaces;

namespace Brironix.VelroDex.WebServices
{
	class PickingServiceRestClient : RestServiceClient , IPickingRestService
    {

        protected override string ControllerName { get { return "Picking"; } }

		#region IsAvailable

		public async Task<bool> IsThisServiceAvailable() 
		{
			var result = await this.HeadAsync().ConfigureAwait(false);

			return result.Response;
		}

		#endregion

		#region IsAvailable
		public async Task<bool> IsCutToLengthSystemOptionsAvailable() 
		{
			bool result = false;
			var paths = new List<string>() { "HeadCutToLengthSO" };
			var response = await this.GetAsync<bool>(paths,false).ConfigureAwait(false);

			// Only the read of Response sits inside the try, so an exception there gives false. An
			// exception thrown by GetAsync itself still propagates to the caller.
			try
			{
				result = response.Response;

			}
			catch(Exception)
			{
				return false;
			}

			return result;
		}
		#endregion

		#region IsAvailable
		public async Task<List<OrderLine>> GetOrderLines(Int32  OrderId) 
		{

			var paths = new List<string>() { "OrderLines" , "OrderId" , OrderId.ToString()};
			var response = await this.GetAsync<List<OrderLineRest>>(paths, false).ConfigureAwait(false);

			System.Collections.Generic.List<OrderLine> toret = new System.Collections.Generic.List<OrderLine>();
			// An empty Response gives an empty list. A null Response makes the foreach throw a
			// NullReferenceException.
			foreach (var item in response.Response)
			{
				var l = new OrderLine(item);

				// OrderID comes from the argument, not the payload, and TallyLengths takes the
				// string form TallyLengthsString.
				l.OrderID = OrderId;
				l.TallyLengths = item.TallyLengthsString;

				toret.Add(l);
			}

			return toret;
		}
		#endregion

	}
}
