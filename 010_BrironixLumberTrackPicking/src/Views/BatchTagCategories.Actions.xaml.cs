/*
 * Handles the user actions of a tag category list page: exporting records of a given status to a
 * file, adding a record, editing or deleting a tapped record, and deleting all records. Each
 * handler creates its own BatchTagCategoriesViewModel for data access instead of sharing one. The
 * tap and delete handlers set the processing state before their work and clear it in a finally
 * block, so the state is reset even when the work throws. The handlers are async void, so no
 * caller awaits them or observes their exceptions.
 */
namespace Brironix.LumberTrack.Picking.Views
{
    #region Import

    using System;
    using System.Linq;
    using Common;
    using Common.UI.Interfaces;
    using Common.UI.Pages;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Picking.ViewModel;
    using Picking.Model;
    using Common.ORM;
    using Common.UI.Controls;

    #endregion

    /// <summary>
    /// BatchTagCategories.
    /// </summary>
    public partial class BatchTagCategories : IPermissionRequest<StoragePermission>
    {
        /// <summary>
        /// Exports the tag categories with the given status.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="update"></param>
        private async void ExportTagCategoriesByStatus(string status, bool update)
        {
            BatchTagCategoriesViewModel viewModel = new BatchTagCategoriesViewModel();
            var items = await viewModel.GetItemsTagCategoriesForStatus(status);
            // A null or empty result goes to the message branch, so no file is written and no
            // update is made.
            if (items != null && items.Any())
            {
                // The export file is named by GenerateFileName(false), and the update runs only
                // after CreateExportFile returns, so a throwing export skips it.
                CreateExportFile(GenerateFileName(false), items);
                if (update)
                    viewModel.UpdateExportXML();
            }
            else
            {
                await MessageBox.Show("There are no records at status W for export.", false, true);
            }
        }

        /// <summary>
        /// Tapped Add Item Async.
        /// </summary>
        /// <returns></returns>
        private async void TappedAddItemAsync()
        {
            await SetProcessingAsync(true);

            try
            {
                // The product type passed to the new page is the value of the first
                // DEFAULTS/PROTYPE code master entry; a null lookup result or an empty list gives
                // an empty string instead.
                await this.Navigation.PushAsync(new QueryTagCategoriesConfigOfflineClass(this.codeMasterActions.GetFromCodesMaster("DEFAULTS", "PROTYPE").Result?.ElementAtOrDefault(0)?.Val ?? "", null));
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// Tapped tag category item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnTagCategoryTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                await SetProcessingAsync(true);

                var item = e.Item as TagCategories;
                string[] options = new string[] { EDIT_CATEGORIES, DELETE_CATEGORIES };
                BatchTagCategoriesViewModel viewModel = new BatchTagCategoriesViewModel();

                // An answer matching neither option, such as dismissing the dialog, falls through
                // the switch and does nothing.
                string option = await MessageBox.Show(this, "Please select an option:", true, true, options);
                switch (option)
                {
                    case EDIT_CATEGORIES:
                        await this.Navigation.PushAsync(new QueryTagCategoriesConfig(item.ProType, item));
                        break;
                    case DELETE_CATEGORIES:
                        if (await MessageBox.Show("Are you sure you want to delete the tag # " + item.TagNum + "?", "Confirm delete", MessageBoxButtons.YesNo, this))
                        {
                            // A record is identified for deletion by its product type and scan
                            // time together.
                            await viewModel.DeleteTagCategories(item.ProType, item.ScanTime);
                        }
                        // The list is refreshed whether or not the deletion was confirmed.
                        Refresh();
                        break;
                }
            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }

        /// <summary>
        /// Tapped Delete All Button Async.
        /// </summary>
        /// <returns></returns>
        private async void TappedDeleteAllButtonAsync()
        {
            await SetProcessingAsync(true);

            try
            {
                BatchTagCategoriesViewModel viewModel = new BatchTagCategoriesViewModel();
                var itemSource = GetItemsSourceFromListview();
                if (await MessageBox.Show(DELETE_MSG, TITLE_MSG, MessageBoxButtons.YesNo, this))
                {
                    // Status is compared with the exact string "S", and a single matching item in
                    // the current list is enough to proceed.
                    if (itemSource.Where(w => w.Status == "S")?.Any() == true)
                    {
                        // DeleteAllTagCategories takes no status argument, and the count it
                        // returns is stored in i.
                        int i = await viewModel.DeleteAllTagCategories();
                        Refresh();
                    }
                    else
                    {
                        await MessageBox.Show("There are no records with status S.", false, true);
                    }

                }

            }
            finally
            {
                await SetProcessingAsync(false);
            }
        }
    }
}
