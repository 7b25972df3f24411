/*
 * Builds a tag update request from the edit screen's state held in a QueryTagEditViewModel, posts
 * it as JSON and keeps the outcome for display. UpdateTag copies the tag's fields and the detail
 * rows of MainModel.RootEditTag into the post types, serializes them and blocks on SetMobileTags,
 * which runs the HTTP post on a pool thread using the inherited Uri. The reply is stored in
 * RootEditResult, and RootMessage gets the first server error, a success text or a validation
 * prompt. The main model must be passed to the constructor before UpdateTag runs, since every
 * posted value is read from it.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Common.UI.Utils;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.EditMobileTags;
using PostData = Brironix.LumberTrack.Picking.Model.JSON.PostData;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/MobileTags")]
    public class QueryEditMobileTagsViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Source of every posted value, and the place where HasEditedDetails is written back after
        /// a successful post.
        /// </summary>
        QueryTagEditViewModel MainModel;
        /// <summary>
        /// Reply from the last post. It stays unset until UpdateTag gets past quantity validation.
        /// </summary>
        public RootEditMobileTagsResult RootEditResult { get; set; }
        /// <summary>
        /// Text for the user. It is assigned on every UpdateTag call and does not raise
        /// PropertyChanged.
        /// </summary>
        public string RootMessage { get; set; }

        /// <summary>
        /// The argument is stored without a null check, so a null model fails later, at the first
        /// read in UpdateTag.
        /// </summary>
        public QueryEditMobileTagsViewModel(QueryTagEditViewModel mainModel)
        {
            MainModel = mainModel;
        }

        public void UpdateTag()
        {
            // Both lists start empty, so when there are no detail rows the JSON carries empty
            // arrays rather than nulls.
            var result = new RootEditMobileTags();
            result.Tags = new PostData.EditMobileTags.Tags();
            result.Tags.Tag = new List<PostData.EditMobileTags.Tag>();
            result.Tags.Detail = new List<PostData.EditMobileTags.Detail>();
            double qty;
            bool isValidNum;

            // For "FL" products the quantity comes from the PctQuantity text and uses
            // current-culture parsing. For example, "12.5" gives 12.5, while "abc" makes
            // isValidNum false and nothing is posted. Every other product type uses the numeric
            // Quantity, which is always accepted.
            if (MainModel.ProductType == "FL")
                isValidNum = double.TryParse(MainModel.PctQuantity, out qty);
            else
            {
                isValidNum = true;
                qty = MainModel.Quantity;
            }
            
            if (isValidNum)
            {
                // Exactly one tag is sent. Every field is copied from MainModel unchanged except
                // quantity, which takes the qty chosen above.
                result.Tags.Tag.Add(new PostData.EditMobileTags.Tag {
                    tagNum = MainModel.TagNumber,
                    tagType = MainModel.TagType,
                    proType = MainModel.ProductType,
                    product = MainModel.Product,
                    pieces = MainModel.Pieces,
                    attributesKey = MainModel.AttributesKey,
                    attribute01Label = MainModel.Attr1Label,
                    attribute02Label = MainModel.Attr2Label,
                    attribute03Label = MainModel.Attr3Label,
                    attribute04Label = MainModel.Attr4Label,
                    attribute05Label = MainModel.Attr5Label,
                    attribute06Label = MainModel.Attr6Label,
                    attribute07Label = MainModel.Attr7Label,
                    attribute08Label = MainModel.Attr8Label,
                    attribute09Label = MainModel.Attr9Label,
                    attribute10Label = MainModel.Attr10Label,
                    attribute11label = MainModel.Attr11Label,
                    attribute12Label = MainModel.Attr12Label,
                    attribute13Label = MainModel.Attr13Label,
                    attribute14Label = MainModel.Attr14Label,
                    attribute15Label = MainModel.Attr15Label,
                    attribute01 = MainModel.Attr1Value,
                    attribute02 = MainModel.Attr2Value,
                    attribute03 = MainModel.Attr3Value,
                    attribute04 = MainModel.Attr4Value,
                    attribute05 = MainModel.Attr5Value,
                    attribute06 = MainModel.Attr6Value,
                    attribute07 = MainModel.Attr7Value,
                    attribute08 = MainModel.Attr8Value,
                    attribute09 = MainModel.Attr9Value,
                    attribute10 = MainModel.Attr10Value,
                    attribute11 = MainModel.Attr11Value,
                    attribute12 = MainModel.Attr12Value,
                    attribute13 = MainModel.Attr13Value,
                    attribute14 = MainModel.Attr14Value,
                    attribute15 = MainModel.Attr15Value,                    
                    tagCat1Label = MainModel.Cat1Label,
                    tagCat2Label = MainModel.Cat2Label,
                    tagCat3Label = MainModel.Cat3Label,
                    tagCat4Label = MainModel.Cat4Label,
                    tagCat5Label = MainModel.Cat5Label,
                    tagCat6Label = MainModel.Cat6Label,
                    tagCat1 = MainModel.Cat1Value,
                    tagCat2 = MainModel.Cat2Value,
                    tagCat3 = MainModel.Cat3Value,
                    tagCat4 = MainModel.Cat4Value,
                    tagCat5 = MainModel.Cat5Value,
                    tagCat6 = MainModel.Cat6Value,
                    attribute01Type = MainModel.Attribute01Type,
                    attribute02Type = MainModel.Attribute02Type,
                    attribute03Type = MainModel.Attribute03Type,
                    attribute04Type = MainModel.Attribute04Type,
                    attribute05Type = MainModel.Attribute05Type,
                    attribute06Type = MainModel.Attribute06Type,
                    attribute07Type = MainModel.Attribute07Type,
                    attribute08Type = MainModel.Attribute08Type,
                    attribute09Type = MainModel.Attribute09Type,
                    attribute10Type = MainModel.Attribute10Type,
                    attribute11Type = MainModel.Attribute11Type,
                    attribute12Type = MainModel.Attribute12Type,
                    attribute13Type = MainModel.Attribute13Type,
                    attribute14Type = MainModel.Attribute14Type,
                    attribute15Type = MainModel.Attribute15Type,
                    tagCat1Type = MainModel.TagCat1Type,
                    tagCat2Type = MainModel.TagCat2Type,
                    tagCat3Type = MainModel.TagCat3Type,
                    tagCat4Type = MainModel.TagCat4Type,
                    tagCat5Type = MainModel.TagCat5Type,
                    tagCat6Type = MainModel.TagCat6Type,
                    piecesUnit = MainModel.PiecesUnit,
                    quantity = qty,
                    quantityUnit = MainModel.QuantityUnit,
                    weightQuantity = MainModel.WeightQuantity,
                    weightUnit = MainModel.WeightUnit,
                    shrinkage = MainModel.Shrinkage,
                    shrinkageUpd = MainModel.ShrinkageUpd,
                    dtlGrade = MainModel.DtlGrade,
                    dtlWidth = MainModel.DtlWidth,
                    dtlLength = MainModel.DtlLength,
                    dtlDecLength = MainModel.DtlDecLength,
                    dtlSize = MainModel.DtlSize,
                    sizeLabel = MainModel.SizeLabel,
                    useGrid = MainModel.UseGrid,
                    qtyUpdMethod = MainModel.QtyUpdMethod,
                    dtlUpdMethod = MainModel.DtlUpdMethod,
                    vendor = MainModel.Vendor,
                    shipFrom = MainModel.ShipFrom,
                    agedDate = MainModel.AgedDate,
                    mark = MainModel.Mark
                });

                // RootEditTag and its Tags must be non-null here. Only a null Detail list is
                // tolerated, and in that case Detail is posted empty.
                if (MainModel.RootEditTag.Tags.Detail != null)
                {
                    foreach (var det in MainModel.RootEditTag.Tags.Detail)
                    {
                        // Rows are copied one to one in their original order, with no filtering or
                        // recalculation.
                        result.Tags.Detail.Add(new PostData.EditMobileTags.Detail
                        {
                            tagNum = det.tagNum,
                            product = det.product,
                            pcsWidth = det.pcsWidth,
                            pcsLength = det.pcsLength,
                            decLength = det.decLength,
                            pcsSize = det.pcsSize,
                            grade = det.grade,
                            pieces = det.pieces,
                            volume = det.volume,
                            weightQuantity = det.weightQuantity,
                            weightUnit = det.weightUnit
                        });
                    }
                }

                string postData = JsonConvert.SerializeObject(result);
                // Result blocks the caller until the post finishes. Because SetMobileTags runs the
                // work through Task.Run with ConfigureAwait(false), completion does not need the
                // caller's synchronization context, so blocking on the UI thread does not wait on
                // itself. A failed post surfaces here as an AggregateException.
                RootEditResult = SetMobileTags(postData).Result;

                // The reply's errors list must be non-null. When several errors come back, only
                // the first one's message is shown.
                if (RootEditResult.errors.Count > 0)
                {
                    RootMessage = RootEditResult.errors[0]._errorMsg;
                }
                else
                {
                    RootMessage = "Tag successfully updated.";
                    // The flag is cleared only on success, so after a failed post the model still
                    // marks the details as edited.
                    MainModel.HasEditedDetails = false;
                }
            }
            else
            {
                // Invalid quantity: no request is built or sent, RootEditResult keeps its previous
                // value, and an error sound plays.
                RootMessage = "Please, enter a valid Quantity";
                Brironix.LumberTrack.Common.UI.Utils.SoundPlayer.PlayError();
            }
        }


        /// <summary>
        /// This method runs the post on a pool thread and returns its deserialized reply. It reads
        /// Uri for the address.
        /// </summary>
        async private System.Threading.Tasks.Task<RootEditMobileTagsResult> SetMobileTags(string postData)
        {
            return await System.Threading.Tasks.Task.Run(async () =>
           {
               // This placeholder is replaced by the PostAsync result. It is returned as-is only
               // if that call returns normally.
               var data = new RootEditMobileTagsResult();

               // The request object is disposed once the awaited post completes or throws.
               using (HttpRequest http = new HttpRequest(Uri, null))
               {
                   data = await http.PostAsync<RootEditMobileTagsResult>(postData);
               }

               return data;
           }).ConfigureAwait(false);
        }

        #region PropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            // The null-conditional call makes raising the event a no-op when nothing is
            // subscribed.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
