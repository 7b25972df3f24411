/*
 * Builds a tag-split request from the tag-edit view model, posts it as JSON, and turns the service
 * reply into a message for the user, all during construction. The constructor stores the main
 * model, casts the given split model to the type that matches the split option, and then calls
 * SplitTag. SplitTag picks one of two JSON shapes. The detailed shape is filled from the main
 * model. The non-detailed shape is filled from the cast model. SplitTag then serializes the
 * request and blocks on SetSplit until the POST returns. When the constructor returns,
 * RootTagSplit and SplitMessage hold the outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplitSend;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/MobileTagsSplit")]
    public class QueryTagSplitPostViewModel : BaseViewModel, INotifyPropertyChanged
    {
        #region private fields
        /// <summary>
        /// Decides which of the two split models is assigned and which JSON shape SplitTag builds.
        /// </summary>
        private QueryTagSplitOptions.TagSplitOptions SplitOption;
        private QueryTagEditViewModel MainModel;
        private GetTagSplitNoDetailsViewModel TagSplitNoDetailsModel;
        private GetTagSplitWithDetailsViewModel TagSplitWithDetailsModel;
        private string postData;
        private string Disburse;
        #endregion
        #region Properties
        public string TagNumber { get; set; }
        /// <summary>
        /// Holds the parsed reply from the split POST. It stays null until SplitTag has run.
        /// </summary>
        public RootTagSplitPostResult RootTagSplit { get; set; }
        public string SplitMessage { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// splitTagModel must be a GetTagSplitWithDetailsViewModel when splitOption is Detailed,
        /// and a GetTagSplitNoDetailsViewModel otherwise, or the cast throws InvalidCastException.
        /// The network call happens inside this constructor.
        /// </summary>
        public QueryTagSplitPostViewModel(QueryTagSplitOptions.TagSplitOptions splitOption, object splitTagModel, QueryTagEditViewModel mainModel)
        {
            MainModel = mainModel;
            Disburse = MainModel.SplitValue;

            SplitOption = splitOption;
            // For example, passing NonDetail assigns only TagSplitNoDetailsModel, which the
            // non-detailed branch of SplitTag then reads.
            if (SplitOption == QueryTagSplitOptions.TagSplitOptions.Detailed)
                TagSplitWithDetailsModel = (GetTagSplitWithDetailsViewModel)splitTagModel;
            else
                TagSplitNoDetailsModel = (GetTagSplitNoDetailsViewModel)splitTagModel;
            SplitTag();

        }
        #endregion
        #region Public methods
        public void SplitTag()
        {
            // Both branches end with postData holding the serialized request, which is then sent
            // the same way.
            if (SplitOption == QueryTagSplitOptions.TagSplitOptions.Detailed)
            {
                //Prepare Json string by iterating thru object collections
                Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails.RootTagSplitWithDetails rootJSON = new Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails.RootTagSplitWithDetails();
                rootJSON.TagSplit = new Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails.TagSplit();
                rootJSON.TagSplit.TagDetail = new List<Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails.TagDetail>();
                rootJSON.TagSplit.Tag = new List<Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails.Tag>();
                //The TagSplitPost collection
                foreach (Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail.TagDetail tagDetail in MainModel.Details)
                {
                    // Copies each detail row field by field into the post-data type.
                    // MainModel.Details must not be null, or the loop throws.
                    rootJSON.TagSplit.TagDetail.Add(new Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails.TagDetail() { pcsSize = tagDetail.pcsSize, pcsLength = tagDetail.pcsLength, grade = tagDetail.grade, updateQty = tagDetail.updateQty, origQty = tagDetail.origQty, recRecid = tagDetail.recRecid, action = tagDetail.action, pcsNomVol = tagDetail.pcsNomVol, linealQty = tagDetail.linealQty });
                }
                foreach (Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail.Tag tag in MainModel.TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit.Tag)
                {
                    // POSTdisburse is "RETURN" when IsPostDisburse is true and "DISBURSE"
                    // otherwise. Here POSTupdateQty keeps each source tag's own value, and the new
                    // tag type comes from MainModel.TagType.
                    rootJSON.TagSplit.Tag.Add(new Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.WithDetails.Tag() { useGrid = tag.useGrid, origQty = tag.origQty, pcsNomVol = tag.pcsNomVol, pcsVolUnit = tag.pcsVolUnit, castFor = tag.castFor, sizeLabel = tag.sizeLabel, POSTtagNum = tag.POSTtagNum, POSTupdateQty = tag.POSTupdateQty, POSTshpNum = tag.POSTshpNum, POSTnewtagType = MainModel.TagType, POSTdisburse = MainModel.IsPostDisburse ? "RETURN" : "DISBURSE" });
                }

                postData = Newtonsoft.Json.JsonConvert.SerializeObject(rootJSON);
            }
            else
            {
                //Prepare Json string for non detailed tag
                Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.NoDetails.RootTagSplitNoDetails rootJSON = new Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.NoDetails.RootTagSplitNoDetails();
                rootJSON.TagSplit = new Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.NoDetails.TagSplit();
                rootJSON.TagSplit.Tag = new List<Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.NoDetails.Tag>();
                //iterate into the raw data
                foreach (Brironix.LumberTrack.Picking.Model.JSON.TagSplit.NoDetail.Tag tags in TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit.Tag)
                {
                    // Unlike the detailed branch, every row gets the same POSTupdateQty, taken
                    // from MainModel.SplitValue. POSTnewtagType is copied from the source row.
                    rootJSON.TagSplit.Tag.Add(new Brironix.LumberTrack.Picking.Model.JSON.PostData.TagSplit.NoDetails.Tag() { useGrid = tags.useGrid, origQty = tags.origQty, pcsNomVol = tags.pcsNomVol, pcsVolUnit = tags.pcsVolUnit, castFor = tags.castFor, sizeLabel = tags.sizeLabel, POSTtagNum = tags.POSTtagNum, POSTupdateQty = MainModel.SplitValue, POSTshpNum = tags.POSTshpNum, POSTnewtagType = tags.POSTnewtagType, POSTdisburse = MainModel.IsPostDisburse ? "RETURN" : "DISBURSE" });
                }

                postData = Newtonsoft.Json.JsonConvert.SerializeObject(rootJSON);
            }
            // Reading .Result blocks the calling thread until the POST completes. Any exception
            // from the request comes out wrapped in an AggregateException.
            RootTagSplit = SetSplit(postData).Result;
            // Only the first error's message is shown. With no errors, the message names the new
            // tag by the TrnRef the reply returns. errors must not be null for Count to be read.
            if (RootTagSplit.errors.Count > 0)
                SplitMessage = RootTagSplit.errors[0]._errorMsg;
            else
                SplitMessage = "The Tag " + RootTagSplit.TrnRef + " has been successfully created";
        }

        #region Post call

        /// <summary>
        /// Task.Run runs the async POST on a thread-pool thread. The request object is disposed
        /// once its reply has been awaited. The placeholder result is replaced by whatever
        /// PostAsync returns.
        /// </summary>
        private Task<RootTagSplitPostResult> SetSplit(string postData)
        {
            return Task.Run(async () =>
            {
                RootTagSplitPostResult response = new RootTagSplitPostResult();
                using (var request = new HttpRequest(this.Uri, null))
                {
                    response = await request.PostAsync<RootTagSplitPostResult>(postData);
                }
                return response;

            });


        }
        #endregion
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {

            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

    }
    public class QueryTagSplitOptions
    {
        /// <summary>
        /// Selects between posting a split built from per-piece detail rows (Detailed) and one that
        /// uses a single split value for every tag (NonDetail).
        /// </summary>
        public enum TagSplitOptions
        {
            NonDetail,
            Detailed
        }
        public QueryTagSplitOptions()
        {
        }
    }
}
