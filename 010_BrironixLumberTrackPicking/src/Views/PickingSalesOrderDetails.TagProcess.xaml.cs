/*
 * Adds or removes a shipping tag on a sales-order line, then refreshes the page in whichever mode
 * is active. TagProcess checks Wi-Fi and the entered tag, copies the tag, shipment, display number
 * and sub-location into OrderItem, and hands it to TagStageAddViewModel with the current TagOption
 * and order number. It reads the add or delete result, reports the first error or a success
 * message, and clears the search text on DetailsModel or DetailsSummaryModel. In summary mode it
 * then calls UpdateLabelsSum to reload counts and rebind the grouped list. A processing flag is
 * raised on entry and always lowered in the finally block.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Enums;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class PickingSalesOrderDetails : HHStatusBarContentPage
    {
        private async Task TagProcess(string param, double itemNum, string subLoc)
        {
            searchText = param;
            await SetProcessingAsync(true);

            try
            {
                try
                {
                    // The value is read and discarded; only IsWifiConnected decides whether the
                    // request is attempted.
                    var _ = session.IsConnected;
                    if (session.IsWifiConnected)
                    {
                        if (!String.IsNullOrEmpty(searchText))
                        {
                            OrderItem.tagnum = searchText;
                            // ShpNum must hold an integer; text such as "12a" throws a
                            // FormatException, which the general catch below shows to the user.
                            OrderItem.stageshpnum = Convert.ToInt32(ShpNum);
                            OrderItem.dispnum = itemNum;
                            OrderItem.subloc = subLoc;

                            // The view model is built and its RootAddTag or RootDeleteTag errors
                            // are read at once, with no await in between.
                            TagStageAddViewModel _tagStageViewModel = new TagStageAddViewModel(OrderItem, TagOption, OrdNum);

                            // Any option other than Add takes the delete branch.
                            if (TagOption == TagActionTypes.OrderTagOption.Add)
                            {
                                if (_tagStageViewModel.RootAddTag.errors.Count > 0)
                                {
                                    // FirstOrDefault cannot return null here, because Count was
                                    // checked to be above zero.
                                    await MessageBox.Alert(_tagStageViewModel.RootAddTag.errors.FirstOrDefault()._errorMsg, false, false, true, false);
                                }
                                else
                                {
                                    await MessageBox.Alert("Tag successfully added.", true, false, true, true);

                                    // A null DetailsModel means the page is in summary mode, so
                                    // DetailsSummaryModel is cleared instead and the summary
                                    // counts are reloaded.
                                    if (DetailsModel != null)
                                    {
                                        DetailsModel.ShippingTagSearchViewModel.SearchText = String.Empty;
                                    }
                                    else
                                    {
                                        DetailsSummaryModel.ShippingTagSearchViewModel.SearchText = String.Empty;
                                        await UpdateLabelsSum();
                                    }
                                }
                            }
                            else
                            {
                                if (_tagStageViewModel.RootDeleteTag.errors.Count > 0)
                                {
                                    await MessageBox.Alert(_tagStageViewModel.RootDeleteTag.errors.FirstOrDefault()._errorMsg, false, false, true, false);
                                }
                                else
                                {
                                    await MessageBox.Alert("Tag successfully deleted.", true, false, true, true);

                                    if (DetailsModel != null)
                                    {
                                        DetailsModel.ShippingTagSearchViewModel.SearchText = String.Empty;
                                    }
                                    else
                                    {
                                        DetailsSummaryModel.ShippingTagSearchViewModel.SearchText = String.Empty;
                                        await UpdateLabelsSum();
                                    }
                                }
                            }
                        }
                        else
                        {
                            await MessageBox.Alert("Please, enter a valid Tag Num.", false, false, true, false);
                        }
                    }
                    else
                    {
                        // The flag is set before the alert, so it is already true while the
                        // message is showing.
                        HasNetworkIssues = true;
                        await MessageBox.Alert("An error occurred with the server response. Please verify your Network connection.", true, false, true, false);
                    }
                }
                catch (AggregateException ex)
                {
                    SuccessOnHttpRequest = false;
                    // If any inner exception is a PickingRemoteException, the whole app is reset
                    // and no message is shown.
                    if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    {
                        ((ILumberTrackApp)Application.Current).Reset();
                    }
                    else
                    {
                        await MessageBox.Show(ex.Message, false, true);
                    }
                }
                catch (Exception ex)
                {
                    SuccessOnHttpRequest = false;
                    await MessageBox.Show(ex.Message, false, true);
                }
            }
            finally
            {
                // Runs after success, after a handled error, or after an exception thrown inside a
                // catch block, so the busy state is always cleared.
                await SetProcessingAsync(false);
            }
        }

        private async Task UpdateLabelsSum()
        {
            // Counts and groups must be fetched before the assignments below read ItemsGrouped,
            // SummaryLabel, ShpNum, OrdNum and IsFullyStaged.
            await this.DetailsSummaryModel.GetOrdDetailsSum();
            ((ListView)this.SalesOrderDetailsList).ItemsSource = this.DetailsSummaryModel.ItemsGrouped;
            this.SummaryLabelValue.Text = DetailsSummaryModel.SummaryLabel;
            // For example, ShpNum 12 and OrdNum 345 show "Shp#: 12" on ShipLabel and "Ord#:345" on
            // ShipValue.
            this.ShipLabel.Text = $"Shp#: {DetailsSummaryModel.ShpNum}";
            this.ShipValue.Text = $"Ord#:{DetailsSummaryModel.OrdNum}";
            // The label is visible only while every line counts as staged, and it hides again if a
            // delete makes that false.
            this.FullyShippedLabel.IsVisible = DetailsSummaryModel.IsFullyStaged;
        }

        // Detail-mode counterpart of UpdateLabelsSum: the detail view has no count labels, so only its list is rebound.
        private Task UpdateLabels()
        {
            this.SalesOrderDetailsList.ItemsSource = DetailsModel.OrderDetailsList;
            // No asynchronous work happens here, so an already-completed task is returned.
            return Task.CompletedTask;
        }
    }
}
