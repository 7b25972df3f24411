/*
 * Loads the tag list for one sales order item during construction, after checking the app
 * session's Wi-Fi state. It turns the outcome into TagsList, isSuccessGet and ResultMessage. The
 * constructor takes the session from the running App, sets the query values, then blocks on
 * GetTagsInfo. GetTagsInfo sends the request only when Wi-Fi is connected; otherwise it sets
 * HasNetworkIssues and ResultMessage and returns an empty RootSaleOrderTags. Exceptions inside
 * GetTagsInfo may reset the app, while exceptions reaching the constructor end in a generic error
 * message.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.SaleOrderTags;
using Application = Xamarin.Forms.Application;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/ItemTags")]
    public class GetSaleOrderTagsViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// This must be set before GetTagsInfo runs, since that method reads the connection state
        /// from it.
        /// </summary>
        public Session session;

        public RootSaleOrderTags RootSaleOrderTags { get; set; }

        public ObservableCollection<TagHeader> TagsList { get; set; }

        [QueryString("ordnum")]
        public int OrderNumber { get; set; }

        [QueryString("orditem")]
        public int OrderItem { get; set; }

        [QueryString("fields")]
        public string Fields { get; set; }
        public bool HasNetworkIssues;
        public string ResultMessage { get; set; }

        public bool isSuccessGet { get; set; }

        public string Title { get; set; }

        public bool SuccessOnHttpRequest { get; set; }

        public GetSaleOrderTagsViewModel(double orderNum, double itemNum)
        {

            try
            {
                var app = (App)Application.Current;

                session = (Session)app.Session;

                // The double arguments are truncated toward zero, so 12.9 becomes 12.
                OrderNumber = (int)orderNum;
                OrderItem = (int)itemNum;

                // Comma-separated field names for the fields query value.
                Fields = "tagNum,tagStatus,product,attributesKey,stageShpNum";

                // Blocks on the fetch; an exception thrown from it lands in the catch below.
                RootSaleOrderTags = GetTagsInfo().Result;

                if (RootSaleOrderTags.errors.Any())
                {
                    // Only the first error message is shown.
                    ResultMessage = RootSaleOrderTags.errors.FirstOrDefault()._errorMsg;
                }
                else
                {
                    // The null-conditionals treat a missing Tags or TagHeader the same as an empty
                    // list, which gives the no-tags message.
                    if (RootSaleOrderTags.Tags?.TagHeader?.Count > 0)
                    {
                        isSuccessGet = true;

                        // Copies the tags into an ObservableCollection so that a bound view sees
                        // later adds and removes.
                        TagsList = new ObservableCollection<TagHeader>(RootSaleOrderTags.Tags.TagHeader);
                    }
                    else
                    {
                        ResultMessage = "No tags available.";
                    }
                }
            }
            catch (Exception e)
            {
                isSuccessGet = false;
                // Every exception gives this same message, whatever its cause.
                ResultMessage = "An error occurred with HTTPRequest. Please, verify.";
            }
        }

        public async Task<RootSaleOrderTags> GetTagsInfo()
        {
            return await Task.Run(async () =>
            {
                var rootSaleOrderTags = new RootSaleOrderTags();

                try
                {
                    // The value is discarded; only IsWifiConnected below decides whether a request
                    // is sent.
                    _ = session.IsConnected;

                    if (session.IsWifiConnected)
                    {
                        using var httpRequest = new HttpRequest(Uri);
                        rootSaleOrderTags = await httpRequest.GetAsync<RootSaleOrderTags>();
                    }
                    else
                    {
                        // Without Wi-Fi no request is sent, and the empty instance created above
                        // is returned.
                        HasNetworkIssues = true;
                        ResultMessage = "Please, verify your Network Connection.";
                    }
                }
                catch (AggregateException exceptions)
                {
                    SuccessOnHttpRequest = false;

                    // Resets the app only when at least one inner exception is a
                    // PickingRemoteException; other aggregated failures just return the response.
                    if (exceptions.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    {
                        ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                    }
                }
                catch (Exception e)
                {
                    // Any other exception type resets the app unconditionally.
                    SuccessOnHttpRequest = false;

                    ((ILumberTrackApp)Xamarin.Forms.Application.Current).Reset();
                }

                // This is reached on every path; if GetAsync threw, the caller gets the empty
                // instance created above.
                return rootSaleOrderTags;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

    }
}
