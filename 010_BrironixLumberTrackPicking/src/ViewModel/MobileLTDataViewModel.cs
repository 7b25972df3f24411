/*
 * Fetches the mobile setup settings with a GET request when constructed, filtered for picking, and
 * keeps the reply and its first error message. The Url and QueryString attributes tie the endpoint
 * path and the two filter values to the inherited Uri the request is built from.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.Settings;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Setup/MobileLTData")]
    public class MobileLTDataViewModel:BaseViewModel
    {
        [QueryString("protype")]
        public string Prototype { get; set; }

        [QueryString("loc")]
        public string Loc { get; set; }

        public string RootMessage { get; set; }

        public RootSettings settings
        {
            get;
            set;
        }

        public MobileLTDataViewModel()
        {
            // Set before the request, so its query string carries these picking filters.
            this.Prototype = "LU,PL"; //For Picking
            this.Loc = "*"; //For Picking
            // Result blocks the constructor until the request task completes; when the reply has
            // no errors, RootMessage stays null.
            settings = GetSettingsInfo().Result;
            if (settings.errors.Any())
            {
                RootMessage = settings.errors[0]._errorMsg;
            }
        }

        /// <summary>
        /// Runs the request on a thread-pool task through Task.Run; the empty RootSettings is
        /// replaced by the awaited reply, and the using block disposes the request once that reply
        /// is in.
        /// </summary>
        protected Task<RootSettings> GetSettingsInfo()
        {
            var task = System.Threading.Tasks.Task.Run(async () => {

                var settings = new RootSettings();
                using (var httpRequest = new HttpRequest(Uri, null))
                {
                    settings = await httpRequest.GetAsync<RootSettings>();
                }
                return settings;
            });
            return task;
        }
    }
   
}
