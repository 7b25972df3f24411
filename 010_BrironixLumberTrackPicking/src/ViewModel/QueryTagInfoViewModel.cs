/*
 * Fetches one tag's inventory details and turns them into display strings and visibility flags.
 * The constructor stores the tag number and blocks on GetTagsInfo for the RootTagInfo response. It
 * then either copies the first error message into RootMessage or reads the first tag's fields.
 * Each optional field has a flag that turns true only when its text is non-empty, so a view can
 * hide absent rows. Only the six category values raise PropertyChanged, and only when their value
 * changes; every other property is a plain auto-property that notifies nothing.
 */
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.TagInfo;
using Brironix.LumberTrack.Common.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/MobileTagsInfo")]
    public class QueryTagInfoViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public RootTagInfo RootTagInfo { get; set; }

        /// <summary>
        /// Marked as the "tagnum" query-string value for the endpoint named on the class; the
        /// constructor sets it before the request is made.
        /// </summary>
        [QueryString("tagnum")]
        public string TagNumber { get; set; }

        public string Product { get; set; }
        public string PctDesc { get; set; }
        /// <summary>
        /// Holds the raw InventDec number, while InventDec below holds the same value as
        /// three-decimal text.
        /// </summary>
        public double MBF { get; set; }
        public string Status { get; set; }
        public string Made { get; set; }
        public string InvAdj { get; set; }
        public string Lineal { get; set; }
        public string RootMessage { get; set; }
        public string InventDec { get; set; }
        public string InventDecLabel { get; set; }
        public string Received { get; set; }
        public string Receipt { get; set; }
        public string ProducedWorkOrder { get; set; }
        public string ConsumedWorkOrder { get; set; }

        public bool IsVisibleUnit { get; set; }
        public bool IsVisibleStatus { get; set; }
        public bool IsVisibleMade { get; set; }
        public bool IsVisibleRcvd { get; set; }
        public bool IsVisibleReceipt { get; set; }
        public bool IsVisibleInvad { get; set; }
        public bool IsVisibleLineal { get; set; }
        public bool IsVisibleWorkOrder { get; set; }
        public bool IsVisibleMark { get; set; }
        public string MarkValue { get; set; }

        public string tagCat1Label { get; set; }
        public string tagCat2Label { get; set; }
        public string tagCat3Label { get; set; }
        public string tagCat4Label { get; set; }
        public string tagCat5Label { get; set; }
        public string tagCat6Label { get; set; }

        /// <summary>
        /// Backing fields for Cat1Value to Cat6Value; comparing against them lets each setter skip
        /// notifying when the value is unchanged.
        /// </summary>
        private string cat1value;
        private string cat2value;
        private string cat3value;
        private string cat4value;
        private string cat5value;
        private string cat6value;


        /// <summary>
        /// Raises PropertyChanged only on a real change, so setting the same string twice notifies
        /// once.
        /// </summary>
        public string Cat1Value
        {
            get { return cat1value; }
            set
            {
                if (cat1value != value)
                {
                    cat1value = value;
                    OnPropertyChanged("Cat1Value");
                }
            }
        }
        public string Cat2Value
        {
            get { return cat2value; }
            set
            {
                if (cat2value != value)
                {
                    cat2value = value;
                    OnPropertyChanged("Cat2Value");
                }
            }
        }
        public string Cat3Value
        {
            get { return cat3value; }
            set
            {
                if (cat3value != value)
                {
                    cat3value = value;
                    OnPropertyChanged("Cat3Value");
                }
            }
        }
        public string Cat4Value
        {
            get { return cat4value; }
            set
            {
                if (cat4value != value)
                {
                    cat4value = value;
                    OnPropertyChanged("Cat4Value");
                }
            }
        }
        public string Cat5Value
        {
            get { return cat5value; }
            set
            {
                if (cat5value != value)
                {
                    cat5value = value;
                    OnPropertyChanged("Cat5Value");
                }
            }
        }
        public string Cat6Value
        {
            get { return cat6value; }
            set
            {
                if (cat6value != value)
                {
                    cat6value = value;
                    OnPropertyChanged("Cat6Value");
                }
            }
        }
        public bool VisibleCat1 { get; set; }
        public bool VisibleCat2 { get; set; }
        public bool VisibleCat3 { get; set; }
        public bool VisibleCat4 { get; set; }
        public bool VisibleCat5 { get; set; }
        public bool VisibleCat6 { get; set; }
        public string Loc { get; set; }

        /// <summary>
        /// Waits on Result, so construction does not finish until the response arrives, and a fault
        /// in the task comes out of Result as an AggregateException.
        /// </summary>
        public QueryTagInfoViewModel(string tag)
        {
            TagNumber = tag;
            RootTagInfo = GetTagsInfo().Result;

            // Errors take precedence: when any error is present, only RootMessage is set and all
            // tag fields stay at their defaults even if tags came back.
            if (RootTagInfo.errors.Count > 0)
            {
                RootMessage = RootTagInfo.errors[0]._errorMsg;
            }
            else if (RootTagInfo.TagsInfo.Tag.Any())
            {
                // Every field reads the first tag only; an empty Tag list leaves every display
                // field and visibility flag at its default.
                Product = RootTagInfo.TagsInfo.Tag.FirstOrDefault().Product;
                Loc = RootTagInfo.TagsInfo.Tag.FirstOrDefault().loc;
                // The interpolation always yields at least the joining space, so the string is
                // never empty. Trim removes that space when either part is empty or null, e.g.
                // "2x4 SPF" and "" become "2x4 SPF".
                PctDesc = $"{RootTagInfo.TagsInfo.Tag.FirstOrDefault().ProductDesc} {RootTagInfo.TagsInfo.Tag.FirstOrDefault().Attributes}";
                if (!string.IsNullOrEmpty(PctDesc))
                {
                    PctDesc = PctDesc.Trim();
                }
                MBF = RootTagInfo.TagsInfo.Tag.FirstOrDefault().InventDec;
                InventDecLabel = RootTagInfo.TagsInfo.Tag.FirstOrDefault().InventDecUnit?.ToString();
                // Formats to three decimals, e.g. 1.5 becomes "1.500"; IsVisibleUnit then follows
                // whether that text is empty.
                InventDec = String.Format("{0:0.000}", RootTagInfo.TagsInfo.Tag.FirstOrDefault().InventDec);
                if (!String.IsNullOrEmpty(InventDec))
                    IsVisibleUnit = true;

                // The ?. operator turns a missing value into null, which leaves the matching flag
                // false; Made, InvAdj, Received, Receipt and ProducedWorkOrder follow the same
                // rule.
                Status = RootTagInfo.TagsInfo.Tag.FirstOrDefault().TagStatus?.ToString();
                if (!String.IsNullOrEmpty(Status))
                    IsVisibleStatus = true;

                Made = RootTagInfo.TagsInfo.Tag.FirstOrDefault().Made?.ToString();
                if (!String.IsNullOrEmpty(Made))
                    IsVisibleMade = true;

                InvAdj = RootTagInfo.TagsInfo.Tag.FirstOrDefault().InvAdj?.ToString();
                if (!String.IsNullOrEmpty(InvAdj))
                    IsVisibleInvad = true;


                // If Lineal is null, String.Format writes it as an empty string and the lineal row
                // stays hidden; any number shows, e.g. 12 becomes "12.000".
                Lineal = String.Format("{0:0.000}", RootTagInfo.TagsInfo.Tag.FirstOrDefault().Lineal);
                if (!String.IsNullOrEmpty(Lineal))
                    IsVisibleLineal = true;

                Received = RootTagInfo.TagsInfo.Tag.FirstOrDefault().Received?.ToString();
                if (!String.IsNullOrEmpty(Received))
                    IsVisibleRcvd = true;

                Receipt = RootTagInfo.TagsInfo.Tag.FirstOrDefault().Receipt?.ToString();
                if (!String.IsNullOrEmpty(Receipt))
                    IsVisibleReceipt = true;

                ProducedWorkOrder = RootTagInfo.TagsInfo.Tag.FirstOrDefault().ProducedWorkOrder?.ToString();
                if (!String.IsNullOrEmpty(ProducedWorkOrder))
                    IsVisibleWorkOrder = true;

                // Labels are copied without checks, so a null label is stored as null.
                tagCat1Label = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat1Label;
                tagCat2Label = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat2Label;
                tagCat3Label = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat3Label;
                tagCat4Label = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat4Label;
                tagCat5Label = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat5Label;
                tagCat6Label = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat6Label;

                // These run inside the constructor, before any caller can subscribe, so their
                // PropertyChanged calls reach no handler; a view sees the values only by reading
                // them after construction.
                Cat1Value = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat1;
                Cat2Value = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat2;
                Cat3Value = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat3;
                Cat4Value = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat4;
                Cat5Value = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat5;
                Cat6Value = RootTagInfo.TagsInfo.Tag.FirstOrDefault().tagCat6;
            }
        }

		/// <summary>
		/// Task.Run moves the request onto the thread pool, where its awaits do not need the
		/// calling thread, so the constructor can block on Result without waiting on itself. The
		/// HttpRequest is disposed once GetAsync completes, and the empty RootTagInfo made first is
		/// replaced by what GetAsync returns.
		/// </summary>
		public Task<RootTagInfo> GetTagsInfo()
        {
            return Task.Run(async () =>
            {
				var serializeValue = new RootTagInfo();

                using (HttpRequest request = new HttpRequest(Uri))
                {                        
					serializeValue = await request.GetAsync<RootTagInfo>();                       
                }
				 
				return serializeValue;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            // With no subscribers the event field is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
