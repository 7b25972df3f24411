/*
 * Handles two menus on the consumption batch list page: an options menu that builds export files
 * for work-order transactions, and a row menu for a tapped work order. The options handler awaits
 * ValidateDevice and checks currentApp.IsDeviceLicensed before showing its menu, then checks both
 * again inside each choice before calling GetInfoForfiles with a location code. The row handler
 * keeps the tapped item in the woTag field, and each choice reads it to open tags, open the edit
 * page or delete the order. Both handlers share consViewModel and the page's BindingContext. Both
 * reset the app when a PickingRemoteException is caught, whether it arrives directly or inside an
 * AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchListConsumption : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {

        /// <summary>
        /// IsDeviceLicensed is read only after ValidateDevice has been awaited, and each menu
        /// choice awaits it again before acting.
        /// </summary>
        private async void btnOptions_Clicked(object sender, EventArgs e)
        {
            // This local holds the code passed to GetInfoForfiles. The success messages instead
            // read the field this.location, so the two values are different things despite sharing
            // a name.
            string location = string.Empty;
            string message = string.Empty;
            // The selected string returned by MessageBox.Show must match a case label exactly. Any
            // other result, such as a dismissed menu, matches no case and the handler does
            // nothing.
            var options = new[] { "Send All WIP Transactions", "Resend All Sent Transactions" };
            await ValidateDevice();
            if (currentApp.IsDeviceLicensed)
            {
                string option = await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(this, "Please select an option:", true, true, options);
                switch (option)
                {
                    case "Send All WIP Transactions":
                        try
                        {
                            await ValidateDevice();
                            if (currentApp.IsDeviceLicensed == true)
                            {
                                // "W" selects work-in-progress transactions, matching the menu
                                // text "Send All WIP Transactions".
                                location = "W";

                                // A true result means files were created. False leads to the
                                // network-or-empty checks in the else branch.
                                if (await GetInfoForfiles(location))
                                {
                                    // The folder is named only when no alternative URL is set or
                                    // sendConfig is exactly "NO". This test is case-sensitive,
                                    // while the failure branch upper-cases sendConfig before
                                    // comparing.
                                    if (string.IsNullOrEmpty(((ILumberTrackApp)App.Current).UrlAlternative) || this.sendConfig == "NO")
                                    {
                                        message = "Export file(s) successfully created in " + this.location + ".";
                                    }
                                    else
                                    {
                                        message = "Export file(s) successfully created.";
                                    }
                                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(message, false);
                                    // A new view model is built only to read its freshly loaded
                                    // WorkOrderList. Its items are copied into consViewModel's
                                    // existing collection, so the list stays on the same
                                    // collection instance and drops the exported entries.
                                    BatchListConsumptionViewModel loadData = new BatchListConsumptionViewModel();
                                    consViewModel.WorkOrderList.Clear();
                                    foreach (WorkOrderTagsCust x in loadData.WorkOrderList)
                                    {
                                        consViewModel.WorkOrderList.Add(x);
                                    }
                                    BindingContext = consViewModel;
                                }
                                else
                                {
                                    // A failed export is blamed on the network only when Wi-Fi is
                                    // down and sending is configured as "YES" in any letter case.
                                    // Otherwise the result means there was nothing to export.
                                    if (session.IsWifiConnected == false && this.sendConfig.ToUpper() == "YES")
                                    {
                                        await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please, verify your Network Connection.", false);
                                    }
                                    else
                                    {
                                        await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("There are no WIP transactions.", false);
                                    }

                                }
                            }
                            else
                            {
                                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", MessageBoxButtons.OK, this);
                            }
                        }
                        catch (AggregateException ex)
                        {
                            // Remote failures reset the app whether they arrive alone or among
                            // several inner exceptions. Any other failure shows one generic
                            // save-error message.
                            if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                                ((ILumberTrackApp)App.Current).Reset();
                            else
                                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("An error occurred trying to save the Work Order Files.", false);
                        }
                        catch (Exception ex)
                        {
                            if (ex is PickingRemoteException)
                                ((ILumberTrackApp)App.Current).Reset();
                            else
                                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("An error occurred trying to save the Work Order Files.", false);
                        }
                        break;
                    case "Resend All Sent Transactions":
                        try
                        {
                            await ValidateDevice();
                            if (currentApp.IsDeviceLicensed)
                            {
                                // "S" selects already sent transactions for resending, matching
                                // the menu text.
                                location = "S";
                                // Unlike the WIP branch, this replaces the BindingContext with a
                                // new view model before exporting. From here on, consViewModel is
                                // no longer what the page is bound to.
                                BatchListConsumptionViewModel freshViewModel = new BatchListConsumptionViewModel();
                                BindingContext = freshViewModel;
                                if (await GetInfoForfiles(location))
                                {
                                    if (string.IsNullOrEmpty(((ILumberTrackApp)App.Current).UrlAlternative) || this.sendConfig == "NO")
                                    {
                                        message = "Export file(s) successfully created in " + this.location + ".";
                                    }
                                    else
                                    {
                                        message = "Export file(s) successfully created.";
                                    }
                                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(message, false);
                                }
                                else
                                {
                                    // This uses the same rule as the WIP branch: Wi-Fi down with
                                    // sending set to "YES" means a network problem, and anything
                                    // else means nothing to resend.
                                    if (session.IsWifiConnected == false && this.sendConfig.ToUpper() == "YES")
                                    {
                                        await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please, verify your Network Connection.", false);
                                    }
                                    else
                                    {
                                        await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("There are no sent transactions to be resent.", false);
                                    }

                                }
                            }
                            else
                            {
                                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", MessageBoxButtons.OK, this);
                            }
                        }
                        catch (AggregateException ex)
                        {
                            if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                                ((ILumberTrackApp)App.Current).Reset();
                            else
                                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("An error occurred trying to save the Work Order Files.", false);
                        }
                        catch (Exception ex)
                        {
                            if (ex is PickingRemoteException)
                                ((ILumberTrackApp)App.Current).Reset();
                            else
                                await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("An error occurred trying to save the Work Order Files.", false);
                        }
                        break;
                }

            }
            else
            {
                // Licensing failed before the menu was shown. successValidate false is reported as
                // a network that cannot transfer files, and true means the license count was
                // exceeded.
                if (this.successValidate == false)
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Network Connection does not support file transfers. Please verify.", false);
                }
                else
                {
                    await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", MessageBoxButtons.OK, this);
                }
            }
        }



        /// <summary>
        /// The tapped item is stored in the woTag field before the menu opens, and every option
        /// below reads from that field.
        /// </summary>
        private async void LstWorkOrders_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            this.woTag = (WorkOrderTagsCust)e.Item;
            string[] items = new[] { "Tags", "Edit Work Order", "Delete" };
            string option = await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(this, "Please select an option:", true, true, items);
            switch (option)
            {
                case "Tags":
                    try
                    {
                        // GetTags works from the work order number and location set on
                        // consViewModel, so these two assignments must come before the call.
                        consViewModel.WONumber = woTag.WONumber;
                        consViewModel.Location = woTag.Location;
                        List<Tags> tags = await consViewModel.GetTags();
                        await Navigation.PushAsync(new BatchConsumptionListedTags(woTag.WONumber, woTag.Location, tags));
                    }
                    catch (AggregateException ex)
                    {
                        // Only remote failures are handled, by resetting the app. Other inner
                        // exceptions leave the page as it was, with no message shown.
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            ((ILumberTrackApp)App.Current).Reset();
                    }
                    catch (Exception ex) when (ex is PickingRemoteException)
                    {
                        ((ILumberTrackApp)App.Current).Reset();
                    }

                    break;
                case "Edit Work Order":
                    try
                    {
                        // The work order number is passed as a string together with its location,
                        // sub-location and a true flag to the add page.
                        await Navigation.PushAsync(new BatchAddConsumption(this.woTag.WONumber.ToString(), this.woTag.Location, this.woTag.SubLoc, true));
                    }
                    catch (AggregateException ex)
                    {
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            ((ILumberTrackApp)App.Current).Reset();
                    }
                    catch (Exception ex) when (ex is PickingRemoteException)
                    {
                        ((ILumberTrackApp)App.Current).Reset();
                    }

                    break;
                case "Delete":
                    try
                    {
                        // The user must answer Yes before anything is deleted. Answering No leaves
                        // the order and its tags unchanged.
                        if (await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Work Order # " + this.woTag.WONumber.ToString() + " will be deleted (including assigned tags). Do you want to continue?", "LumberTrack Consumption", MessageBoxButtons.YesNo, this))
                        {
                            bool deleted = await consViewModel.DeleteWO(this.woTag.WONumber, this.woTag.Location);
                            // MessageDelete is shown after every delete attempt, whether it
                            // succeeded or not, so it carries the outcome text to the user.
                            await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(consViewModel.MessageDelete, false);
                            if (deleted)
                            {
                                // The list is refreshed only after a successful delete, by binding
                                // the page to a newly loaded view model.
                                BatchListConsumptionViewModel freshViewModel = new BatchListConsumptionViewModel();
                                BindingContext = freshViewModel;
                            }
                        }
                    }
                    catch (AggregateException ex)
                    {
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            ((ILumberTrackApp)App.Current).Reset();
                    }
                    catch (Exception ex) when (ex is PickingRemoteException)
                    {
                        ((ILumberTrackApp)App.Current).Reset();
                    }
                    break;
            }
        }
    }
}
