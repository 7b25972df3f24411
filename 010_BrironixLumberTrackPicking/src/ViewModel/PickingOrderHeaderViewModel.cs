/*
 * Builds a view model for one picking order by copying matching property values from an
 * OrderHeader. It then fills in the location, a fixed status and a field list before a caller asks
 * for shipment headers. GetOrdHeader runs the request on a worker thread against the Uri from
 * BaseViewModel, and only when the session reports Wi-Fi; otherwise it sets HasNetworkIssues and
 * replaces ServerResponseErrorMessage. Failures leave the returned RootOrderHeader empty, set
 * SuccessOnHttpRequest to false and may reset the application, so callers check those flags rather
 * than catch exceptions.
 */
using Brironix.LumberTrack.Common.UI;
using System;
using System.Collections.ObjectModel;
using System.Text;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrdersShipmentHeader;
using Brironix.LumberTrack.Picking.Model;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.Interfaces;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using Brironix.LumberTrack.Common.Exceptions;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/Shipments")]
    public class PickingOrderHeaderViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public Session session;
        public RootOrderHeader RootOrder
        {
            get; set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [QueryString("loc")]
        public string Loc{ get; set; }
        [QueryString("ordStatus")]
        public string OrdStatus { get; set; }
        [QueryString("fields")]
        public string Fields { get; set; }
        public double ordnum { get; set; }
        public string cust { get; set; }
        public string duedate { get; set; }
        public double shpNum { get; set; }
        public double RECID { get; set; }
        public string HASH { get; set; }
        public double RECID_UDF { get; set; }
        public string HASH_UDF { get; set; }
        public bool HasNetworkIssues;
        public StringBuilder sb { get; set; }
        public bool SuccessOnHttpRequest { get; set; }

        public ObservableCollection<OrderHeader> OrdersList
        {
            get; set;
        }

        public string ServerResponseErrorMessage = "An error occurred with the server response. Please verify your Network connection.";
       
        /// <summary>
        /// Values copied from ordItem are kept, except Loc when a location is found, and OrdStatus
        /// and Fields, which are always overwritten after the copy.
        /// </summary>
        public PickingOrderHeaderViewModel(OrderHeader ordItem)
        {
            App app = (App)Application.Current;
            session = (Session)app.Session;

            var myProps = ordItem.GetType().GetProperties();
            var myVMProps = this.GetType().GetProperties();

            sb = new StringBuilder();

            //Equating the Syste and the UI objects properties
            foreach (PropertyInfo VMProp in myVMProps)
            {
                foreach (PropertyInfo prop in myProps)
                {
                    if (VMProp.Name == prop.Name)
                    {
                        var val = prop.GetValue(ordItem);
                        if (VMProp.PropertyType == typeof(string) && val == null)
                            val = string.Empty;
                        if (VMProp.PropertyType == typeof(double) && val == null)
                            val = 0;

                        VMProp.SetValue(this, val); 
                    }                    
                }
            }

            // .Result blocks the calling thread until the location list is loaded, so construction
            // waits for it.
            var qtyDecimalPlaces =  DependencyService.Get<IDependencyCodesMasterActions>().LoadLocation();
            var result = qtyDecimalPlaces.Result;
            
            // When no location comes back, Loc keeps whatever was copied from ordItem.
            if (result.Any())
            {
                Loc = result.FirstOrDefault();
            }

            OrdStatus = "R";
            Fields = "ordnum,cust,shpnum,duedate";
        }

        /// <summary>
        /// Raises this class's own PropertyChanged event for the named property; nothing in this
        /// class calls it.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        public Task<RootOrderHeader> GetOrdHeader()
        {

            return Task.Run<RootOrderHeader>(async () =>
            {
               
                RootOrderHeader _return = new RootOrderHeader();

                try
                {
                    // The connectivity value is read and discarded; only the Wi-Fi check decides
                    // whether the request is sent.
                    _ = session.IsConnected;
                    if (session.IsWifiConnected)
                    {
                        using (HttpRequest r = new HttpRequest(this.Uri))
                        {
                            _return = await r.GetAsync<RootOrderHeader>();
                            SuccessOnHttpRequest = true;
                        }
                    }
                    else
                    {
                        // This branch leaves SuccessOnHttpRequest unchanged and returns the empty
                        // header.
                        this.HasNetworkIssues = true;
                        ServerResponseErrorMessage = "Please, verify your Network Connection.";
                    }
                }
                catch (AggregateException ae)
                {
                    SuccessOnHttpRequest = false;
                    // The application is reset only when at least one inner exception is a
                    // PickingRemoteException; other aggregated failures just return the empty
                    // header.
                    var remoteEx = ae.InnerExceptions.Where((w) => w is PickingRemoteException);
                    if (remoteEx.Any())
                    {
                        ((ILumberTrackApp)Application.Current).Reset();   
                    }

                }
                catch (Exception)
                {
                    // Any failure that is not an AggregateException always resets the application.
                    SuccessOnHttpRequest = false;
                    ((ILumberTrackApp)Application.Current).Reset();
                }

               
                return _return;
            });
        }

    }
}
