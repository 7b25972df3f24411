/*
 * Sends a POST through HttpRequest on Uri whose JSON body holds only a shipment number, and keeps
 * the reply. The constructor blocks until the reply arrives, and the first error message in the
 * reply, if any, is copied to ErrorMessage.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.PostData;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Shipments/Print/MobileBOL")]
    public class PrintMobileBOLViewModel : BaseViewModel
    {

        public RootPrintBOL RootPrintBOl { get; set; }
        public string ErrorMessage { get; set; }

        public PrintMobileBOLViewModel(int shpNum)
        {
            // For shpNum 1042, the body is a serialized RootPrintBOLPostData whose shpnum is 1042.
            var postData = JsonConvert.SerializeObject(new RootPrintBOLPostData { shpnum = shpNum });
            RootPrintBOl = PrintBOL(postData).Result;
            if (RootPrintBOl.errors.Count > 0)
            {
                ErrorMessage = RootPrintBOl.errors[0]._errorMsg;
            }
            
        }

        /// <summary>
        /// Nothing is caught here, so a failed request surfaces as an AggregateException from
        /// .Result in the constructor.
        /// </summary>
        private Task<RootPrintBOL> PrintBOL(string postData)
        {
            return Task.Run(async () =>
            {
                var printBOL = new RootPrintBOL();
                using (var client = new HttpRequest(Uri))
                {
                    printBOL = await client.PostAsync<RootPrintBOL>(postData);
                }
                return printBOL;
            });
        }

    }
}
