/*
 * Posts a tag substitution request when constructed and keeps the deserialized
 * RootMobilePickingItemSubstitute reply, with the constructor blocking until the post finishes.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/MobilePickingItems/TagSubstitute")]
    public class MobilePickingItemSubstitutionViewModel : BaseViewModel
    {
        public RootMobilePickingItemSubstitute RootMobilePickingItemSubst { get; set; }

        public MobilePickingItemSubstitutionViewModel(string postData)
        {
            RootMobilePickingItemSubst = Substitute(postData).Result;
        }

        private Task<RootMobilePickingItemSubstitute> Substitute(string postData)
        {
            // Task.Run moves the await off the caller's context, so the blocking Result in the
            // constructor does not wait on a continuation that needs that same context.
            return Task.Run(async () =>
            {
                using (var httpRequest = new HttpRequest(Uri, null))
                {
                    return await httpRequest.PostAsync<RootMobilePickingItemSubstitute>(postData);
                }
            });
        }
    }
}
