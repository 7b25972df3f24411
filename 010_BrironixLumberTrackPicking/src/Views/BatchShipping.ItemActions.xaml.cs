/*
 * Implements the batch shipping page's handlers for a tapped shipment row and for exporting
 * shipment transactions. A tapped row is kept in ShipItem, and the handler offers three options:
 * view its tags, edit it, or delete it. Tags and edit reuse the page's shared model when they open
 * the next page. The export handler checks the device license before showing its menu and again
 * before each export. In every branch, an AggregateException that contains a
 * PickingRemoteException resets the whole application through ILumberTrackApp.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.Interfaces;
using System.Linq;
using Brironix.LumberTrack.Common.Exceptions;
using static Brironix.LumberTrack.Common.UI.Controls.MessageBox;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.ORM;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchShipping : HHStatusBarContentPage, IPermissionRequest<StoragePermission>
    {
        /// <summary>
        /// ShipItem is a field, so the tapped shipment stays available after the awaited option
        /// menu returns. The switch compares the exact option strings, so if the menu returns
        /// anything else, such as a dismissal, nothing happens.
        /// </summary>
        async void OnItemTapped(Object sender, ItemTappedEventArgs e)
        {
            ShipItem = (Shipments)e.Item;
            string[] options = { "Tags", "Edit Shipment","Delete" };
            string action = await MessageBox.Show(this, "Please select an option:", true, true, options);
            switch (action)
            {
                case "Tags":
                    try
                    {                        
                        // GetTags takes no arguments and reads its keys from the model, so both
                        // numbers must be set before the call.
                        model.ShipmentNumber = ShipItem.ShipmentNumber;  
                        model.OrderNumber = ShipItem.OrderNumber;                     
                        var list = await model.GetTags();
                        await Navigation.PushAsync(new BatchShippingListedTags(ShipItem.ShipmentNumber, ShipItem.OrderNumber, list));                        
                    }
                    catch (AggregateException exception)
                    {
                        // Only AggregateException is caught here. An aggregate without a
                        // PickingRemoteException is swallowed with no message, and other exception
                        // types are not caught by this handler.
                        if (exception.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                        {
                            ((ILumberTrackApp)Application.Current).Reset();
                        }
                    }
                    break;
                case "Edit Shipment":
                    try
                    {
                        // The shipment and order numbers go across as strings. The true flag and
                        // the shared model are passed with them, so the add page works on the same
                        // model this page holds.
                        await Navigation.PushAsync(new BatchShippingAddShipment(ShipItem.ShipmentNumber.ToString(),ShipItem.OrderNumber.ToString(),true, model));
                    }
                    catch (AggregateException exception)
                    {
                        if (exception.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                        {
                            ((ILumberTrackApp)Application.Current).Reset();
                        }
                    }
                    break;
                case "Delete":
                    try
                    {
                        // Nothing is deleted unless the user answers Yes. The prompt warns that
                        // the shipment's assigned tags are removed along with it.
                        if (await MessageBox.Show("Shipment # " + ShipItem.ShipmentNumber.ToString() + " will be deleted (including assigned tags). Do you want to continue?", "LumberTrack Shipping", MessageBoxButtons.YesNo, this)) 
                        { 

                            bool deleted = await model.DeleteShip(ShipItem.ShipmentNumber);
                            // model.MessageDelete is shown whether or not the delete succeeded, so
                            // it carries both the success and the failure text.
                            await MessageBox.Show(model.MessageDelete);
                            if (deleted)
                            {
                                // After a successful delete, the page is bound to a new view
                                // model. The model field itself is not reassigned here.
                                var viewmodel = new BatchShippingViewModel();
                                BindingContext = viewmodel;
                            }
                        }
                    }
                    catch (AggregateException exception)
                        {
                            if (exception.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                ((ILumberTrackApp)Application.Current).Reset();
                            }
                        }
                    break;
            }
        }

        async void AskforAction()
        {
            // Clears the shared status field and starts with an empty local message for each run
            // of the export menu.
            status = string.Empty;
            string message = string.Empty;
            string[] options = { "Send All WIP Transactions", "Resend All Sent Transactions" };

            // The first license check decides whether the menu appears at all. If the device is
            // not licensed, the else branch at the end uses SuccessValidate to tell a network
            // failure apart from an exceeded license count.
            await ValidateDevice();
            if (currentApp.IsDeviceLicensed)
            {

                string action = await MessageBox.Show(this, "Please select an option:", true, true, options);

                switch (action)
                {

                    case "Send All WIP Transactions":

                        try
                        {
                            // The device is validated again right before exporting, so a license
                            // lost while the menu was open is still caught.
                            await ValidateDevice();
                            if (currentApp.IsDeviceLicensed)
                            {

                                // Status "W" selects work-in-progress transactions.
                                // GetInfoForfiles returns false when no files were produced, and
                                // the branches below pick a message for that case.
                                model.Status = "W";
                                if (await GetInfoForfiles(model.Status))
                                {
                                    // The message includes Location only when no alternative URL
                                    // is set or sendConfig is exactly "NO". For example, with an
                                    // empty UrlAlternative the user reads "Export file(s)
                                    // successfully created in " followed by Location.
                                    if (string.IsNullOrEmpty(((ILumberTrackApp)Application.Current).UrlAlternative) || sendConfig == "NO")
                                    { message = "Export file(s) successfully created in " + Location + "."; }
                                    else { message = "Export file(s) successfully created."; }

                                    // Entries from a new view model's ShipmentList are copied into
                                    // the existing model's list, which is then rebound. This
                                    // refreshes the list while the model field keeps its current
                                    // instance.
                                    var viewmodel = new BatchShippingViewModel();
                                    model.ShipmentList.Clear();


                                    foreach (var p in viewmodel.ShipmentList)
                                    {
                                        model.ShipmentList.Add(p);
                                    }
                                    BindingContext = model;
                                    await MessageBox.Show(message);

                                }
                                else if (!session.IsWifiConnected && sendConfig.ToUpper() == "YES")
                                {
                                    await MessageBox.Show("Please, verify your Network Connection.");
                                }
                                else
                                {
                                    await MessageBox.Show("There are no WIP transactions.");
                                }
                            }
                            else
                            {
                                await MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", MessageBoxButtons.OK, this);
                            }
                        }
                        catch (AggregateException exception)
                        {
                            if (exception.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                ((ILumberTrackApp)Application.Current).Reset();
                            }
                            else
                            {
                                await MessageBox.Show("An error occurred trying to save the Shipping Files.");
                            }
                        }

                        break;
                    case "Resend All Sent Transactions":

                        try
                        {
                            await ValidateDevice();
                            if (currentApp.IsDeviceLicensed)
                            {

                                // Status "S" selects transactions that were already sent. Unlike
                                // the WIP branch, the page is rebound to a new view model before
                                // the export runs, not after it succeeds.
                                model.Status = "S";
                                var viewmodel = new BatchShippingViewModel();
                                BindingContext = viewmodel;
                                if (await GetInfoForfiles(model.Status))
                                {
                                    if (string.IsNullOrEmpty(((ILumberTrackApp)Application.Current).UrlAlternative) || sendConfig == "NO")
                                    { message = "Export file(s) successfully created in " + Location + "."; }
                                    else { message = "Export file(s) successfully created."; }

                                    await MessageBox.Show(message);
                                }
                                else if (!session.IsWifiConnected && sendConfig.ToUpper() == "YES")
                                {
                                    await MessageBox.Show("Please, verify your Network Connection.");
                                }
                                else
                                {
                                    await MessageBox.Show("There are no sent transactions to be resent.");
                                }
                            }
                            else
                            {
                                await MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", MessageBoxButtons.OK, this);
                            }
                        }
                        catch (AggregateException exception)
                        {
                            // A remote failure resets the app. Any other aggregate failure shows
                            // an error message, and this branch's message refers to Physical Count
                            // Files.
                            if (exception.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            {
                                ((ILumberTrackApp)Application.Current).Reset();
                            }
                            else
                            {
                                await MessageBox.Show("An error occurred trying to save the Physical Count Files.");
                            }
                        }

                        break;
                }
            }
            else
            {

                // This is reached only when the first license check fails. A false SuccessValidate
                // is reported as a network problem rather than a license limit.
                if (!SuccessValidate)
                {
                    await MessageBox.Show("Network Connection does not support file transfers. Please verify.");
                }
                else
                    await MessageBox.Show("You have exceeded the license count.", "LumberTrack Picking", MessageBoxButtons.OK, this);
            }

        }
    }
}
