/*
 * Holds one scanned tag together with a shipment number, an order number and a function option,
 * and carries out that function through a MobilePickingItemPckViewModel. Either the five-argument
 * constructor or AddData must run before IdentifyFunctionality. Both overloads write TagNum into
 * the stored shippingPostData, and the parameterless constructor leaves that field null.
 * Substitution and picking send that object as JSON, while unpicking sends an empty postData. Both
 * overloads then set Message from Option and copy the item view model's error state into Errors
 * and ErrorMessage.
 */
using Brironix.LumberTrack.Picking.Model.JSON;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class SearchTagForFunctionsViewModel : INotifyPropertyChanged
    {
        private string tagNum;
        private RootShippingPostData shippingPostData;
        /// <summary>
        /// Holds the last JSON body built by IdentifyFunctionality, or an empty string after an
        /// unpick.
        /// </summary>
        private string postData = string.Empty;

        /// <summary>
        /// Only TagNum raises PropertyChanged, and only when the new value differs; the other
        /// properties notify nothing.
        /// </summary>
        public string TagNum
        {
            get
            {
                return tagNum;
            }
            set
            {
                if (tagNum != value)
                {
                    tagNum = value;
                    OnPropertyChanged("TagNum");
                }
            }
        }
        public FunctionOptions Option { get; set; }
        public string ShipmentNum { get; set; }
        public string OrderNum { get; set; }
        public string SkipError { get; set; }
        public string Title { get; set; } 
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
        public bool Errors { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        public SearchTagForFunctionsViewModel()
        {

        }

        public SearchTagForFunctionsViewModel(int shpNum, string tagNum, RootShippingPostData shippingPostData, FunctionOptions option, string ordNum)
            : this()
        {
            this.shippingPostData = shippingPostData;
            // An order number that is not a valid integer, such as "A12" or an empty string, is
            // posted as ordNum 0, while OrderNum keeps the original text.
            this.shippingPostData.ordNum = int.TryParse(ordNum, out int num) ? num : 0;
            ShipmentNum = shpNum.ToString();
            OrderNum = ordNum;
            Option = option;
            TagNum = tagNum;
        }

        /// <summary>
        /// Repeats the constructor's assignments so that one instance can be reused for another
        /// tag, shipment or option.
        /// </summary>
        public void AddData(int shpNum, string tagNum, RootShippingPostData shippingPostData, FunctionOptions option, string ordNum)
        {
            this.shippingPostData = shippingPostData;
            this.shippingPostData.ordNum = int.TryParse(ordNum, out int num) ? num : 0;
            ShipmentNum = shpNum.ToString();
            OrderNum = ordNum;
            Option = option;
            TagNum = tagNum;
        }

        /// <summary>
        /// Runs on a thread-pool task. Of the three item calls, only Fill is awaited.
        /// </summary>
        public Task IdentifyFunctionality(MobilePickingItemPckViewModel mobilePickingItemPckViewModel)
        {
            return Task.Run(async () => {
                // A null or empty TagNum makes the task finish with Message, Errors and
                // ErrorMessage left unchanged from before.
                if (!string.IsNullOrEmpty(TagNum))
                {
                    shippingPostData.tagNum = TagNum;

                    // Any option other than Unpicking or Substitution goes to Fill, Picking
                    // included.
                    if (Option == FunctionOptions.Unpicking)
                    {
                        postData = string.Empty;
                        mobilePickingItemPckViewModel.Unpick(ShipmentNum, TagNum);
                    }
                    else if(Option == FunctionOptions.Substitution)
                    {
                        postData = JsonConvert.SerializeObject(shippingPostData);
                        mobilePickingItemPckViewModel.Substitute(postData);
                    }
                    else
                    {
                        postData = JsonConvert.SerializeObject(shippingPostData);
                        await mobilePickingItemPckViewModel.Fill(postData);
                    }

                    // Picking and Substitution get their own text, and every other option value,
                    // not only Unpicking, reports "unpicked".
                    if (Option == FunctionOptions.Picking)
                    {
                        Message = "Tag " + TagNum + " has been picked.";
                    }
                    else if (Option == FunctionOptions.Substitution)
                    {
                        Message = "Tag " + TagNum + " has been substituted.";
                    }
                    else
                    {
                        Message = "Tag " + TagNum + " has been unpicked.";
                    }

                    // A success clears any error left by an earlier call, because Errors is set in
                    // both branches.
                    if (mobilePickingItemPckViewModel.Errors)
                    {
                        ErrorMessage = mobilePickingItemPckViewModel.ErrorMessage;
                        Errors = true;
                    }
                    else
                    {
                        ErrorMessage = "";
                        Errors = false;
                    }
                }
            });
        }

        /// <summary>
        /// Instead of calling Unpick, Substitute or Fill on an existing view model, this overload
        /// passes postData, Option, ShipmentNum and TagNum to a new MobilePickingItemPckViewModel.
        /// It reads that view model's errors straight after construction.
        /// </summary>
        public Task IdentifyFunctionality()
        {
            return Task.Run(() => {
                if (!string.IsNullOrEmpty(TagNum))
                {
                    shippingPostData.tagNum = TagNum;
                    
                    if (Option == FunctionOptions.Unpicking)
                    {
                        postData = string.Empty;
                    }
                    else 
                    {
                        postData = JsonConvert.SerializeObject(shippingPostData);
                    }

                    MobilePickingItemPckViewModel mobilePickingItemPckViewModel = new MobilePickingItemPckViewModel(postData, Option, ShipmentNum, TagNum);

                    if (Option == FunctionOptions.Picking)
                    {
                        Message = "Tag " + TagNum + " has been picked.";
                    }
                    else if (Option == FunctionOptions.Substitution)
                    {
                        Message = "Tag " + TagNum + " has been substituted.";
                    }
                    else
                    {
                        Message = "Tag " + TagNum + " has been unpicked.";
                    }

                    // As in the overload above, a success clears Errors and ErrorMessage left
                    // from an earlier call.
                    if (mobilePickingItemPckViewModel.Errors)
                    {
                        ErrorMessage = mobilePickingItemPckViewModel.ErrorMessage;
                        Errors = true;
                    }
                    else
                    {
                        ErrorMessage = "";
                        Errors = false;
                    }
                }
            });
        }
    }
}
