/*
 * Fetches the shipment pick list document for one shipment and order while the view model is
 * constructed. The constructor fills the query-string properties, then waits on GetReport, which
 * sends a GET to the reporting endpoint on a worker thread. The document lands in RootDocument,
 * and the first error's message, if any, goes to ResultMessage.
 */
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PickListDocument;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Reporting/Document")]
    public class PickingReportingViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public RootReportingDocument RootDocument
        {
            get;
            set;
        }

        #region "QueryString"

        [QueryString("document")]
        public string Document { get; set; }
        [QueryString("docnumber")]
        public string DocNumber { get; set; }
        [QueryString("doctype")]
        public string DocType { get; set; }
        [QueryString("dockey")]
        public string DocKey { get; set; }

        #endregion

        public string ResultMessage
        {
            get;
            set;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public PickingReportingViewModel(string shpNum, string orderNum)
        {
            Document = "SHIPMENT PICK LIST";
            DocNumber = shpNum;
            DocType = "SHP";
            // The key is the two strings joined with no separator, so shipment "12" and order
            // "345" give "12345".
            DocKey = shpNum + orderNum;

            // Blocks until the report arrives; a failed request is raised here as an
            // AggregateException, since GetReport does not catch it.
            RootDocument = GetReport().Result;

            // With no errors, ResultMessage stays null.
            if (RootDocument.errors.Count > 0)
            {
                Error _errorMessage = new Error();

                // The first error's string form is parsed as JSON into an Error to read its
                // message; any later errors are ignored.
                _errorMessage = JsonConvert.DeserializeObject<Error>(RootDocument.errors[0].ToString());
                this.ResultMessage = _errorMessage._errorMsg;
            }
        }

        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Public, so a caller can run it again; each call opens its own HttpRequest and returns a
        /// new document.
        /// </summary>
        public Task<RootReportingDocument> GetReport()
        {
            return Task.Run<RootReportingDocument>(async () =>
            {
                RootReportingDocument _return = new RootReportingDocument();

                using (HttpRequest request = new HttpRequest(this.Uri))
                {

                    _return = await request.GetAsync<RootReportingDocument>();
                }

                return _return;
            });
        }
    }
}
