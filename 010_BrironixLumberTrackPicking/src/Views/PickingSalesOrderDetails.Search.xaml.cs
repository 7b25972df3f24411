/*
 * Handles tag lookups for sales order lines on the picking details page. Tapping a line offers
 * View Tags, Add Tag or Delete Tag. Add and Delete store TagOption and ItemNum and open the search
 * dialog, while View Tags opens a tags page. The search button and the entry's completion both run
 * AddTag, which always uses the Add option and sends the typed text to TagProcess. The search view
 * models' handlers also call TagProcess, using the ItemNum stored by the last tap.
 */
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Common.Exceptions;
using System;
using Brironix.LumberTrack.Common.UI.Controls;
using System.Linq;
using System.Threading.Tasks;
using SalesOrderDetails = Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using SalesOrderDetailsSummary = Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetailsSummary;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class PickingSalesOrderDetails : HHStatusBarContentPage
    {
        private async void FocusSubLocation()
        {
            // The focus request runs only after a 100 ms delay; since the method is async void,
            // callers do not wait for it.
            await Task.Delay(100);
            SubLocValue.Entry.Focus();
        }

        private async Task AddTag()
        {
            OrderItem = new SalesOrderDetails.OrderItem();
            OrderItem.subloc = SubLocValue.Text;
            TagOption = Brironix.LumberTrack.Picking.ViewModel.TagActionTypes.OrderTagOption.Add;
            // Defaults to item 1 when there is no details model or its list is empty; otherwise it
            // uses the first detail line's dispnum, so a first line with dispnum 3 sends 3.
            double itemnumfromDetails = 1;
            if (DetailsModel != null && DetailsModel.OrderDetailsList.Any())
                itemnumfromDetails = DetailsModel.OrderDetailsList.FirstOrDefault().dispnum;
            await TagProcess(entrySearchValue.Text, itemnumfromDetails, OrderItem.subloc);
            // The entry is cleared and refocused only after TagProcess finishes, ready for the
            // next value.
            entrySearchValue.Text = string.Empty;
            entrySearchValue.Entry.Focus();
        }

        private async void SearchDetailsTag()
        {
            // Uses the ItemNum saved when a line was tapped, not the first detail line that AddTag
            // uses.
            await TagProcess(DetailsModel.ShippingTagSearchViewModel.SearchText, ItemNum, DetailsModel.ShippingTagSearchViewModel.SubLocation);
        }
        
        private async void SearchSummaryTag()
        {
            await TagProcess(this.DetailsSummaryModel.ShippingTagSearchViewModel.SearchText, ItemNum, DetailsSummaryModel.ShippingTagSearchViewModel.SubLocation);
        }

        private async void OnSearchButtonClicked(object sender, EventArgs e)
        {
            await AddTag();
        }

        private async void OnSearchValueCompleted(object sender, EventArgs e)
        {
            await AddTag();
        }

        #region Methods

        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            SalesOrderDetailsSummary.Result1 summaryItem = null;
            //Convert from saleshipment to saleslineitem
            if (e.Item.GetType().FullName.ToUpper().Contains("RESULT1"))
            {
                summaryItem = (SalesOrderDetailsSummary.Result1)e.Item;
                OrderItem = new SalesOrderDetails.OrderItem();
                if (summaryItem.dispNum.Contains("-"))
                {
                    string[] dispNumParts = summaryItem.dispNum.Split('-');
                    OrderItem.dispnum = Convert.ToDouble(dispNumParts[0]);
                }
                else
                {
                    OrderItem.dispnum = Convert.ToDouble(summaryItem.dispNum);
                }
                OrderItem.stageshpnum = Convert.ToInt32(DetailsSummaryModel.ShpNum);
                OrderItem.tagnum = summaryItem.groupNum.ToString();
                OrderItem.ordItem = summaryItem.ordItem;
                OrderItem.ordnum = summaryItem.ordNum;
            }
            else
            {
                OrderItem = (SalesOrderDetails.OrderItem)e.Item;
            }
            string[] lstViewTags = { "View Tags", "Add Tag", "Delete Tag" };
            // The chosen label is matched below; any result other than the three labels matches no
            // case and nothing happens.
            string result = await MessageBox.Show(this, "Please select an option:", true, true, lstViewTags);
            
            switch(result)
            {
                case "View Tags":
                    GetSaleOrderTagsViewModel viewModel = new GetSaleOrderTagsViewModel(OrderItem.ordnum, OrderItem.ordItem);
                    // On a failed load, only the view model's message is shown and no page is
                    // opened.
                    if (!viewModel.isSuccessGet)
                    {
                        await MessageBox.Show(viewModel.ResultMessage, false, true);
                    }
                    else
                    {
                        PickingSaleOrderTags SaleOrderTagsPage = new PickingSaleOrderTags(viewModel);
                        await Navigation.PushAsync(SaleOrderTagsPage);
                        SoundPlayer.PlaySuccess();
                    }
                    break;
                case "Add Tag":
                    TagOption = Brironix.LumberTrack.Picking.ViewModel.TagActionTypes.OrderTagOption.Add;
                    // Stored so the later search handlers send this line's display number to
                    // TagProcess.
                    ItemNum = OrderItem.dispnum;
                    await ShowSearchBar();
                    break;
                case "Delete Tag":
                    TagOption = Brironix.LumberTrack.Picking.ViewModel.TagActionTypes.OrderTagOption.Delete;
                    ItemNum = OrderItem.dispnum;
                    await ShowSearchBar();
                    break;
            }
        }

        private async Task ShowSearchBar()
        {
            // IsProcessing stays true while the dialog is open and is reset after it returns.
            IsProcessing = true;
            await PushDialogAsync(this.searchBar, null, DialogMode.OkCancel);
            IsProcessing = false;
        }
        #endregion

    }
}
