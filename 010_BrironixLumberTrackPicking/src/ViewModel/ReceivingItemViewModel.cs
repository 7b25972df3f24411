using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurchaseOrders;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.PurshaseOrders;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// View model to manage receipt items
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    [Url("web/v1/PurchaseOrders/Receipt/Items")]
    public class ReceivingItemViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// The receiving data
        /// </summary>
        private Receiving Receiving;

        /// <summary>
        /// Gets or sets the selected order.
        /// </summary>
        /// <value>
        /// The selected order.
        /// </value>
        public ReceiptItem SelectedOrder { get; set; }

        /// <summary>
        /// Gets or sets the receipt items result.
        /// </summary>
        /// <value>
        /// The receipt items result.
        /// </value>
        public PurchaseOrderReceiptItemsResult PurchaseOrderReceiptItemsResult { get; set; }

        /// <summary>
        /// Gets or sets the receipt items.
        /// </summary>
        /// <value>
        /// The receipt items.
        /// </value>
        public ObservableCollection<ReceiptItem> ReceiptsItem { get; set; }

        /// <summary>
        /// Gets or sets the save result data.
        /// </summary>
        /// <value>
        /// The save result data.
        /// </value>
        public RootSaveReceiving RootSaveReceiving { get; set; }

        /// <summary>
        /// Gets or sets the result message.
        /// </summary>
        /// <value>
        /// The result message.
        /// </value>
        public string ResultMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is saved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is saved; otherwise, <c>false</c>.
        /// </value>
        public bool IsSaved { get; set; }

        /// <summary>
        /// Gets or sets the save result message.
        /// </summary>
        /// <value>
        /// The save result message.
        /// </value>
        public string SaveResultMessage { get; set; }

        /// <summary>
        /// Gets or sets the receiving number.
        /// </summary>
        /// <value>
        /// The receiving number.
        /// </value>
        public double RcvNumber { get; set; }

        /// <summary>
        /// Gets or sets the po number.
        /// </summary>
        /// <value>
        /// The po number.
        /// </value>
        public double PONumber { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceivingItemViewModel"/> class.
        /// </summary>
        /// <param name="receivingNumber">The receiving number.</param>
        /// <param name="poNumber">The po number.</param>
        public ReceivingItemViewModel(double receivingNumber, double poNumber)
        {
            // The constructor only stores these numbers; GetReceiptsItemAsync takes its own
            // arguments and does not read them.
            RcvNumber = receivingNumber;
            PONumber = poNumber;
            // One Receiving instance is reused by every SetQuantity call, so each post overwrites
            // the fields set by the previous one.
            Receiving = new Receiving();
        }

        #region Receiving Methods
        /// <summary>
        /// Gets the receipt items asynchronous.
        /// </summary>
        /// <param name="receivingNumber">The receiving number.</param>
        /// <param name="poNumber">The po number.</param>
        /// <returns></returns>
        public Task GetReceiptsItemAsync(double receivingNumber, double poNumber)
        {
            // The request and the parsing run on a pool thread, so ReceiptsItem is replaced off
            // the UI thread and no change notification is raised here.
            return Task.Run(async () =>
            {
                //Gets the receipt items
                PurchaseOrderReceiptItemsResult result = new PurchaseOrderReceiptItemsResult();
                // Only the receiving number goes into the query; the poNumber argument is not
                // sent.
                using (HttpRequest request = new HttpRequest($"{this.Uri?.ToString()}?rcvNum={receivingNumber.ToString()}", null))
                {
                    // The using block disposes the request once the response has been read, before
                    // the result is used.
                    result = await request.GetAsync<PurchaseOrderReceiptItemsResult>();
                }
                // The result is assumed to be non-null with a Receipts.ReceiptItem list; an empty
                // list gives an empty collection, but a missing list throws inside the task.
                PurchaseOrderReceiptItemsResult = result;

                //Parse and make validations.
                ReceiptsItem = new ObservableCollection<ReceiptItem>
                    (PurchaseOrderReceiptItemsResult.Receipts.ReceiptItem.OrderBy(r => r.rcvNum).ToList());
            });
        }

        /// <summary>
        /// Sets the quantity.
        /// </summary>
        /// <param name="receivingNumber">The receiving number.</param>
        /// <param name="receivingItem">The receiving item.</param>
        /// <param name="puritem">The pur item.</param>
        /// <param name="rcvQty">The RCV qty.</param>
        public void SetQuantity(double? receivingNumber
            , double? receivingItem, double puritem, double rcvQty)
        {
            // Convert.ToInt32 turns a null number into 0 and rounds fractions to the nearest even
            // integer, so 2.5 becomes 2 and 3.5 becomes 4.
            Receiving.rcvNum = Convert.ToInt32(receivingNumber);
            Receiving.rcvItem = Convert.ToInt32(receivingItem);
            Receiving.purItem = Convert.ToInt32( puritem);
            Receiving.rcvQty = rcvQty;
            ReceiptQuantityModel reception = new ReceiptQuantityModel(Receiving);
            // Reading .Result blocks the calling thread until the post completes, and a failed
            // post surfaces as an AggregateException.
            RootSaveReceiving = reception.PostQuantity( reception.PostData).Result;
            // Only the first error message is shown to the user, even when the response lists
            // several.
            if (RootSaveReceiving.errors.Count > 0)
            {
                this.ResultMessage = RootSaveReceiving.errors[0]._errorMsg;
                MessageBox.Alert(this.ResultMessage, false, false, true, false);                
            }
            else
            {
                // The success sound plays only when the response holds no errors.
                Xamarin.Forms.DependencyService.Get<IDependencyPlatformSoundPlayer>().PlayAudioFile("SuccessSound.wav");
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
