using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage.PostResult;
using Brironix.LumberTrack.Picking;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage.Delete.PostResult;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.TagStage.Delete;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/SalesOrders/ItemTags")]
    public class TagStageAddViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the serialized JSON of whichever request the constructor built, add or delete.
        /// </summary>
        string PostData;

        public RootTagStagePostData TagStagePostData { get; set; }

        public RootPostResultAddTag RootAddTag { get; set; }

        public DeleteTagStagePostData DeleteTagStagePostData { get; set; }

        public RootDeleteTagResult RootDeleteTag { get; set; }

        TagActionTypes.OrderTagOption TagOption { get; set; }

        /// <summary>
        /// The web call runs inside the constructor and blocks until it returns. Only the result
        /// for the chosen option is filled, and the other one stays null.
        /// </summary>
        public TagStageAddViewModel(OrderItem item, TagActionTypes.OrderTagOption option, double orderNum)
        {
            TagOption = option;

            if (TagOption == TagActionTypes.OrderTagOption.Add)
            {
                TagStagePostData = new RootTagStagePostData();
                // dispnum is sent as the order item number. Each Convert.ToInt32 here rounds to
                // even and throws when the value is out of range.
                TagStagePostData.orditem = Convert.ToInt32(item.dispnum);
                TagStagePostData.ordnum = Convert.ToInt32(orderNum);
                TagStagePostData.stageshpnum = Convert.ToInt32(item.stageshpnum);
                TagStagePostData.tagnum = item.tagnum;
                TagStagePostData.subloc = item.subloc;
                PostData = JsonConvert.SerializeObject(TagStagePostData);
                RootAddTag = SetTag(PostData).Result;
            }
            else
            {
                DeleteTagStagePostData = new DeleteTagStagePostData();
                DeleteTagStagePostData.orditem = Convert.ToInt32(item.dispnum);
                DeleteTagStagePostData.ordnum = Convert.ToInt32(orderNum);
                DeleteTagStagePostData.tagnum = item.tagnum;
                PostData = JsonConvert.SerializeObject(DeleteTagStagePostData);
                // Delete sends the same JSON body to the same ItemTags path, using the DELETE verb
                // in place of POST.
                RootDeleteTag = DelTag(PostData).Result;
            }
        }
        //TagStage
        private async Task<RootPostResultAddTag> SetTag(string postData)
        {
            return await Task.Run(async () =>
            {
                var result = new RootPostResultAddTag();
                using (var request = new HttpRequest(Uri))
                {
                    result = await request.PostAsync<RootPostResultAddTag>(postData);
                }
                return result;
            }).ConfigureAwait(false);

        }
        //Delete TagStage
        private async Task<RootDeleteTagResult> DelTag(string postData)
        {
            return await Task.Run(async () =>
            {
                var result = new RootDeleteTagResult();
                using (var request = new HttpRequest(Uri))
                {
                    result = await request.DeleteWithParamAsync<RootDeleteTagResult>(postData);
                }
                return result;
            }).ConfigureAwait(false);

        }
    }

}
