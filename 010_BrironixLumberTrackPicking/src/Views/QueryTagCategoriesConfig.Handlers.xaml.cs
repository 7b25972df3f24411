/*
 * Code-behind handlers for a page that edits one tag's six category values. Handlers read and
 * write page fields such as categModel, countItems, lastTagNumber and tagNumberEdit. Each handler
 * creates its own BatchTagCategoriesViewModel for storage calls. Saving an edit goes through
 * Button_Clicked. LastScanned_Tapped pulls the most recent record back into the form for re-entry.
 * UndoChanges_Clicked posts the previous category values back to the service.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.TagsCategoriesTemplate;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QueryTagCategoriesConfig : HHStatusBarContentPage
    {
        #region Private Methods
        /// <summary>
        /// Finds the BatchTagCategories page in the navigation stack and gives it a new
        /// BatchTagCategoriesViewModel before popping back to it.
        /// </summary>
        private async Task GoBack()
        {
            BatchTagCategoriesViewModel model = new BatchTagCategoriesViewModel();
            var popToPage = Navigation.NavigationStack.Where(row => row.GetType() == typeof(BatchTagCategories)).FirstOrDefault();
            popToPage.BindingContext = model;
            await Navigation.PopAsync();
        }
        #endregion

        #region Public Methods
        protected override async void OnAppearing()
        {
            GetConnectionStatus();

            // When canRun is false the user is alerted and the page is popped, but the search
            // entry focus call below still runs afterwards.
            if (!canRun)
            {
                await DisplayAlert(Title, "Please make sure seed file has been loaded", "OK");
                await Navigation.PopAsync();
            }

            entrySearchValue.Entry.Focus();
        }
        #endregion

        #region Events
        private async void Button_Clicked(object sender, EventArgs e)
        {
            BatchTagCategoriesViewModel model = new BatchTagCategoriesViewModel();
            // If no item is selected, SelectedIndex is -1 and ElementAtOrDefault yields null,
            // which is then passed as proType.
            var proType = codeMaster.Picker.Items.ElementAtOrDefault(codeMaster.Picker.SelectedIndex);

            // A tag that validation reports as already listed is only rejected when it is not in
            // tagNumberEdit, so the tag being edited can be saved under its own number. Both
            // checks compare the upper-cased text.
            if (await model.ValidateTagCategoriesList(entrySearchValue.Text?.ToUpper()) && !tagNumberEdit.Contains(entrySearchValue.Text?.ToUpper()))
            {
                await MessageBox.Alert("The Tag Number already exists in the list.");
            }
            else
            {
                //Valida that the cat values are not empty
                categModel.Cat1Value = ValidateCatValue(categModel.Cat1Value, "Cat1Value");
                categModel.Cat2Value = ValidateCatValue(categModel.Cat2Value, "Cat2Value");
                categModel.Cat3Value = ValidateCatValue(categModel.Cat3Value, "Cat3Value");
                categModel.Cat4Value = ValidateCatValue(categModel.Cat4Value, "Cat4Value");
                categModel.Cat5Value = ValidateCatValue(categModel.Cat5Value, "Cat5Value");
                categModel.Cat6Value = ValidateCatValue(categModel.Cat6Value, "Cat6Value");

                // The original ScanTime from modelEdit is passed along with the edited values and
                // the selected type.
                await model.UpdateTagCategories(categModel, proType, entrySearchValue.Text, modelEdit.ScanTime);
                await GoBack();
            }
        }

        private async void LastScanned_Tapped(object sender, EventArgs e)
        {
            BatchTagCategoriesViewModel model = new BatchTagCategoriesViewModel();
            var lastItem = await model.GetLastItemTagCategories(lastTagNumber);

            if (!string.IsNullOrEmpty(lastItem?.TagNum))
            {
                // When countItems is already zero nothing happens and no message is shown, even
                // though a last item was found.
                if (countItems > 0)
                {
                    //Reset textbox search
                    entrySearchValue.Text = lastItem.TagNum;

                    //Set cat values
                    cat1Value.Text = lastItem.TagCat1;
                    cat2Value.Text = lastItem.TagCat2;
                    cat3Value.Text = lastItem.TagCat3;
                    cat4Value.Text = lastItem.TagCat4;
                    cat5Value.Text = lastItem.TagCat5;
                    cat6Value.Text = lastItem.TagCat6;

                    //Set cat labels
                    cat1Label.Text = lastItem.LabelTagCat1;
                    cat2Label.Text = lastItem.LabelTagCat2;
                    cat3Label.Text = lastItem.LabelTagCat3;
                    cat4Label.Text = lastItem.LabelTagCat4;
                    cat5Label.Text = lastItem.LabelTagCat5;
                    cat6Label.Text = lastItem.LabelTagCat6;

                    // The recalled record is deleted by ProType and ScanTime, and the next most
                    // recent tag becomes the new undo target.
                    await model.DeleteTagCategories(lastItem.ProType, lastItem.ScanTime);
                    string tagNum = await model.GetLastTag();

                    //Reduce the count lefted
                    countItems = countItems - 1;
                    statusBar?.UpdateFooter(countItems);

                    lastTagNumber = tagNum;
                    tagToUndo.Text = $"Last scanned Tag #: {tagNum}";
                }
            }
            else
            {
                await MessageBox.Show("No records have been added recently.", false, false);
            }
        }

        private async void SaveSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                // The picker is disabled during the save, and the finally block re-enables it and
                // clears the processing state even if SaveProcess throws.
                codeMaster.IsEnabled = false;
                await SetProcessingAsync(true);

                //Save categories configuration
                await SaveProcess();
            }
            finally
            {
                codeMaster.IsEnabled = true;
                await SetProcessingAsync(false);
            }
        }

        private async void UndoChanges_Clicked(object sender, EventArgs e)
        {
            QueryTagsCategoriesPostTemplate jsonPostCategories = new QueryTagsCategoriesPostTemplate(categSearchModel.CategPreviousValues);

            await jsonPostCategories.SaveCategValues(categSearchModel.CategPreviousValues);

            // Service-level errors reset the whole app. Otherwise only the first error returned in
            // the response is shown.
            if (jsonPostCategories.HasServiceErrors)
            {
                ((ILumberTrackApp)Application.Current).Reset();
            }
            else
            {
                if (jsonPostCategories.RootCategTemp.errors.Count > 0)
                {
                    await MessageBox.Show(jsonPostCategories.RootCategTemp.errors.FirstOrDefault()._errorMsg, false, false);
                }
                else
                {
                    await MessageBox.Show("Changes successfully undone.", false, false);
                }
            }
        }
        #endregion
    }
}
