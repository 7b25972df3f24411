using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// View model to manage receipts
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    [Url("web/v1/PurchaseOrders/Receipt")]
    public class ReceivingViewModel : BaseViewModel, INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// The receiving search model
        /// </summary>
        private ReceivingAdvancedSearchViewModel receivingModel;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the receipt results.
        /// </summary>
        /// <value>
        /// The receipt results.
        /// </value>
        public PurchaseOrderReceiptResult PurchaseOrderReceiptResult { get; set; }

        /// <summary>
        /// Gets or sets the receipts.
        /// </summary>
        /// <value>
        /// The receipts.
        /// </value>
        public ObservableCollection<ReceiptHeader> Receipts { get; set; }

        /// <summary>
        /// Gets or sets the result message.
        /// </summary>
        /// <value>
        /// The result message.
        /// </value>
        public string ResultMessage { get; set; }

        /// <summary>
        /// Gets or sets the selected receipt.
        /// </summary>
        /// <value>
        /// The selected receipt.
        /// </value>
        public ReceiptHeader SelectedReceipt { get; set; }

        public double RcvNumber { get; set; }
        public int PONumber { get; set; }
        #endregion                
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceivingViewModel"/> class.
        /// </summary>
        public ReceivingViewModel()
        { }
        #endregion

        #region Receiving Methods
        /// <summary>
        /// Gets the receipts asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task GetReceiptsAsync()
        {
            return Task.Run(async () =>
            {
                //Gets the active and in-progress receipts
                PurchaseOrderReceiptResult = new PurchaseOrderReceiptResult();
                // Asks only for receipts in status A or I; the comma-separated list is passed to
                // the service as is.
                using (HttpRequest request = new HttpRequest($"{this.Uri?.ToString()}?rcvStatus=A,I", null))
                {
                    PurchaseOrderReceiptResult = await request.GetAsync<PurchaseOrderReceiptResult>();
                }

                //Parse and make validations.
                Receipts = new ObservableCollection<ReceiptHeader>
                    (PurchaseOrderReceiptResult.Receipts.ReceiptHeader.OrderBy(r => r.rcvNum).ToList());
            });
        }

        public int CurrentSelectedIndex { get; set; }

        // Reads the receipt at the index again from the server, as it may have changed on its items page.
        public async Task RegenerateReceiptHeaderRecord(int index)
        {
            var found = await Search(Convert.ToInt32(Receipts[index].rcvNum));
            if (found.Any()) Receipts[index] = found.First();
        }

        // The receipts with this number, of any status.
        public Task<System.Collections.Generic.IEnumerable<ReceiptHeader>> Search(int receiptNumber) =>
            Find(new ReceivingAdvancedSearchViewModel { RcvNum = receiptNumber.ToString() });

        // The receipts matching the filter (status, number, location, PO number); they become the list shown.
        public async Task<System.Collections.Generic.IEnumerable<ReceiptHeader>> Search(ReceivingAdvancedSearchViewModel filter)
        {
            var found = await Find(filter);
            Receipts = new ObservableCollection<ReceiptHeader>(found.OrderBy(r => r.rcvNum));
            OnPropertyChanged(nameof(Receipts));
            return found;
        }

        private async Task<System.Collections.Generic.IEnumerable<ReceiptHeader>> Find(ReceivingAdvancedSearchViewModel filter)
        {
            await filter.GetRootForListView();
            return filter.PurchaseOrderReceipt.errors.Any() ? new ReceiptHeader[0] : filter.Receipts.Where(r => string.IsNullOrEmpty(filter.PurNum) || r.purNum.ToString() == filter.PurNum).ToArray();
        }
        #endregion

        #region ScanToObject
        /// <summary>
        /// Gets the scanned value asynchronously.
        /// </summary>
        /// <param name="receivingNum">The receiving number.</param>
        /// <param name="poNumberText">The po number text.</param>
        public Task<bool> GetScannedValue(double receivingNum, string poNumberText = null)
        {
            // Always resolves to true or false rather than faulting, because every exception is
            // caught and turned into an alert.
            return Task.Run(async () =>
            {
                try
                {
                    double poNumber;
                    this.receivingModel = new ReceivingAdvancedSearchViewModel();
                    this.RcvNumber = receivingNum;
                    // The parsed PO number is never used afterwards; an empty or invalid text
                    // leaves it at 0.
                    double.TryParse(poNumberText, out poNumber);
                    // Uses the default double-to-string conversion, so a value like 1234 is sent
                    // as "1234" with no decimal part.
                    this.receivingModel.RcvNum = RcvNumber.ToString();

                    await receivingModel.GetRootForListView();
                    if (this.receivingModel.PurchaseOrderReceipt.errors.Count == 0)
                    {
                        this.SelectShipmentOrder();
                    }
                    else
                    {
                        // Clearing SelectedReceipt here forces the second search below after an
                        // error response.
                        this.receivingModel = null;
                        this.SelectedReceipt = null;
                    }

                    //If no receipt was selected, search again by the receiving number
                    if (SelectedReceipt == null)
                    {
                        this.receivingModel = new ReceivingAdvancedSearchViewModel();
                        this.receivingModel.RcvNum = RcvNumber.ToString();
                       
                        await this.receivingModel.GetRootForListView();
                        if (this.receivingModel.PurchaseOrderReceipt.errors.Count == 0)
                        {                            
                            this.SelectShipmentOrder();
                        }
                        else
                        {
                            // In this branch the error count is already known to be nonzero, so
                            // the alert always shows.
                            if (this.receivingModel.PurchaseOrderReceipt.errors.Count > 0)
                            {
                                await MessageBox.Alert(this.receivingModel.ErrorMessage, false, false, true, false);
                                return false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception, not only a network failure, shows this message.
                    await MessageBox.Alert("Please, verify your Network Connection.", false, false, true, false);
                    return false;
                }
                // Also returned when neither search selected a receipt and the second search
                // reported no errors, so true does not guarantee SelectedReceipt is set.
                return true;
            });
        }

        #endregion

        #region SelectShipmentOrder
        /// <summary>
        /// Selects the first receipt found.
        /// </summary>
        private void SelectShipmentOrder()
        {
            // The count check guards against an empty header list; a null ReceiptHeader with
            // non-null Receipts would still throw.
            if (receivingModel.PurchaseOrderReceipt?.Receipts?.ReceiptHeader.Count > 0)
            {
                // Only the first header is taken, so a number matching several receipts selects
                // whichever the service lists first.
                this.SelectedReceipt = this.receivingModel.PurchaseOrderReceipt?.Receipts?.ReceiptHeader
                    .FirstOrDefault();
            }
            else
            {
                this.SelectedReceipt = null;
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
