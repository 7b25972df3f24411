/*
 * Handles two tag actions on the query-tag page, each started without being awaited by its caller.
 * CheckTagPrint reads the SHOWTAGPRINT configuration and the available tag printers. It then
 * either prints with an empty printer id, reports that no printers exist, prints to the single
 * printer, or opens a printer-selection page whose callback prints. SplitTagAction builds an edit
 * view model for the current tag and sets which tag-type controls are visible. It then opens the
 * split page. Both reset the application when an AggregateException contains a
 * PickingRemoteException.
 */
using System;
using System.Linq;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.Views
{
    /// <summary>
    /// Represents a page that displays Query Tag Info
    /// </summary>
    public partial class QueryTagInfo : HHContentPage
    {
        private async void CheckTagPrint()
        {
            // The printer view model is given no after-print action.
            Action AfterPrintIndicationAction = null;

            var lstShowTag = await this.codeMasterActions.GetFromCode("CONFIG", "SHOWTAGPRINT");

            var QueryTagPrintHandler = new ViewModel.QueryTagPrinterViewModel(this.TagNumber, this.model.Loc, AfterPrintIndicationAction, ignoreErrors: true);

            // True only when the first config row's Val is exactly "YES"; case matters, so "yes"
            // or an empty list gives false.
            var showTagPrinter = lstShowTag.Count > 0 && lstShowTag.FirstOrDefault().Val.Equals("YES") ? true : false;

            // Any null along the chain makes the count 0.
            var printerCount = QueryTagPrintHandler?.RootTagPrinter?.TagPrinters?.Count() ?? 0;

            // Errors from the printer lookup take precedence, and the tag prints with an empty
            // printer id whatever the configuration says.
            if (QueryTagPrintHandler.RootTagPrinter.errors?.Any() ?? false)
            {
                await Print(string.Empty);
            }
            else if(showTagPrinter == false)
                await Print(string.Empty);
            else if (printerCount == 0 && showTagPrinter == true)
                await MessageBox.Show("The printers are not available");
            else if (showTagPrinter == true && printerCount == 1)
            {
                // With exactly one printer, the selection page is skipped.
                await Print(QueryTagPrintHandler.RootTagPrinter.TagPrinters.FirstOrDefault().printerid);
            }
            else
                await Navigation.PushAsync(new QueryTagPrinters(QueryTagPrintHandler, async (printerID) =>
                {
                    // Runs once the user picks a printer on the selection page.
                    try
                    {
                        await Print(printerID);
                    }
                    catch (AggregateException ex)
                    {
                        // Only remote failures reset the app; any other AggregateException is
                        // swallowed here.
                        if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                        {
                            ((ILumberTrackApp)Application.Current).Reset();
                        }
                    }

                }));
        }

        /// <summary>
        /// Starts async operations necessary for evaluating tag A or C status and evaluating if the tag configuration allow splitting up a tag
        /// </summary>
        private async void SplitTagAction()
        {
            try
            {
                MainModel = new QueryTagEditViewModel(model.TagNumber);
                // The mark is copied before the connectivity check, so the page model is updated
                // even when offline.
                model.MarkValue = MainModel.Mark;
                if (await ValidateConnectivity())
                {
                    //Set busy and disable control since it's necesary to wait for the operation result
                    await SetProcessingAsync(true);

                    if (!string.IsNullOrEmpty(MainModel.TagType))
                    {
                        MainModel.IsVisibleTagTypeLabel = true;

                        // An HWVOLUME tag shows its type as a fixed value; any other non-empty
                        // type gets the combo box instead.
                        if (MainModel.TagType == "HWVOLUME")
                        {
                            MainModel.IsVisibleCboTagType = false;
                            MainModel.IsVisibleTagTypeValue = true;
                        }
                        else
                        {
                            MainModel.IsVisibleCboTagType = true;
                            MainModel.IsVisibleTagTypeValue = false;
                        }
                    }
                    else
                    {
                        // With no tag type, both the combo and its label are hidden.
                        MainModel.IsVisibleCboTagType = false;
                        MainModel.IsVisibleTagTypeLabel = false;
                    }

                    // Whether the tag type can be changed comes from the first tag in the loaded
                    // tag info.
                    QuerySplitTag viewQuerySpiltTag = new QuerySplitTag(MainModel, this.model.RootTagInfo.TagsInfo.Tag.FirstOrDefault().enableTagType);

                    await Navigation.PushAsync(viewQuerySpiltTag);

                    await SetProcessingAsync(false);
                }
            }
            catch (AggregateException ex)
            {
                // As in the print callback, only remote failures reset the application.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    ((ILumberTrackApp)Application.Current).Reset();
                }
            }
        }
    }
}
