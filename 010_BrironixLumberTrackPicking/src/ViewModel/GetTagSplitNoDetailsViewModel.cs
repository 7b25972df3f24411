/*
 * Fetches the non-detailed split data for one tag while the view model is being constructed. The
 * constructor sets the tag number and a normalized tag type, then fixes the split option to
 * NonDetail. It then blocks on GetTagsInfo, which sends a GET to this.Uri on a thread-pool task
 * and returns the deserialized RootGetTagSplitNoDetail. If the reply lists errors, the first
 * error's message lands in RootMessage.
 */
using System;
using System.ComponentModel;
using Brironix.LumberTrack.Picking.Model;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.NoDetail;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/MobileTagsSplit")]
    public class GetTagSplitNoDetailsViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public RootGetTagSplitNoDetail RootTagSplitNoDetail { get; set; }

        [QueryString("tagnum")]
        public string TagNumber { get; set; }

        [QueryString("newtagtype")]
        public string NewTagType { get; set; }

        public string RootMessage { get; set; }

        public QueryTagSplitOptions.TagSplitOptions SplitOption { get; set; }

        public GetTagSplitNoDetailsViewModel(String tagNum, String tagType) 
        {
            TagNumber = tagNum;
            // The match is exact and case-sensitive, so only "HWVOLUME" survives; null, "hwvolume"
            // or any other text becomes "HWLUMBER".
            if (tagType == "HWVOLUME")
            {
                NewTagType = "HWVOLUME";
            }
            else 
            {
                NewTagType = "HWLUMBER";
            }
            SplitOption = QueryTagSplitOptions.TagSplitOptions.NonDetail;
            // Both query-string properties are assigned before this call, so they hold their
            // values when this.Uri is read. .Result waits for the reply, and a failed request
            // surfaces here wrapped in an AggregateException.
            RootTagSplitNoDetail =  GetTagsInfo().Result;

            // The reply must carry a non-null errors list; only the first entry is reported.
            if (RootTagSplitNoDetail.errors.Count > 0)
            {
                RootMessage = RootTagSplitNoDetail.errors[0]._errorMsg;
            }
        }

        public async Task<RootGetTagSplitNoDetail> GetTagsInfo()
        {
            return await Task.Run(async () =>
            {
                RootGetTagSplitNoDetail root = new RootGetTagSplitNoDetail();
                using (HttpRequest http = new HttpRequest(this.Uri))
                {
                    root = await http.GetAsync<RootGetTagSplitNoDetail>();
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
