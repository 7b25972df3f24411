/*
 * Fetches the item lines of one sales order for the detail picking view and marks each one as a
 * non-summary line. The constructor picks up the app Session, fixes the list of requested fields
 * and sets up the tag search bar. GetOrdDetails then makes the request on a worker task and
 * returns the parsed RootOrderItem. The outcome flags and error message stay on the instance for
 * the caller to read afterwards. TagActionTypes holds the Add and Delete options for tag actions.
 */
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using ilta = Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Sales/Items")]
    public class PickingOrderDetailsViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Session of the running app, whose connection flags decide whether GetOrdDetails makes a
        /// request.
        /// </summary>
        public Session session;
        public bool HasNetworkIssues = false;

        public double dispnum { get; set; }
        public string protype { get; set; }
        public string product { get; set; }
        public string description { get; set;}

        public double RECID { get; set;}
        public string HASH { get; set;}

        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }

        public RootOrderItem RootItem { get; set; }
        public ObservableCollection<OrderItem> OrderDetailsList { get; set; }
        
        [QueryString("fields")]
        public string Fields { get; set; }

        [QueryString("ordnum")]
        public double OrdNum { get; set; }

        public double ShpNum { get; set; }

        public StringBuilder sb { get; set; }

        public bool SuccessOnHttpRequest { get; set; }

        public HHHeaderSearchBarCustomTagViewModel ShippingTagSearchViewModel { get; set; }

        //This variable string is used to show popup error messages when server issues occurs on http request
        //by default this variable it's having a message that is going to be shown on the popup if there's something
        //rather than a Network Issue.
        public string ServerResponseErrorMessage = "An error occurred with the server response. Please verify your Network connection.";

        public PickingOrderDetailsViewModel()
        {
            App app = (App)Application.Current;
            session = (Session)app.Session;

            // Comma separated column names held in the property marked with the fields query
            // string attribute.
            Fields = "dispnum,protype,product,description,ordnum,ordItem,inventint,inventintunit,inventdec,inventdecunit";
            
            ShippingTagSearchViewModel = new HHHeaderSearchBarCustomTagViewModel();
            ShippingTagSearchViewModel.SearchButtonText = "Go";
            ShippingTagSearchViewModel.SearchPlaceholder = "Search for a Tag Number";
            ShippingTagSearchViewModel.IsTextChangeListenerEnabled = true;

        }

        /// <summary>
        /// Returns the parsed response on success. When there is no connection, no Wi-Fi, or an
        /// error before the response is assigned, it returns the default-constructed RootOrderItem.
        /// The RootItem property is not written by this method.
        /// </summary>
        public Task<RootOrderItem> GetOrdDetails()
        {
            return Task.Run(async () =>
            {
                //Function that default constructs the object RootItem
                RootOrderItem RootItem = new RootOrderItem();
                try
                {
                    if (session.IsConnected)
                    {
                        if (session.IsWifiConnected)
                        {
                            using (HttpRequest request = new HttpRequest(Uri))
                            {
                                RootItem = await request.GetAsync<RootOrderItem>();
                                // An empty line list skips the loop. A response without
                                // SalesOrders or OrderItem throws here and ends in the general
                                // catch, which resets the app.
                                if (RootItem.SalesOrders.OrderItem.Any())
                                {
                                    foreach (var item in RootItem.SalesOrders.OrderItem)
                                    {
                                        // False marks lines for the detail layout; the summary
                                        // view model sets true on its own lines.
                                        item.isSummaryView = false;
                                    }
                                }
                                SuccessOnHttpRequest = true;
                            }
                        }
                        else
                        {
                            // Connected but not on Wi-Fi: no request is made, and the flag and
                            // message tell the caller why.
                            HasNetworkIssues = true;
                            ServerResponseErrorMessage = "Please, verify your Network Connection.";
                        }
                    }
                }
                catch (AggregateException wse)
                {
                    SuccessOnHttpRequest = false;
                    // Only a PickingRemoteException inside the aggregate resets the app; other
                    // aggregated errors just mark the request as failed.
                    if (wse.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    {
                        ilta.ILumberTrackApp app = (ilta.ILumberTrackApp)Application.Current;
                        app.Reset();
                    }
                }
                catch (Exception ex)
                {
                    SuccessOnHttpRequest = false;
                    //Retrieving any other exception, resetting the app.
                    ilta.ILumberTrackApp app = (ilta.ILumberTrackApp)Application.Current;
                    app.Reset();
                }
                return RootItem;
            });
        }
        #region Implementation of INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }
        #endregion

    }


    public class TagActionTypes
    {
        /// <summary>
        /// Choices for a tag action on an order: Add or Delete.
        /// </summary>
        public enum OrderTagOption
        {
            Add, Delete
        }
    }
}
