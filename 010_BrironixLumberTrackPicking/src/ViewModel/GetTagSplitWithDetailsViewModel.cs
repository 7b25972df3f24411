/*
 * Fetches the detailed split data for one tag during construction, with the same flow as the
 * non-detailed variant. The constructor stores the tag number, reduces the tag type to HWVOLUME or
 * HWLUMBER, and sets SplitOption to Detailed. It then waits synchronously on GetTagsInfo, which
 * performs the GET against this.Uri inside Task.Run and deserializes the reply into
 * RootGetTagSplitWithDetail. The first returned error, if any, becomes RootMessage.
 */
using System;
using System.ComponentModel;
using Brironix.LumberTrack.Picking.Model;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/MobileTagsSplit")]
    public class GetTagSplitWithDetailsViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public RootGetTagSplitWithDetail RootTagSplitWithDetails { get; set; }

        [QueryString("tagnum")]
        public string TagNumber { get; set; }

        [QueryString("newtagtype")]
        public string NewTagType { get; set; }

        public string RootMessage { get; set; }

        public QueryTagSplitOptions.TagSplitOptions SplitOption { get; set; }

        public GetTagSplitWithDetailsViewModel(String tagNum, String tagType) 
        {
            TagNumber = tagNum;
            TagNumber = tagNum;
            // Only an exact, case-sensitive "HWVOLUME" is kept. Anything else, null included, is
            // sent as "HWLUMBER".
            if (tagType == "HWVOLUME")
            {
                NewTagType = "HWVOLUME";
            }
            else 
            {
                NewTagType = "HWLUMBER";
            }
            SplitOption = QueryTagSplitOptions.TagSplitOptions.Detailed;
            // The constructor does not return until the HTTP call finishes. Exceptions from the
            // request come back wrapped in an AggregateException.
            RootTagSplitWithDetails = GetTagsInfo().Result;

            // Assumes errors is never null. When the list is empty, RootMessage keeps its default
            // null.
            if (RootTagSplitWithDetails.errors.Count > 0)
            {
                RootMessage = RootTagSplitWithDetails.errors[0]._errorMsg;
            }
        }

        public async Task<RootGetTagSplitWithDetail> GetTagsInfo()
        {
            // The request runs on a thread-pool task. The HttpRequest is disposed once the awaited
            // GetAsync completes, before root is returned.
            return await Task.Run(async () =>
            {
                RootGetTagSplitWithDetail root = new RootGetTagSplitWithDetail();
                using (HttpRequest http = new HttpRequest(this.Uri))
                {
                    root = await http.GetAsync<RootGetTagSplitWithDetail>();
                }
                return root;
            });
        }

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion

    }
}
