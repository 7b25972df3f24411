/*
 * Handles the device-side actions of the consumption batch list page: purging exported data,
 * checking device licensing against a web service, and writing one consumption export file per
 * work order. ValidateDevice calls RegisterMACAddress and reads its comma-separated reply.
 * GetInfoForfiles builds a fresh view model, exports each matching work order through a platform
 * file service and then marks it as sent. Several methods share the page's consViewModel, session
 * and currentApp state.
 */
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchListConsumption : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        public async void Purge()
        {
            // Nothing is purged unless the user answers Yes.
            if (await MessageBox.Show("Are you certain you want to purge all exported consumption data?", "LumberTrack Consumption", MessageBoxButtons.YesNo, this))
            {
                if (await consViewModel.Purge(consViewModel.WorkOrderList))
                {
                    await MessageBox.Show(consViewModel.MessagePurge, false, true);
                    // A new view model is bound after a successful purge, so the page no longer
                    // shows the list it had before the purge.
                    BindingContext = new BatchListConsumptionViewModel();
                }
            }
        }

        public async System.Threading.Tasks.Task ValidateDevice()
        {
            IsProcessing = true;

            // The license check runs only on Wi-Fi and when sendConfig reads YES in any letter
            // case; otherwise IsDeviceLicensed keeps its previous value.
            if (session.IsWifiConnected && sendConfig.ToUpper() == "YES")
            {
                // The device counts as licensed until the reply says otherwise.
                currentApp.IsDeviceLicensed = true;
                string valMACAddress = await RegisterMACAddress();
                if (string.IsNullOrEmpty(valMACAddress))
                {
                    successValidate = false;
                    currentApp.IsDeviceLicensed = false;
                }
                else
                {
                    // Any comma-separated entry exactly equal to FALSE revokes the license, so a
                    // reply of "TRUE,FALSE" leaves the device unlicensed.
                    foreach(var npPath in valMACAddress.Split(','))
                    {
                        if(npPath == "FALSE")
                        {
                            currentApp.IsDeviceLicensed = false;
                        }
                    }
                }
            }

            IsProcessing = false;
        }

        public async System.Threading.Tasks.Task<string> RegisterMACAddress()
        {
            string result = string.Empty;

            try
            {
                result = await DependencyService.Get<Brironix.LumberTrack.Common.Interfaces.IDependencyWebServicePortalData>().RegisterMACAddress(currentApp.SettingsType.ToString().ToUpper());
            }
            catch(Exception)
            {
                result = string.Empty;
            }

            return result;
        }

        public async System.Threading.Tasks.Task<bool> GetInfoForfiles(string status)
        {
            bool result = true;
            string strFile;
            string path = null;
            DateTime dteDateTime = DateTime.Now;
            // A new view model is built so the work order list is read afresh, and it replaces the
            // shared consViewModel.
            consViewModel = new BatchListConsumptionViewModel();
            var tags = consViewModel.WorkOrderList;
            List<Common.ORM.WorkOrderTagsCust> tagsCust = new List<Common.ORM.WorkOrderTagsCust>(consViewModel.WorkOrderList);
            // Only work orders whose StVal equals the given status are exported.
            var query = from x in tagsCust where x.StVal.Equals(status) select x;
            if (query.Any())
            {
                foreach (var item in query)
                {
                    // The name is CON_, then the work order number zero-padded to eight digits (42
                    // becomes 00000042), the location, a two-digit-year date and a time stamp. The
                    // time comes from dteDateTime, which is read once before the loop, so every
                    // file in one run shares it.
                    strFile = "CON_" + item.WONumber.ToString().PadLeft(8, '0') + "_" + item.Location + dteDateTime.Year.ToString().Substring(2) + dteDateTime.Month.ToString().PadLeft(2, '0') + dteDateTime.Day.ToString().PadLeft(2, '0') + "_" + dteDateTime.Hour.ToString().PadLeft(2, '0') + dteDateTime.Minute.ToString().PadLeft(2, '0') + dteDateTime.Second.ToString().PadLeft(2, '0') + dteDateTime.Millisecond.ToString().PadLeft(2, '0') + ".txt";
                    consViewModel.WONumber = item.WONumber;
                    consViewModel.Location = item.Location;

                    // GetTags uses the WONumber and Location set just above, and a work order with
                    // no tags sets result to false.
                    if ((await consViewModel.GetTags()).Count > 0)
                    {
                        // path is cleared for each work order, so a refused storage permission
                        // leaves it empty and this order is not marked as sent.
                        path = null;
                        if (await IsAllowToUse<Common.UI.Interfaces.StoragePermission>(true))
                        {
                            path = await DependencyService.Get<Common.Interfaces.IDependencyExportFile>()
                                .CreateConsumptionFile(strFile, consViewModel.Tags, item.SubLoc);
                        }

                        if (!String.IsNullOrEmpty(path))
                        {
                            // The work order status is updated only after a file has been written,
                            // and location keeps the path of the last exported file.
                            var st = await consViewModel.UpdateSt(item.Location, item.WONumber);
                            if (st)
                            {
                                location = path;
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            // result is overwritten for each work order, so it reflects the last one that reached
            // an outcome.
            return result;
        }

        private async System.Threading.Tasks.Task<bool> IsWifiConnected()
        {
            if (session.IsWifiConnected)
            {
                return true;
            }
            else
            {
                // The user is alerted when offline before the method returns false.
                await MessageBox.Alert("Please, verify your Network Connection.", true, false, true, false);
            }

            return false;
        }
    }
}
