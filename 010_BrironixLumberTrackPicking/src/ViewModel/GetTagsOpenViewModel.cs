/*
 * Loads every tag for a shipment and order and turns the reply into a display list. The
 * constructor sets the two query-string numbers and the title, creates an empty TagsList, then
 * blocks on GetTagsInfo. GetTagsInfo performs a GET to this.Uri and deserializes a RootTags.
 * Afterwards exactly one outcome applies: the first error message is shown, each tag header is
 * added to TagsList, or a "not found" message is set.
 */
using System;
using System.ComponentModel;
using Brironix.LumberTrack.Picking.Model;
using System.Threading.Tasks;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model.JSON.Tags;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/ItemTags")]
    public class GetTagsOpenViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public RootTags RootTags { get; set; }

        [QueryString("shpnum")]
        public int ShipmentNumber { get; set; }

        [QueryString("ordnum")]
        public int OrderNumber { get; set; }

        public string ResultMessage { get; set; }

        public ObservableCollection<TagsToDisplay> TagsList { get; set; }

        public string Title { get; set; }

        public GetTagsOpenViewModel(int shp, int order) 
        {
            ShipmentNumber = shp;
            OrderNumber = order;
            Title = "Shipment Tags";
            TagsList = new ObservableCollection<TagsToDisplay>();
            // TagsList is created before the call, so it is non-null in every outcome, including
            // the error path.
            RootTags = GetTagsInfo().Result;
            // Errors take precedence. When any are present, the tag headers are not read at all.
            if (RootTags.errors.Count > 0)
            {
                ResultMessage = RootTags.errors[0]._errorMsg;
            }
            else
            {

                // RootTags.Tags must be non-null here. A non-null but empty TagHeader collection
                // leaves TagsList empty and ResultMessage null, whereas a null collection sets the
                // not-found message.
                if (RootTags.Tags.TagHeader != null)
                {
                    foreach (var TagHeader in RootTags.Tags.TagHeader)
                    {
                        // Only the tag number and status of each header are copied, in the order
                        // the reply lists them.
                        TagsList.Add(new TagsToDisplay() { Tagnum = TagHeader.tagNum, Tagstatus = TagHeader.tagStatus });
                    }
                }
                else
                {
                    ResultMessage = "No tag record(s) found";
                }

            }
        }

        public async Task<RootTags> GetTagsInfo()
        {
            return await Task.Run(async () =>
            {
                RootTags root = new RootTags();
                using (HttpRequest http = new HttpRequest(this.Uri))
                {
                    root = await http.GetAsync<RootTags>();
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
