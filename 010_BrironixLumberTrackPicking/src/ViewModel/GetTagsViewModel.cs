/*
 * Loads the tags of one shipment item and builds a display list from them. The constructor fills
 * the shipment, item and order query numbers, sets the title, and waits synchronously on
 * GetTagsInfo, which issues the GET to this.Uri and deserializes RootTags. An error reply is
 * turned into ResultMessage by reparsing the first error as JSON. Otherwise each tag header
 * becomes a TagsToDisplay entry, and a null header collection yields a not-found message.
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
using Newtonsoft.Json;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/ItemTags")]
    public class GetTagsViewModel : BaseViewModel, INotifyPropertyChanged
    {
        public RootTags RootTags { get; set; }

        [QueryString("shpnum")]
        public int ShipmentNumber { get; set; }

        [QueryString("ordnum")]
        public int OrderNumber { get; set; }

        [QueryString("shpitem")]
        public int ItemNumber { get; set; }

        public string ResultMessage { get; set; }

        public ObservableCollection<TagsToDisplay> TagsList { get; set; }

        public string Title { get; set; }

        public GetTagsViewModel(int shp, int item, int order) 
        {
            ShipmentNumber = shp;
            ItemNumber = item;
            OrderNumber = order;
            Title = "Item Tags";
            TagsList = new ObservableCollection<TagsToDisplay>();
            // All three query numbers are assigned first, so they hold their values when this.Uri
            // is read. .Result blocks until the reply arrives and rethrows a failure as an
            // AggregateException.
            RootTags = GetTagsInfo().Result;
            if (RootTags.errors.Count > 0)
            {
                Model.JSON.RootSaveObjects.Error rse = new Model.JSON.RootSaveObjects.Error();
                // The first error element is turned to text and parsed back into a
                // RootSaveObjects.Error. Its ToString must therefore yield JSON carrying the error
                // fields, or JsonConvert throws here.
                rse = JsonConvert.DeserializeObject<Model.JSON.RootSaveObjects.Error>(RootTags.errors[0].ToString());
                ResultMessage = rse._errorMsg;
            }
            else
            {

                // Requires RootTags.Tags to be non-null. An empty but non-null TagHeader leaves
                // TagsList empty with no message set.
                if (RootTags.Tags.TagHeader != null)
                {
                    foreach (var TagHeader in RootTags.Tags.TagHeader)
                    {
                        // Entries keep the reply's order and carry only the tag number and status.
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
