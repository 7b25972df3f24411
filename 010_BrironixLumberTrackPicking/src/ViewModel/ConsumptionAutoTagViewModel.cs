/*
 * Posts a work order number to the auto-tag endpoint during construction and reduces the reply to
 * one AutoTagMessage string. The constructor blocks on SetAutoTagInfo, then uses either the first
 * error's text or the msg field of the first API message. That API message is itself JSON and is
 * parsed into a RootMessage. If the failed task holds a PickingRemoteException, the app is reset.
 */
#region

using System;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.RootAutoTag;

using Brironix.LumberTrack.Common.Utils;

using Newtonsoft.Json;
using Xamarin.Forms;

#endregion

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/WorkOrders/AutoTagReuse")]
    public class ConsumptionAutoTagViewModel : BaseViewModel
    {
        #region PROPERTIES

        private RootAutoTag RootAutoTag { get; set; }
        public string AutoTagMessage { get; set; }

        #endregion

        #region CONSTRUCTORS

        public ConsumptionAutoTagViewModel(int WO)
        {
            try
            {
                var data = new Model.JSON.PostData.RootAutoTagPostData
                {
                    rwonum = WO
                };

                var postData = JsonConvert.SerializeObject(data);

                // Blocking on .Result wraps any request failure in an AggregateException, which is
                // the only type the catch below handles.
                this.RootAutoTag = SetAutoTagInfo(postData).Result;

                RootMessage rootMessage = new RootMessage();

                if (this.RootAutoTag.errors.Count == 0)
                {
                    // If any link in this chain is null, msg is null and rootMessage stays a fresh
                    // instance, so AutoTagMessage takes that instance's default msg.
                    var msg = RootAutoTag.ApiMessages?.Messages?.FirstOrDefault()?.ToString();
                    if (msg != null)
                        rootMessage = JsonConvert.DeserializeObject<RootMessage>(msg);
                }

                this.AutoTagMessage = RootAutoTag.errors.Count > 0 ? RootAutoTag.errors[0]._errorMsg : rootMessage.msg;
            }
            catch (AggregateException ex)
            {
                // Other inner exceptions are caught with no action, which leaves AutoTagMessage
                // unset.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    ((ILumberTrackApp)Application.Current).Reset();
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// The request runs inside Task.Run, so its continuation resumes on the thread pool and not
        /// on the caller's context, which the constructor is blocking.
        /// </summary>
        private Task<Model.JSON.RootAutoTag.RootAutoTag> SetAutoTagInfo(string postData)
        {
            return Task.Run(async () =>
            {
                var rootAutoTag = new Model.JSON.RootAutoTag.RootAutoTag();

                using (var http = new HttpRequest(Uri))
                    rootAutoTag = await http.PostAsync<Model.JSON.RootAutoTag.RootAutoTag>(postData);

                return rootAutoTag;
            });
        }

        #endregion
    }
}
